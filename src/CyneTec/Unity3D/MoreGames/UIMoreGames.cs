/*
 * Builds the scrolling "more games" list. Init fetches related and other apps from AppData and
 * appends header, item and spacer children to ItemsList in display order. It then scales and
 * positions the list from screen size and the first child's collider, sets the panel clip area,
 * and makes the parent a full-screen drag area. Each call appends new children and adds new
 * collider and drag components.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.Layout;
using Assets.CyneTec.Unity3D.StandardClassesExtended;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.MoreGames
{
  public class UIMoreGames : MonoBehaviour
  {
    public GameObject HeaderPrefab;
    public GameObject ItemPrefab;

    public string RelatedApplications = "Related applications";
    public string OtherApplications = "Other applications";
    public string AllInOneBlock = "All-in-One Pack";
    public string AllInOneApp = "allInOne";

    public UIList ItemsList;
    public UIScrollView ScrollView;

    public void Init()
    {
      Init(false);
    }

    /// <summary>
    /// itemIndex only numbers the child object names. With no all-in-one block, the first header is
    /// "Header 0", related items are 1..n, and the other-apps header takes n+1.
    /// </summary>
    public void Init(bool showAllInOne)
    {
      var related = AppData.GetRelatedApps().ToList();
      var other = AppData.GetOtherApps().ToList();

      int itemIndex = 0;

      if (showAllInOne)
        itemIndex = ShowAllInOneBlock(itemIndex);

      AddHeader(RelatedApplications, itemIndex);
      foreach (var app in related)
      {
        itemIndex++;
        // Compared by reference, so only the final entry gets the bottom background.
        AddItem(itemIndex, app, app == related.Last());
      }

      itemIndex++;
      AddEmptySpace();

      AddHeader(OtherApplications, itemIndex);
      foreach (var app in other)
      {
        itemIndex++;
        AddItem(itemIndex, app, app == other.Last());
      }

      // On a fresh list child 0 is a header, so the header prefab's BoxCollider sets the scale.
      if (ItemsList.transform.childCount > 0)
      {
        var itemBoxCollider = ItemsList.transform.GetChild(0).GetComponent<BoxCollider>();

        float widthScale;

        if (Screen.width > Screen.height)
          widthScale = 0.75f;
        else
          widthScale = 5.0f/6.0f;

        // Landscape 1920x1080 with a collider 400 wide: width 1440, scale 3.6, shiftX 720. The
        // list moves left by 720 and up by half the screen, minus half the scaled collider height,
        // minus 54.
        float width = Screen.width*widthScale;
        var scale = width/itemBoxCollider.size.x;
        float shiftX = width*0.5f;
        float shiftY = Screen.height*0.5f - itemBoxCollider.size.y*scale*0.5f;
        ItemsList.transform.localScale = Vector3.one*scale;
        ItemsList.transform.localPosition = new Vector3(-shiftX, shiftY - Screen.height*0.05f);
      }

      var panel = ScrollView.gameObject.GetComponent<UIPanel>();
      // Clips to the full screen width and 90% of its height.
      panel.clipRange = new Vector4(0, 0, Screen.width, Screen.height*0.9f);

      // Requires a parent object and a UIScrollView on this object. The screen-sized collider on
      // the parent lets drags anywhere move the list.
      var scrollCollider = gameObject.transform.parent.gameObject;
      var boxCollider = scrollCollider.AddComponent<BoxCollider>();
      boxCollider.size = new Vector3(Screen.width, Screen.height);

      var scroll = gameObject.GetComponent<UIScrollView>();
      var dragScrollView = scrollCollider.AddComponent<UIDragScrollView>();
      dragScrollView.scrollView = scroll;
    }

    private int ShowAllInOneBlock(int itemIndex)
    {
      // The selector ignores its input and returns only AllInOneApp, so GetApps resolves that one
      // app for the current store.
      var allInOneData = AppData.GetApps(ApplicationBase.Current.ShortName, ApplicationBase.Current.BuildName,
        data =>
          {
            var apps = new List<string>();
            apps.Add(AllInOneApp);
            return apps;
          }).FirstOrDefault();

      // With no complete record for the all-in-one app, the block is skipped and the index is
      // unchanged.
      if (allInOneData == null)
        return itemIndex;

      AddHeader(AllInOneBlock, itemIndex);
      itemIndex++;
      AddItem(itemIndex, allInOneData, true);
      itemIndex++;
      AddEmptySpace();

      // The returned index is past the spacer, so the related header follows it.
      return itemIndex;
    }

    private void AddItem(int itemIndex, AppBuildData app, bool isLast)
    {
      var item = NGUITools.AddChild(ItemsList.gameObject, ItemPrefab);
      item.name = "Item " + itemIndex;
      var moreGamesItem = item.GetComponent<UIMoreGamesItem>();
      moreGamesItem.SetLabel(app.Name.WordWrap(60));
      moreGamesItem.SetIcon(app.Icon);
      moreGamesItem.SetLink(app.Id);

      if (isLast)
      {
        var sprites = item.GetComponentsInChildren<UISprite>();
        var backSprite = sprites.FirstOrDefault(s => s.name == "Background");
        if (backSprite != null)
          backSprite.spriteName = "RadiobuttonBotomBackground";
      }
    }

    private void AddHeader(string text, int itemIndex)
    {
      var header = NGUITools.AddChild(ItemsList.gameObject, HeaderPrefab);
      header.name = "Header " + itemIndex + ". " + text;
      var moreGamesHeader = header.GetComponent<UIMoreGamesHeader>();
      moreGamesHeader.SetLable(text);
    }

    /// <summary>
    /// A spacer reuses the header prefab with empty text and its first sprite made fully
    /// transparent.
    /// </summary>
    private void AddEmptySpace()
    {
      var header = NGUITools.AddChild(ItemsList.gameObject, HeaderPrefab);
      var moreGamesHeader = header.GetComponent<UIMoreGamesHeader>();
      moreGamesHeader.SetLable(string.Empty);
      var sprite = header.GetComponentInChildren<UISprite>();
      sprite.alpha = 0;
    }
  }
}
