/*
 * Covers the game menu and the app-wide helpers it calls: activity buttons, checkmarks and the
 * hint hand, the garage button, locked activities in the free build, more games, launch-time
 * pop-ups and their order, notification priority, store ids, activation codes and the native
 * plugin bridge. Most tests drive a GameRun with command strings and read its log, while the
 * priority test uses PromoNotifyManager with the local Helper subclass and no run. Later launches
 * are reached by calling run.Start several times, which is how the rate-us tests get to the launch
 * that brings the pop-up. OpenGameMenu puts the game menu on the stack directly instead of tapping
 * through the main menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.MoreGames;
using Assets.CyneTec.Unity3D.NativePlugins;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;
using Assets.CyneTec.Unity3D.PromoCode;
using Assets.Scripts;
using Assets.Scripts.Models.Rewards;
using Assets.Scripts.Pages;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game menu, its activity buttons, more games, the notification pop-ups and the native plugins.</summary>
    public class MenuTests
    {
        /// <summary>
        /// Path prefix of the game menu's objects; Buttons adds the block that holds the activity
        /// buttons.
        /// </summary>
        private const string Menu = "Scene/GameMenuPage/";
        private const string Buttons = Menu + "GameButtonsBlock/";

        /// <summary>
        /// Pushes the game menu onto the navigation stack and waits 0.1 s so the menu can appear
        /// before assertions read it.
        /// </summary>
        private static void OpenGameMenu(GameRun run)
        {
            ApplicationBase.NavigationController.NavitageTo(Scene.Get<GameMenuPage>());
            run.Do("wait 0.1");
        }

        private static int Line(GameRun run, string text)
        {
            // Index of the first log line containing the text, or -1 if there is none; used to
            // check which of two calls came first.
            return run.Log.FindIndex(line => line.Contains(text));
        }

        [Fact]
        public void GameMenuPlaysLoudMusicDrawsCheckmarksAndPointsTheHandAtTheFirstUndone()
        {
            using var run = new GameRun();
            // Two parts of reward 1 are attached after a reset, and the music is made quiet
            // beforehand so the menu must raise it again: 3 s after the menu opens, the background
            // source plays at about 0.6 volume.
            RewardsDataManager.Instance.ResetAllRewards();
            RewardsDataManager.Instance.CurrentRewardId = "1";
            RewardsDataManager.Instance.AttachNewPart("1");
            RewardsDataManager.Instance.AttachNewPart("2");
            Assets.Scripts.Application.MediaPlayer.MakeBackgroundMusicQuiet();
            run.Do("wait 2");

            OpenGameMenu(run);
            run.Do("wait 3");
            var music = run.Find("Scene/Application").GetComponents<AudioSource>().First(s => s.clip.name == "Background_Music");
            Assert.True(music.isPlaying && Math.Abs(music.volume - 0.6f) < 0.01f);
            // Learn-to-blend shows the checkmark1 sprite with a sound and try-reading has none, so
            // the hint hand must stand on try-reading as the first activity not done.
            Assert.True(run.Find(Buttons + "LearnToBlendButton/Checkmark").activeSelf);
            Assert.Equal("checkmark1", run.Find(Buttons + "LearnToBlendButton/Checkmark").GetComponent<UISprite>().spriteName);
            Assert.True(run.Logged("sound: checkmark"));
            Assert.False(run.Find(Buttons + "TryReadingButton/Checkmark").activeSelf);
            // A locked activity has no piece in the free build ("-1") but shows no checkmark.
            Assert.Equal("-1", Scene.Get<BaseballPage>().GetPieceId());
            Assert.False(run.Find(Buttons + "BaseballButton/Checkmark").activeSelf);
            // The hand's position is compared with the try-reading button's in 2D, within 0.001.
            Vector2 hand = run.Find(Menu + "TapHandHint").transform.position;
            Assert.True((hand - (Vector2)run.Find(Buttons + "TryReadingButton").transform.position).magnitude < 0.001f);
        }

        [Fact]
        public void GarageButtonAppearsZoomingOnceTheGarageHoldsAToyAndRaisesTheButtons()
        {
            using var run = new GameRun();
            // With no toy in the garage the garage button is hidden and the button block stays at
            // y = -80.
            RewardsDataManager.Instance.ResetAllRewards();
            var garage = run.Find(Menu + "GarageButton");
            var block = run.Find(Menu + "GameButtonsBlock").transform;
            OpenGameMenu(run);
            Assert.False(garage.activeSelf);
            Assert.Equal(-80f, block.localPosition.y);

            // After a toy of reward 1 is added, going home and back shows the button: 0.3 s in it
            // is still scaled over 1.1, a second later it is at 1, and the block has risen above
            // -10.
            RewardsDataManager.Instance.CurrentRewardId = "1";
            RewardsDataManager.Instance.AddCurrentToyToGarage();
            run.Do("tap " + Menu + "HomeButton");
            OpenGameMenu(run);
            run.Do("wait 0.3");
            Assert.True(garage.activeSelf);
            Assert.True(garage.transform.localScale.x > 1.1f);
            run.Do("wait 1");
            Assert.Equal(1f, garage.transform.localScale.x, 2);
            Assert.True(block.localPosition.y > -10f);
        }

        [Fact]
        public void LockedActivityOpensTheFullVersionPromoAndAnUnlockedOneItsPage()
        {
            using var run = new GameRun();
            OpenGameMenu(run);
            // In the free build the rocket button shows its locked sprite, and a tap logs the
            // promo and opens it as the only pop-up.
            Assert.Equal("rocket_locked", run.Find(Buttons + "RocketButton").GetComponent<UISprite>().spriteName);
            run.Do("tap " + Buttons + "RocketButton");
            Assert.True(run.Logged("analytics: paid_promo_shown"));
            Assert.Equal("FullVersionPopUp", Scene.Get<GameMenuPage>().PopUps.Single().name);

            // Cancelling and waiting clears the pop-up, after which the unlocked learn-to-blend
            // button navigates to its page.
            run.Do("tap " + Menu + "FullVersionPopUp/CancelButton", "wait 0.5", "tap " + Buttons + "LearnToBlendButton");
            Assert.Equal("LearnToBlendPage", ApplicationBase.NavigationController.ActivPage().name);
        }

        [Fact]
        public void LockedInLiteButtonNavigatesInTheFullBuild()
        {
            using var run = new GameRun();
            // The build name marks the full build, and the object is built inactive with
            // LockedInLite and TargetPage set before activation, so they are in place when
            // activation runs; the sprite then keeps its plain name and a UIButtonNavigateTo is
            // present.
            ApplicationBase.Current.BuildName = "googlePlayFull";
            var button = new GameObject("Button");
            button.AddComponent<UISprite>().spriteName = "rocket";
            button.SetActive(false);
            var gameButton = button.AddComponent<GameButton>();
            gameButton.LockedInLite = true;
            gameButton.TargetPage = Scene.Get<RocketPage>();
            button.SetActive(true);
            Assert.Equal("rocket", button.GetComponent<UISprite>().spriteName);
            Assert.NotNull(button.GetComponent<UIButtonNavigateTo>());
        }

        [Fact]
        public void MoreGamesListsTheOtherAppsAndOpensTheirStorePages()
        {
            using var run = new GameRun();
            // Items are named by 1-based position; item 3 is the sight-words app, whose label,
            // sprite and tap to its free store page are checked.
            run.Do("tap Scene/MainMenuPage/MoreGamesButton", "wait 0.1");
            const string list = "Scene/MoreGamesPage/MoreGames/ItemsList/";
            Assert.Equal("All-in-One Pack", run.Find(list + "Item 1/Label").GetComponent<UILabel>().text);
            Assert.Equal("Sight Words", run.Find(list + "Item 3/Label").GetComponent<UILabel>().text);
            Assert.Equal("sightWords", run.Find(list + "Item 3/sightWords").GetComponent<UISprite>().spriteName);
            run.Do("tap " + list + "Item 3");
            Assert.True(run.Logged("openAppInGooglePlay(example.sightwords.free)"));
        }

        [Fact]
        public void FirstLaunchChecksSubscriptionThenAsksForACodeOnceAndUnloadsTheRest()
        {
            using var run = new GameRun();
            OpenGameMenu(run);
            // On the first launch the subscription check is logged before the promo-code dialog,
            // both the rate-us and credit prefabs are released to null, and no pop-up is left on
            // the menu.
            Assert.True(Line(run, "checkSubscriptionStatus") < Line(run, "showPromoCodeActivationDialog"));
            Assert.Null(ApplicationBase.Current.RateUsPrefab);
            Assert.Null(ApplicationBase.Current.CreditPopupPrefab);
            Assert.Empty(Scene.Get<GameMenuPage>().PopUps);

            // After a clear, a second visit to the menu must not ask for a code again.
            run.Log.Clear();
            run.Do("tap " + Menu + "HomeButton");
            OpenGameMenu(run);
            Assert.False(run.Logged("showPromoCodeActivationDialog"));
        }

        [Fact]
        public void RateUsComesFromTheFourthLaunchAndLaterAsksAgain()
        {
            using var run = new GameRun();
            // Two extra starts make this the third launch, which brings no rate-us; one more start
            // makes the fourth, which opens it.
            run.Start();
            run.Start();
            OpenGameMenu(run);
            Assert.False(run.Logged("RateUsPopUp"));

            run.Log.Clear();
            run.Start();
            OpenGameMenu(run);
            Assert.True(run.Logged("navigate: GameMenuPage -> RateUsPopUp"));
            // Rate-us goes before the full-version check, and the next helper waits until the pop-up closes.
            Assert.False(run.Logged("isInstalled(example.readinggames.full)") || run.Logged("checkSubscriptionStatus"));
            // Later closes it and the waiting check runs; on the next launch Yes opens the store,
            // and on the launch after Yes it is no longer shown.
            run.Do("tap " + Menu + "RateUsPopUp/LaterButton", "wait 0.5");
            Assert.True(run.Logged("checkSubscriptionStatus"));

            run.Start();
            OpenGameMenu(run);
            run.Do("tap " + Menu + "RateUsPopUp/YesButton", "wait 0.5");
            Assert.True(run.Logged("openAppInGooglePlay(example.readinggames.free)"));
            run.Log.Clear();
            run.Start();
            OpenGameMenu(run);
            Assert.False(run.Logged("RateUsPopUp"));
        }

        [Fact]
        public void AnOpenPopUpTakesTheTapsBehindIt()
        {
            using var run = new GameRun();
            // Three starts bring the rate-us pop-up on this launch, so the tap on learn-to-blend
            // is logged as blocked and does not navigate; only Later lets the next check run.
            run.Start();
            run.Start();
            run.Start();
            OpenGameMenu(run);
            run.Do("tap " + Buttons + "LearnToBlendButton", "wait 1");
            Assert.True(run.Logged("tap: LearnToBlendButton is behind RateUsPopUp, nothing is hit"));
            Assert.False(run.Logged("-> LearnToBlendPage"));
            run.Do("tap " + Menu + "RateUsPopUp/LaterButton", "wait 0.5");
            Assert.True(run.Logged("checkSubscriptionStatus"));
        }

        [Fact]
        public void InstalledAppsBringTheCreditPopUpAndThenTheCheckForFullWarning()
        {
            using var run = new GameRun();
            // The first launch is moved two days back and two apps are marked installed, which
            // brings the credit pop-up with sprite 6_other; holding Yes opens the all-in-one store
            // page, and the OK of the following text pop-up starts the installed full build and
            // ends this one.
            ApplicationBase.Options.FirstLaunch = DateTime.Now.AddDays(-2);
            run.Do("install example.sightwords.full", "install example.readinggames.full");
            OpenGameMenu(run);
            Assert.Equal("6_other", run.Find(Menu + "CreditPopUp/Foreground").GetComponent<UISprite>().spriteName);
            run.Do("hold " + Menu + "CreditPopUp/YesButton 2.5", "wait 0.5");
            Assert.True(run.Logged("openAppInGooglePlay(example.allinone.full)"));
            run.Do("tap " + Menu + "TextPopUp/OkButton");
            Assert.True(run.Logged("startAnotherAppAndFinishCurrent(example.readinggames.full)"));
        }

        [Fact]
        public void EscapeOnTheStartPagePromotesAnAppOnceThenQuits()
        {
            using var run = new GameRun();
            // On the start page Escape first shows an image pop-up for sight words; holding Yes
            // opens that app's store page and then quits.
            run.Do("key Escape");
            Assert.Equal("sightWords", run.Find("Scene/MainMenuPage/ImagePopUp/Message").GetComponent<UITexture>().mainTexture.name);
            run.Do("hold Scene/MainMenuPage/ImagePopUp/YesButton 2.2");
            Assert.True(run.Logged("openAppInGooglePlay(example.sightwords.free)"));
            Assert.True(run.Logged("quit"));
            // The player has ended: the run stops there, and no frame runs any more.
            var frame = Host.Frame;
            // After the quit Execute returns false for a command, and Host.Frame stays where it
            // was.
            Assert.False(run.Driver.Execute("wait 1"));
            Assert.Equal(frame, Host.Frame);

            // After a restart Escape quits at once without the promo.
            run.Start();
            run.Do("key Escape");
            Assert.True(run.Logged("navigate: MainMenuPage -> quit"));
        }

        /// <summary>
        /// Test double for a notification helper: Due is what NeedShowPopUp answers, HasPopUp is
        /// what ShowPopUp returns, each show and unload is recorded with its priority in the shared
        /// Calls list, and Close raises the closed event the manager waits for.
        /// </summary>
        private class Helper : NotifyHelperBase
        {
            public bool Due = true, HasPopUp = true;
            public List<string> Calls;
            public override void Init() { }
            public override bool NeedShowPopUp { get { return Due; } }
            public override bool ShowPopUp() { Calls.Add("show " + Priority); return HasPopUp; }
            public override void UnloadResoursesIfNotShowed() { Calls.Add("unload " + Priority); }
            public void Close() { OnPopUpClosedEvent(); }
        }

        [Fact]
        public void NotificationsGoByPriorityEachAfterTheOneBeforeCloses()
        {
            var calls = new List<string>();
            var manager = new PromoNotifyManager();
            var low = new Helper { Priority = 1, Calls = calls };
            var high = new Helper { Priority = 5, Calls = calls };
            manager.Add(low);
            manager.Add(new Helper { Priority = 2, Calls = calls, HasPopUp = false });
            manager.Add(new Helper { Priority = 3, Calls = calls, Due = false });
            manager.Add(high);
            // ShowPopUps is called twice to show that a second call while a pop-up is open adds
            // nothing.
            manager.ShowPopUps();
            manager.ShowPopUps();
            Assert.Equal(new[] { "show 5" }, calls);
            // Closing priority 5 makes the manager go on downward: 3 is not due and is unloaded, 2
            // is shown but returns no pop-up, so 1 is shown straight after.
            high.Close();
            Assert.Equal(new[] { "show 5", "unload 3", "show 2", "show 1" }, calls);
        }

        [Fact]
        public void AppDataGivesTheIdsOfTheFreeAndFullBuilds()
        {
            using var run = new GameRun();
            // Ids come from short names and build names; a short name with no free build, or an
            // unknown one, gives an empty string.
            Assert.Equal("example.readinggames.free", AppData.GetId());
            Assert.Equal("example.readinggames.full", AppData.GetFullVersionId());
            Assert.Equal("example.sightwords.free", AppData.GetFreeVersionId("sightWords"));
            Assert.Equal("example.allinone.full", AppData.GetFullVersionId("allInOne"));
            Assert.Equal(string.Empty, AppData.GetFreeVersionId("allInOne"));
            Assert.Equal("example.sightwords.full", AppData.GetAppBuildData("sightWords", "googlePlayFull").Id);
            Assert.Equal(string.Empty, AppData.GetIdByShortName("noSuchApp"));
        }

        [Fact]
        public void ActivationCodesAreRefusedOrExpired()
        {
            using var run = new GameRun();
            // A code that is not in the list is refused as invalid.
            Assert.Equal(ActivationCodeManager.ActivationResult.InvalidCode, new ActivationCodeManager().TryActivate("abc"));

            // The test writes its own code file keyed by the lower-case hex SHA-1 of "OLD1" with a
            // past expiry, so entering "old1" must match it, be reported expired and leave the app
            // not activated; the file is deleted in finally.
            var hash = Convert.ToHexString(SHA1.HashData(Encoding.Latin1.GetBytes("OLD1"))).ToLowerInvariant();
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", "menu_test_codes.json");
            File.WriteAllText(file, "{\"" + hash + "\": \"2001-01-01\"}");
            try
            {
                Assert.Equal(ActivationCodeManager.ActivationResult.ExpiredCode, new ActivationCodeManager("menu_test_codes.json").TryActivate("old1"));
                Assert.False(ApplicationBase.Options.IsActivated);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void NativePluginCallsReachTheAndroidBridge()
        {
            using var run = new GameRun();
            // The factory's plugin forwards each call to the current activity, logged with its
            // arguments, and CountInstalledApps returns 0 here.
            var plugin = new NativePluginFactory().GetNativePlugin();
            plugin.Vibrate(100);
            plugin.ShowOtherApp("some.app");
            Assert.Equal(0u, plugin.CountInstalledApps(new[] { "a", "b" }));
            plugin.Country();
            plugin.Language();
            plugin.CheckSubscriptionStatus();
            plugin.ShowPromoCodeActivationDialog();
            foreach (var call in new[] { "vibrate(100)", "openAppInGooglePlay(some.app)", "getNumberOfInstalledApps([a, b])", "getCountry()",
                "getLanguage()", "checkSubscriptionStatus()", "showPromoCodeActivationDialog()" })
            {
                Assert.True(run.Logged("currentActivity." + call), call);
            }

            // The editor plugin only logs the call, and the default plugin reports "US" as its
            // country.
            new EditorNativePlugin().ShowOtherApp("some.app");
            Assert.True(run.Logged("EditorNativePlugin.ShowOtherApp(some.app)"));
            Assert.Equal("US", new DefaultNativePlugin().Country());
        }
    }
}
