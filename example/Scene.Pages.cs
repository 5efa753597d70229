// The scene's objects: the application, the camera, the pages and the prefabs that the inspector gives them.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.ChildLock;
using Assets.CyneTec.Unity3D.HandHint.Tap;
using Assets.CyneTec.Unity3D.MoreGames;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;
using Assets.CyneTec.Unity3D.ProgressTools;
using Assets.Scripts;
using Assets.Scripts.Pages;
using UnityEngine;

namespace Example
{
    public static partial class Scene
    {
        /// <summary>Field types that stand for a family: the scene gives them the type that its objects carry.</summary>
        private static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>
        {
            { typeof(UIButtonSimple), typeof(UIButtonLockable) },
            { typeof(UIWidget), typeof(UISprite) },
            { typeof(ProgressItemBase), typeof(ProgressStar) },
            { typeof(UIChildLockBannerBase), typeof(UIChildLockBannerBalloon) },
        };

        /// <summary>
        /// Each prefab object made through PrefabObject is recorded here so that Arrange can fill
        /// its components. BuildPages clears the list at the start of each build.
        /// </summary>
        private static readonly List<GameObject> Prefabs = new List<GameObject>();

        /// <summary>The activities that the free build's reward table leaves out.</summary>
        public static readonly Type[] LockedInLite = { typeof(BaseballPage), typeof(MagicForestPage), typeof(RocketPage) };

        /// <summary>A prefab asset: outside the scene, out of the frame loop; Instantiate gives active copies.</summary>
        public static T Prefab<T>(string name) where T : Component
        {
            // The component goes on the object that PrefabObject returns, so that object carries
            // T. Its inspector fields are not filled here; Arrange fills them later.
            return PrefabObject(name).AddComponent<T>();
        }

        public static GameObject PrefabObject(string name)
        {
            // The object that Host.Prefab returns is the one recorded and handed back, not the
            // GameObject created on this line.
            var prefab = Host.Prefab(new GameObject(name));
            Prefabs.Add(prefab);
            return prefab;
        }

        public static T Get<T>() where T : PageBase
        {
            // Takes the first registered page that is a T, in the order Page<T> registered them.
            // The cast of null gives null when no page matches. With a base type such as PageBase,
            // the first page built wins, which is the main menu.
            return (T)Pages.Find(p => p is T);
        }

        /// <summary>
        /// Counts is cleared before the partial builders below write their element counts. Fill
        /// reads those counts only after BuildPages returns, so every count must be set in this
        /// method.
        /// </summary>
        private static void BuildPages(GameObject root, Assets.Scripts.Application application)
        {
            Prefabs.Clear();
            Counts.Clear();
            // Build creates the Camera child before calling this method. Find would return null
            // without it, and the next line would throw.
            var camera = root.transform.Find("Camera").gameObject;
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<UICamera>();

            // Pages are registered in this order. Get and ValueFor's FirstOrDefault both return
            // the first match, so the order decides which page a base-typed field receives.
            var mainMenu = Page<MainMenuPage>(root);
            var gameMenu = Page<GameMenuPage>(root);
            var moreGames = Page<MoreGamesPage>(root);
            Page<RewardsWorkshopPage>(root);
            var garage = Page<RewardsGaragePage>(root);
            Page<RewardsSelectToyPage>(root);
            // The order of this array sets the order of gameMenu.GameButtons. Index i of both
            // refers to the same activity.
            var activities = new PageBase[]
            {
                Page<LearnToBlendPage>(root), Page<TryReadingPage>(root), Page<Assets.Scripts.Pages.MakeWordsPage>(root),
                Page<BaseballPage>(root), Page<MagicForestPage>(root), Page<RocketPage>(root),
            };

            application.StartPage = mainMenu;
            application.ShortName = "readingGames";
            application.BuildName = "googlePlayFree";
            application.TextPopUpPrefab = Prefab<TextPopUp>("TextPopUp").gameObject;
            application.ImagePopUpPrefab = Prefab<ImagePopUp>("ImagePopUp").gameObject;
            application.AllInOnePopUpPrefab = Prefab<SimpleImagePopUp>("AllInOnePopUp").gameObject;
            application.CreditPopupPrefab = Prefab<SimpleImagePopUp>("CreditPopUp").gameObject;
            application.RateUsPrefab = Prefab<SimpleImagePopUp>("RateUsPopUp").gameObject;
            application.FullVersionImagePopUpPrefab = Prefab<SimpleImagePopUp>("FullVersionPopUp").gameObject;
            application.ChildLockBannerPrefab = Prefab<UIChildLockBannerBalloon>("ChildLockBanner").gameObject;
            var moreGamesList = Prefab<UIMoreGames>("MoreGames");
            moreGamesList.HeaderPrefab = Prefab<UIMoreGamesHeader>("MoreGamesHeader").gameObject;
            moreGamesList.ItemPrefab = Prefab<UIMoreGamesItem>("MoreGamesItem").gameObject;
            application.MoreGamesPrefab = moreGamesList.gameObject;
            mainMenu.NextStepPopupPrefab = Prefab<SimpleImagePopUp>("NextStepPopUp").gameObject;

            mainMenu.GaragePage = garage;
            mainMenu.MoreGamesButton = Child(mainMenu.gameObject, "MoreGamesButton");
            mainMenu.MoreGamesButton.AddComponent<UIButtonNavigateTo>().TargetPanel = moreGames.gameObject;
            mainMenu.MusicButton = Child(mainMenu.gameObject, "MusicButton").AddComponent<UISprite>();
            UIEventListener.Get(mainMenu.MusicButton.gameObject).onClick = go => mainMenu.SwitchBackgroundMusic();

            gameMenu.GameButtonsBlock = Child(gameMenu.gameObject, "GameButtonsBlock");
            gameMenu.GameButtons = new GameButton[activities.Length];
            for (int i = 0; i < activities.Length; i++)
            {
                // Replace removes every "Page" in the type name, not only the suffix. For example,
                // MakeWordsPage gives "MakeWords", then the child "MakeWordsButton" and the sprite
                // "makeWords" with its first letter lowered.
                var name = activities[i].GetType().Name.Replace("Page", "");
                var button = Child(gameMenu.GameButtonsBlock, name + "Button");
                button.AddComponent<UISprite>().spriteName = char.ToLowerInvariant(name[0]) + name.Substring(1);
                gameMenu.GameButtons[i] = button.AddComponent<GameButton>();
                gameMenu.GameButtons[i].TargetPage = activities[i];
                // This is an exact type match against LockedInLite. Baseball, MagicForest and
                // Rocket are flagged; the other three are not.
                gameMenu.GameButtons[i].LockedInLite = Array.IndexOf(LockedInLite, activities[i].GetType()) >= 0;
                gameMenu.GameButtons[i].Checkmark = Child(button, "Checkmark");
                gameMenu.GameButtons[i].Checkmark.AddComponent<UISprite>();
                gameMenu.GameButtons[i].Checkmark.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/checkmark");
                gameMenu.GameButtons[i].Checkmark.SetActive(false);
            }
            gameMenu.GarageButton = Child(gameMenu.gameObject, "GarageButton");
            gameMenu.GarageButton.AddComponent<UISprite>().spriteName = "garage";
            gameMenu.GarageButton.AddComponent<UIButtonNavigateTo>().TargetPanel = garage.gameObject;
            gameMenu.GarageButton.SetActive(false);
            gameMenu.TapHandHint = Hand<TapHandHint>(gameMenu.gameObject, "TapHandHint");

            // Every page and the menu wiring exist by now, since the builders look pages up with
            // Get. A partial builder that has no body in any part has its call removed.
            BuildMenus(root);
            BuildRewards(root);
            BuildLearnToBlend(root);
            BuildTryReading(root);
            BuildMakeWords(root);
            BuildBaseball(root);
            BuildMagicForest(root);
            BuildRocket(root);
        }

        /// <summary>After the generic fill: what the scene sets on the filled objects, then the UI root's scale.</summary>
        private static void Arrange(GameObject root, Assets.Scripts.Application application)
        {
            // The loop re-reads Count on each pass. Fill can reach PrefabObject through ValueFor
            // and append new prefabs, so prefabs added during the loop are filled as well.
            for (int i = 0; i < Prefabs.Count; i++)
            {
                // Build's fill covers only the components under root, so the prefab objects and
                // their inactive children are filled here. Each fill starts at depth 0.
                foreach (var component in Prefabs[i].GetComponentsInChildren<Component>(true))
                {
                    Fill(component, 0);
                }
            }
            // This runs after every fill, so children that Fill created and named after fields are
            // matched too. Passing true includes inactive objects in the search.
            foreach (var cheat in root.GetComponentsInChildren<Transform>(true))
            {
                if (cheat.name.Contains("CheatButton"))
                {
                    cheat.gameObject.SetActive(false);
                }
            }
            // The home button of the game menu goes to the start page; an activity's goes back to the menu.
            foreach (var page in Pages.OfType<RewardablePageBase>())
            {
                // The main menu is the application's StartPage, so its home button is hidden.
                if (page is MainMenuPage)
                {
                    page.HomeButton.gameObject.SetActive(false);
                }
                else if (page is GameMenuPage)
                {
                    // The game menu's home button goes to the start page, while every other
                    // rewardable page goes back one step. Each of these pages must have its
                    // HomeButton set by now, or these lines throw.
                    page.HomeButton.gameObject.AddComponent<UIButtonGoHome>();
                }
                else
                {
                    page.HomeButton.gameObject.AddComponent<UIButtonGoBack>();
                }
            }
            // The Arrange parts run after all fills, so they can adjust objects the fill created,
            // such as the rocket's crumble parts. They run before the root's scale is set.
            ArrangeMenus(root);
            ArrangeRewards(root);
            ArrangeLearnToBlend(root);
            ArrangeTryReading(root);
            ArrangeMakeWords(root);
            ArrangeBaseball(root);
            ArrangeMagicForest(root);
            ArrangeRocket(root);
            // As NGUI's UI root: 2 world units are the screen's height.
            root.transform.localScale = Vector3.one * (2f / Screen.height);
        }

        /// <summary>
        /// Each pair is declared here. Build runs inside BuildPages before the fill, and Arrange
        /// runs after it. A declaration with no body elsewhere makes its call disappear.
        /// </summary>
        static partial void BuildMenus(GameObject root);
        static partial void ArrangeMenus(GameObject root);
        static partial void BuildRewards(GameObject root);
        static partial void ArrangeRewards(GameObject root);
        static partial void BuildLearnToBlend(GameObject root);
        static partial void ArrangeLearnToBlend(GameObject root);
        static partial void BuildTryReading(GameObject root);
        static partial void ArrangeTryReading(GameObject root);
        static partial void BuildMakeWords(GameObject root);
        static partial void ArrangeMakeWords(GameObject root);
        static partial void BuildBaseball(GameObject root);
        static partial void ArrangeBaseball(GameObject root);
        static partial void BuildMagicForest(GameObject root);
        static partial void ArrangeMagicForest(GameObject root);
        static partial void BuildRocket(GameObject root);
        static partial void ArrangeRocket(GameObject root);
    }
}
