// The menus' scene part: the game menu's hand hint, the more-games list (a scroll view holding the list,
// header and item rows with their colliders and backgrounds), the image pop-up that promotions use and the
// apps that Escape on the start page promotes.
using Assets.CyneTec.Unity3D.Layout;
using Assets.CyneTec.Unity3D.MoreGames;
using Assets.CyneTec.Unity3D.Popup;
using Assets.Scripts.Pages;
using UnityEngine;

namespace Example
{
    public static partial class Scene
    {
        static partial void BuildMenus(GameObject root)
        {
            // The activity buttons stand in two rows of three.
            var gameMenu = Get<GameMenuPage>();
            for (int i = 0; i < gameMenu.GameButtons.Length; i++)
            {
                gameMenu.GameButtons[i].transform.localPosition = new Vector3(-450 + 450 * (i % 3), 180 - 360 * (i / 3));
            }

            var application = root.transform.Find("Application").GetComponent<Assets.Scripts.Application>();
            application.Promos.Add("sightWords");
            // Pop-ups and the child-lock banner are NGUI panels of their own, drawn above the page.
            foreach (var prefab in new[] { application.TextPopUpPrefab, application.ImagePopUpPrefab, application.AllInOnePopUpPrefab,
                application.CreditPopupPrefab, application.RateUsPrefab, application.FullVersionImagePopUpPrefab, application.ChildLockBannerPrefab })
            {
                prefab.AddComponent<UIPanel>();
            }

            // The list object is the scroll view; the rows are laid out by the list below it.
            var moreGames = application.MoreGamesPrefab.GetComponent<UIMoreGames>();
            moreGames.gameObject.AddComponent<UIPanel>();
            moreGames.ScrollView = moreGames.gameObject.AddComponent<UIScrollView>();
            moreGames.ItemsList = Child(moreGames.gameObject, "ItemsList").AddComponent<UIList>();
            var header = moreGames.HeaderPrefab;
            header.AddComponent<BoxCollider>().size = new Vector3(960, 80);
            Child(header, "Background").AddComponent<UISprite>().spriteName = "RadiobuttonHeaderBackground";
            var item = moreGames.ItemPrefab.GetComponent<UIMoreGamesItem>();
            item.BoxCollider = item.gameObject.AddComponent<BoxCollider>();
            item.BoxCollider.size = new Vector3(960, 150);
            Child(item.gameObject, "Background").AddComponent<UISprite>().spriteName = "RadiobuttonBackground";

            // The image pop-up draws its picture on a texture, above three buttons sized from it.
            var imagePopUp = application.ImagePopUpPrefab.GetComponent<ImagePopUp>();
            imagePopUp.Message = Child(imagePopUp.gameObject, "Message").AddComponent<UITexture>();
            imagePopUp.YesButton = PopUpButton(imagePopUp.gameObject, "YesButton");
            imagePopUp.CancelButton = PopUpButton(imagePopUp.gameObject, "CancelButton");
            imagePopUp.LaterButton = PopUpButton(imagePopUp.gameObject, "LaterButton");
            imagePopUp.CloseButton = PopUpButton(imagePopUp.gameObject, "CloseButton");
        }

        private static GameObject PopUpButton(GameObject popUp, string name)
        {
            var button = Child(popUp, name);
            button.AddComponent<UISprite>().spriteName = name;
            button.AddComponent<BoxCollider>();
            button.AddComponent<UIAnchor>();
            return button;
        }

        static partial void ArrangeMenus(GameObject root)
        {
            Get<GameMenuPage>().TapHandHint.MovingTimeSeconds = 0.5f;
        }
    }
}
