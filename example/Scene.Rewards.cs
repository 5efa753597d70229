// The reward pages of the scene: the toy choice (a strip of blueprints), the workshop (the toy's outline,
// its pieces and their places) and the garage (the toys in the garage and the backyard, Tommy).
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;
using Assets.CyneTec.Unity3D.ProgressTools;
using Assets.CyneTec.Unity3D.Strip;
using Assets.Scripts;
using Assets.Scripts.Models.Rewards;
using Assets.Scripts.Pages;
using Boomlagoon.JSON;
using UnityEngine;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>Width of a blueprint on the strip, in the UI root's pixels.</summary>
        private const float BlueprintWidth = 800;

        static partial void BuildRewards(GameObject root)
        {
            var rewards = JSONArray.Parse(Resources.Load<TextAsset>("RewardsData").text);
            BuildSelectToy(rewards);
            BuildWorkshop();
            BuildGarage(rewards);
        }

        private static void BuildSelectToy(JSONArray rewards)
        {
            var page = Get<RewardsSelectToyPage>();
            page.GameMenuPage = Get<GameMenuPage>();
            var manager = Child(page.gameObject, "StripManager").AddComponent<StripManager>();
            page.StripManager = manager;
            manager.ScaleCoeffForDrag = 1;
            manager.AutoLayoutRightSpring = true;
            manager.Strip = Child(manager.gameObject, "Strip");
            var body = manager.Strip.AddComponent<Rigidbody2D>();
            body.gravityScale = 0;
            body.isKinematic = true;
            manager.AutoCorrectingPoint = Child(manager.gameObject, "AutoCorrectingPoint").transform;
            // Both springs hold the strip's ends at the centre, where the chosen blueprint stands.
            manager.LeftSpring = Child(manager.gameObject, "LeftSpring").AddComponent<SpringJoint2D>();
            manager.RightSpring = Child(manager.gameObject, "RightSpring").AddComponent<SpringJoint2D>();
            manager.LeftSpring.enabled = manager.RightSpring.enabled = false;

            // One blueprint a toy of the rewards data; the free build locks those not available in lite.
            page.Toys = new SelectToyBlueprint[rewards.Length];
            for (int i = 0; i < rewards.Length; i++)
            {
                var id = rewards[i].Obj["id"].Str;
                var toy = Child(manager.Strip, "Toy" + id);
                toy.AddComponent<UISprite>().spriteName = "blueprint" + id;
                var box = toy.AddComponent<BoxCollider>();
                box.size = new Vector3(BlueprintWidth, 600, 0);
                var blueprint = toy.AddComponent<SelectToyBlueprint>();
                blueprint.BoxCollider = box;
                blueprint.RewardId = id;
                blueprint.AssembledCheckmark = Sprite(toy, "AssembledCheckmark", "assembled");
                blueprint.SelectedCheckmark = Sprite(toy, "SelectedCheckmark", "checked");
                blueprint.LockedCheckmark = Sprite(toy, "LockedCheckmark", "lock");
                page.Toys[i] = blueprint;
            }
        }

        private static void BuildWorkshop()
        {
            var page = Get<RewardsWorkshopPage>();
            page.GaragePage = Get<RewardsGaragePage>();
            page.Reward = Child(page.gameObject, "Reward").AddComponent<Reward>();
            Counts["Reward.Parts"] = 6;
            Counts["Reward.PlacesParts"] = 6;
            // The new piece waits at the bottom left until it is dragged onto its place.
            var part = Child(page.Reward.gameObject, "TargetPart");
            part.transform.localPosition = new Vector3(-450, -250);
            part.AddComponent<UITexture>();
            part.AddComponent<BoxCollider>();
            page.Reward.TargetPart = part.AddComponent<DragAndDropObject>();
            page.Reward.TargetPart.Widget = part.GetComponent<UITexture>();
        }

        private static void BuildGarage(JSONArray rewards)
        {
            var page = Get<RewardsGaragePage>();
            page.GameMenuPage = Get<GameMenuPage>();
            page.SelectBlueprintsPage = Get<RewardsSelectToyPage>();
            // The layout slides by 1690 to show the backyard, which stands left of the garage.
            page.PageLayout = Child(page.gameObject, "PageLayout");
            page.Garage = Child(page.PageLayout, "Garage");
            page.Backjard = Child(page.PageLayout, "Backjard");
            page.Backjard.transform.localPosition = new Vector3(-1690, 0);
            page.Toys = new List<GarageToy>();
            for (int i = 0; i < rewards.Length; i++)
            {
                var id = rewards[i].Obj["id"].Str;
                var toy = Child(i < rewards.Length / 2 ? page.Garage : page.Backjard, "Toy" + id);
                toy.AddComponent<UISprite>().spriteName = "toy" + id;
                toy.transform.localPosition = new Vector3(-500 + 500 * (i % 3), -100);
                toy.AddComponent<GarageToy>().Id = id;
                page.Toys.Add(toy.GetComponent<GarageToy>());
            }

            var tommy = Child(page.gameObject, "Tommy");
            tommy.AddComponent<UISprite>().spriteName = "tommy";
            var controller = new PlaceholderAnimatorController { name = "GarageTommy" };
            controller.On("ThumbsUp", "ThumbsUpFinished", 1.5f);
            tommy.AddComponent<Animator>().runtimeAnimatorController = controller;
            page.Tommy = tommy.AddComponent<GarageTommy>();

            page.GoSelectToysButton = Child(page.gameObject, "GoSelectToysButton");
            page.GoSelectToysButton.AddComponent<UISprite>().spriteName = "button_play";
            page.GoSelectToysButton.AddComponent<BoxCollider>();
            page.GoSelectToysButton.AddComponent<UIButtonLockable>();
            var reset = Child(page.gameObject, "ResetButton");
            reset.AddComponent<UITexture>().mainTexture = Resources.Load<Texture2D>("Images/Garage/button_reset");
            reset.AddComponent<BoxCollider>();
            page.ResetButton = reset.AddComponent<UIButtonLockable>();
        }

        private static T Need<T>(GameObject go) where T : Component
        {
            var component = go.GetComponent<T>();
            return component != null ? component : go.AddComponent<T>();
        }

        private static GameObject Sprite(GameObject parent, string name, string spriteName)
        {
            var child = Child(parent, name);
            child.AddComponent<UISprite>().spriteName = spriteName;
            return child;
        }

        static partial void ArrangeRewards(GameObject root)
        {
            // Only the activities track progress: the menus and the reward pages, which the rewards table
            // doesn't know, have no progress bar in the scene.
            foreach (var page in new RewardablePageBase[] { Get<MainMenuPage>(), Get<GameMenuPage>(), Get<RewardsSelectToyPage>(), Get<RewardsWorkshopPage>(), Get<RewardsGaragePage>() })
            {
                if (page.ProgressBar != null)
                {
                    UnityEngine.Object.DestroyImmediate(page.ProgressBar.gameObject);
                    page.ProgressBar = null;
                }
            }
            // The garage's Reset asks in the text pop-up: its widget stretches with the screen, its labels and
            // buttons are anchored, each button's label is its child. Only what the pop-up lacks is added.
            var popUp = root.transform.Find("Application").GetComponent<Assets.Scripts.Application>().TextPopUpPrefab.GetComponent<TextPopUp>();
            Need<UIStretch>(popUp.PopUpWidget.gameObject);
            Need<UIAnchor>(popUp.Title.gameObject);
            Need<UIAnchor>(popUp.Message.gameObject);
            var labels = new[] { popUp.OkButtonLable, popUp.CancelButtonLable, popUp.LaterButtonLabel };
            var buttons = new[] { popUp.OkButton, popUp.CancelButton, popUp.LaterButton };
            for (int i = 0; i < buttons.Length; i++)
            {
                Need<UIAnchor>(buttons[i]);
                Need<BoxCollider>(buttons[i]);
                if (buttons[i].GetComponent<UIButtonSimple>() == null)
                {
                    buttons[i].AddComponent<UIButtonLockable>();
                }
                if (buttons[i].GetComponentsInChildren<UILabel>(true).Length == 0)
                {
                    labels[i].transform.parent = buttons[i].transform;
                }
                Need<UIStretch>(buttons[i].GetComponentsInChildren<UILabel>(true)[0].gameObject);
            }
            Need<UISprite>(popUp.CrossCancel);
            Need<BoxCollider>(popUp.CrossCancel);

            // A progress star zooms in with its animator and its sound.
            foreach (var bar in Pages.OfType<RewardablePageBase>().Select(p => p.ProgressBar).Where(b => b != null))
            {
                var star = bar.ProgressItemPrefab as ProgressStar;
                if (star != null && star.GetComponent<Animator>() == null)
                {
                    star.gameObject.AddComponent<Animator>().runtimeAnimatorController = new PlaceholderAnimatorController { name = "ProgressStar" };
                    star.gameObject.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/star");
                }
            }
        }
    }
}
