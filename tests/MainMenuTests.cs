/*
 * Drives the game through a GameRun, which each test opens in a using block so it is disposed when
 * the test ends. The tests check the main menu: what the first launch logs and shows, the music
 * toggle and how it persists across run.Start restarts, the promo and next-step pop-ups, rate-us,
 * the hidden cheat corner, back, home and Escape navigation, the navigation stack's rules, and how
 * saved options keep their types. Tests act through run.Do with command strings such as tap, hold,
 * wait and key. They read results from the run's log lines, the active page's name and the static
 * NavigationController.Pages list. Several tests clear run.Log before a second phase so that
 * Logged only sees lines written after the clear.
 */
using System;
using System.Linq;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.LocalStorage;
using Assets.Scripts.Pages;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start, the main menu's buttons and the navigation they rest on.</summary>
    public class MainMenuTests
    {
        /// <summary>
        /// Path prefix of the main menu page's objects; Menu + "MusicButton" gives
        /// "Scene/MainMenuPage/MusicButton", and pop-up buttons add one more level, e.g.
        /// "FullVersionPopUp/YesButton".
        /// </summary>
        private const string Menu = "Scene/MainMenuPage/";

        /// <summary>
        /// Name of the game object of the page the navigation controller reports through ActivPage;
        /// tests compare it with names such as "MainMenuPage" or "RewardsGaragePage".
        /// </summary>
        private static string Active()
        {
            return ApplicationBase.NavigationController.ActivPage().name;
        }

        [Fact]
        public void GameStartsOnTheMainMenuWithMusic()
        {
            using var run = new GameRun();
            // A fresh run must have logged the application's Awake, land on the menu with exactly
            // one page on the stack, start the background music and count this as launch 1.
            Assert.True(run.Logged("Application: Awake"));
            Assert.Equal("MainMenuPage", Active());
            Assert.Single(NavigationController.Pages);
            Assert.True(run.Logged("sound: Background_Music"));
            Assert.Equal(1, ApplicationBase.Options.LaunchCount);
        }

        [Fact]
        public void MusicButtonSwitchesMusicAndTheChoiceSurvivesARestart()
        {
            using var run = new GameRun();
            // One tap turns the music off, which the button shows by switching its sprite name to
            // "music_no".
            run.Do("tap " + Menu + "MusicButton");
            Assert.Equal("music_no", run.Find(Menu + "MusicButton").GetComponent<UISprite>().spriteName);

            // The log is cleared before the restart so the next checks see only the second launch:
            // the off choice is kept, the music must not start, and the launch count becomes 2.
            run.Log.Clear();
            run.Start();
            Assert.Equal("music_no", run.Find(Menu + "MusicButton").GetComponent<UISprite>().spriteName);
            Assert.False(run.Logged("sound: Background_Music"));
            Assert.Equal(2, ApplicationBase.Options.LaunchCount);

            // A second tap turns the music back on, which switches the sprite back and logs the
            // background music sound at once.
            run.Do("tap " + Menu + "MusicButton");
            Assert.Equal("music", run.Find(Menu + "MusicButton").GetComponent<UISprite>().spriteName);
            Assert.True(run.Logged("sound: Background_Music"));
        }

        [Fact]
        public void PlayOpensTheGarageToPresentTommy()
        {
            using var run = new GameRun();
            // The half-second wait gives the navigation time to finish before the active page's
            // name is read.
            run.Do("tap " + Menu + "PlayButton", "wait 0.5");
            Assert.Equal("RewardsGaragePage", Active());
            Assert.True(run.Logged("navigate: MainMenuPage -> RewardsGaragePage"));
        }

        [Fact]
        public void FullVersionPromoAsksTheStoreAndGoesBackOnReturn()
        {
            using var run = new GameRun();
            run.Do("tap " + Menu + "FullVersionButton");
            Assert.True(run.Logged("navigate: MainMenuPage -> FullVersionPopUp"));

            // The Yes button is child-locked: a tap does nothing, a long hold buys.
            run.Do("tap " + Menu + "FullVersionPopUp/YesButton");
            Assert.False(run.Logged("openAppInGooglePlay"));
            // Holding Yes for 2.5 s opens the full version's store page and closes the pop-up back
            // to the menu, leaving page 0 without pop-ups; IsFullVersion stays false after the
            // store is opened.
            run.Do("hold " + Menu + "FullVersionPopUp/YesButton 2.5", "wait 0.5");
            Assert.True(run.Logged("openAppInGooglePlay(example.readinggames.full)"));
            Assert.True(run.Logged("navigate: FullVersionPopUp -> MainMenuPage"));
            Assert.Empty(NavigationController.Pages[0].PopUps);
            Assert.False(ApplicationBase.Current.IsFullVersion);

            // The cancel button and the cross must both close the promo the same way and log the
            // same analytics event; the log is cleared on each pass so one pass's lines cannot
            // satisfy the next.
            foreach (var cancel in new[] { "CancelButton", "CancelCrossButton" })
            {
                run.Log.Clear();
                run.Do("tap " + Menu + "FullVersionButton", "tap " + Menu + "FullVersionPopUp/" + cancel, "wait 0.5");
                Assert.True(run.Logged("analytics: paid_promo_cancel_clicked"));
                Assert.True(run.Logged("navigate: FullVersionPopUp -> MainMenuPage"));
            }
        }

        [Fact]
        public void FullVersionCancelShowsTheAllInOnePopUpWhereTheApplicationAsks()
        {
            using var run = new GameRun();
            // With this flag set before the cancel, closing the promo must log the all-in-one
            // event and leave the all-in-one pop-up as the last pop-up on the first page.
            ApplicationBase.Current.ShowGetFullVersionAllInOnePopup = true;
            run.Do("tap " + Menu + "FullVersionButton", "tap " + Menu + "FullVersionPopUp/CancelButton", "wait 0.5");
            Assert.True(run.Logged("analytics: aio_popup_shown"));
            Assert.Equal("AllInOnePopUp", NavigationController.Pages[0].PopUps.Last().name);
        }

        [Fact]
        public void NextStepShowsTheOtherAppOrGoesBack()
        {
            using var run = new GameRun();
            // A hold on Yes opens the free store page of the other app; after a log clear, a tap
            // on Cancel opens nothing but still returns to the menu.
            run.Do("tap " + Menu + "NextStepButton", "hold " + Menu + "NextStepPopUp/YesButton 2.5", "wait 0.5");
            Assert.True(run.Logged("openAppInGooglePlay(example.sightwords.free)"));
            Assert.True(run.Logged("navigate: NextStepPopUp -> MainMenuPage"));

            run.Log.Clear();
            run.Do("tap " + Menu + "NextStepButton", "tap " + Menu + "NextStepPopUp/CancelButton", "wait 0.5");
            Assert.False(run.Logged("openAppInGooglePlay"));
            Assert.True(run.Logged("navigate: NextStepPopUp -> MainMenuPage"));
        }

        [Fact]
        public void RateUsReachesTheStoreThroughTheNativePlugin()
        {
            using var run = new GameRun();
            run.Do("tap " + Menu + "RateUsButton");
            // Rate-us is checked at the native bridge: the log line carries the call made on the
            // current activity with this app's free id.
            Assert.True(run.Logged("android: currentActivity.openAppInGooglePlay(example.readinggames.free)"));
        }

        [Fact]
        public void ClickInTheBottomLeftCornerShowsTheCheatButtons()
        {
            using var run = new GameRun();
            // The cheat button lives on another page and starts inactive; a tap in the middle at
            // (640, 400) leaves it inactive, while a tap at (10, 10) by the corner turns it on.
            var cheat = run.Find("Scene/LearnToBlendPage/CheatButton");
            Assert.False(cheat.activeSelf);
            run.Do("tap 640 400");
            Assert.False(cheat.activeSelf);
            run.Do("tap 10 10");
            Assert.True(cheat.activeSelf);
        }

        [Fact]
        public void BackAndHomeButtonsAndEscapeNavigate()
        {
            using var run = new GameRun();
            // Escape acts as back: from more games, and from the garage that Play opens, it
            // returns to the main menu.
            run.Do("tap " + Menu + "MoreGamesButton");
            Assert.Equal("MoreGamesPage", Active());
            run.Do("key Escape");
            Assert.Equal("MainMenuPage", Active());

            run.Do("tap " + Menu + "PlayButton", "key Escape");
            Assert.Equal("MainMenuPage", Active());

            // An activity's home button goes back to the menu below it.
            ApplicationBase.NavigationController.NavitageTo(Scene.Get<GameMenuPage>());
            ApplicationBase.NavigationController.NavitageTo(Scene.Get<TryReadingPage>());
            // The short wait lets the activity page settle before its home button is tapped; home
            // then leaves the activity for the game menu under it, and GoBack returns to the main
            // menu before the next step.
            run.Do("wait 0.1", "tap Scene/TryReadingPage/HomeButton");
            Assert.Equal("GameMenuPage", Active());
            ApplicationBase.NavigationController.GoBack();

            ApplicationBase.NavigationController.NavitageTo(Scene.Get<GameMenuPage>());
            // From the game menu, home goes to the main menu and leaves it as the only page on the
            // stack.
            run.Do("tap Scene/GameMenuPage/HomeButton");
            Assert.Equal("MainMenuPage", Active());
            Assert.Single(NavigationController.Pages);
        }

        [Fact]
        public void NavigationStackRules()
        {
            using var run = new GameRun();
            var navigation = ApplicationBase.NavigationController;
            var menu = NavigationController.Pages[0];

            // Pop-ups stand on the stack: back closes the pop-up before it leaves the page.
            navigation.NavitageTo(Scene.Get<GameMenuPage>());
            var popUp = Scene.Get<GameMenuPage>().CreatePopUp();
            // GoBack with a pop-up open removes only the pop-up: the game menu stays active with
            // an empty pop-up list, and half a second later the pop-up compares equal to null, as
            // Unity's == does for a destroyed object.
            navigation.GoBack();
            Assert.Equal("GameMenuPage", Active());
            Assert.Empty(Scene.Get<GameMenuPage>().PopUps);
            run.Do("wait 0.5");
            Assert.True(popUp == null);

            // A caller that takes a page from under the top keeps the index on the top page.
            navigation.NavitageTo(Scene.Get<RewardsGaragePage>());
            // The stack is [menu, game menu, garage]; removing the entry below the top and
            // resetting CurrentPageIndex to the last slot leaves [menu, garage], and GoBack must
            // then land on the menu and make its game object active again.
            NavigationController.Pages.RemoveAt(NavigationController.Pages.Count - 2);
            NavigationController.CurrentPageIndex = NavigationController.Pages.Count - 1;
            navigation.GoBack();
            Assert.Same(menu, navigation.ActivPage());
            Assert.True(menu.gameObject.activeSelf);

            // Back from the first page quits.
            navigation.GoBack();
            // The quit is only logged: the menu is still the active page afterwards.
            Assert.True(run.Logged("navigate: MainMenuPage -> quit"));
            Assert.Same(menu, navigation.ActivPage());
        }

        [Fact]
        public void OptionsKeepTheTypeOfEachSavedValue()
        {
            using var run = new GameRun();
            var options = ApplicationBase.Options;
            // A value of each of four types and a null are saved, then the game restarts, and
            // Options is fetched again so that the reads go through the new launch's options
            // object.
            var when = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            options.Save("int", 3);
            options.Save("bool", true);
            options.Save("text", "a:b");
            options.Save("date", when);
            options.Save("none", null);

            run.Start();
            options = ApplicationBase.Options;
            // Each read passes a default of the expected type. The text "a:b" must come back whole
            // despite its colon, the saved null reads back as null even with a default of 5, and
            // only a key that was never saved returns its default.
            Assert.Equal(3, options.GetValueOrDefault("int", 0));
            Assert.Equal(true, options.GetValueOrDefault("bool", false));
            Assert.Equal("a:b", options.GetValueOrDefault("text", ""));
            Assert.Equal(when, options.GetValueOrDefault("date", DateTime.MinValue));
            Assert.Null(options.GetValueOrDefault("none", 5));
            Assert.Equal(7, options.GetValueOrDefault("missing", 7));
        }
    }
}
