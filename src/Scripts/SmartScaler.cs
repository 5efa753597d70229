/*
 * On Awake, chooses how the background is sized. It is drawn pixel-perfect when the screen is at
 * least the scaled work area and no larger than the scaled background. Otherwise it is stretched
 * to fill while keeping its ratio.
 */
using Assets.CyneTec.Unity3D.ResourcesHelpers;
using UnityEngine;

namespace Assets.Scripts
{
  public class SmartScaler : MonoBehaviour
  {
    public UITexture BackgroundTexture;

    public Vector2 DefaultWorkarea = new Vector2(1766, 1008);

    public Vector2 DefaultBackgroundSize = new Vector2(2048, 1538);

    UIStretch _uiStretch;

    private void Awake()
    {
      _uiStretch = BackgroundTexture.GetComponent<UIStretch>();
      // A UIStretch is added if it is missing, so both branches below have one to set.
      if (_uiStretch == null) { _uiStretch = BackgroundTexture.gameObject.AddComponent<UIStretch>(); }
      // The work area and the background limit are scaled by the same coefficient before being
      // compared with the screen.
      var currentWorkarea = GraphicCoefficient.GetCoefficient()*DefaultWorkarea;
      var maxBackgroundSize = GraphicCoefficient.GetCoefficient() * DefaultBackgroundSize;
      if (currentWorkarea.x <= Screen.width 
        && currentWorkarea.y <= Screen.height
        && Screen.width <= maxBackgroundSize.x
        && Screen.height <= maxBackgroundSize.y)
      {
        _uiStretch.enabled = false;
        BackgroundTexture.MakePixelPerfect();
      }
      else
      {
        _uiStretch.enabled = true;
        _uiStretch.style = UIStretch.Style.FillKeepingRatio;
      }
    }
  }
}
