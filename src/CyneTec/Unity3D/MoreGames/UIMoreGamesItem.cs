/*
 * One list entry that shows an app's name and icon sprite and, when clicked, asks the native
 * plugin created in Start to open that app by id.
 */
using Assets.CyneTec.Unity3D.NativePlugins;
using Assets.CyneTec.Unity3D.Pages;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.MoreGames
{
  public class UIMoreGamesItem : MonoBehaviour
  {
    public UILabel Label;
    public UISprite Icon;
    public BoxCollider BoxCollider;
    private INativePlugin _nativePlugin;

    private void Start()
    {
      _nativePlugin = new NativePluginFactory().GetNativePlugin();
    }

    public void SetIcon(string iconName)
    {
      Icon.spriteName = iconName;
      Icon.name = iconName;
    }

    public void SetLabel(string text)
    {
      Label.text = text;
    }

    /// <summary>
    /// The handler reads _nativePlugin at click time, so it still works when SetLink runs before
    /// Start. Each call adds another button.
    /// </summary>
    public void SetLink(string appId)
    {
      var button = BoxCollider.gameObject.AddComponent<UIButtonSimple>();
      button.Click += (sender, args) => _nativePlugin.ShowOtherApp(appId);
    }
  }
}
