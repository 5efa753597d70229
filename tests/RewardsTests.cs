/*
 * Covers the reward loop from toy choice through earned pieces, workshop assembly and the garage,
 * down to saved progress. Each test sets reward state directly on the shared RewardsDataManager
 * instance through the Toy and InGarage helpers. It then drives the scene with GameRun step
 * strings and asserts on scene objects, the navigation stack rendered by Stack, and logged
 * analytics and sound lines. Non-public page members are reached by reflection, through Call or
 * inline lookups.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.CyneTec.Unity3D.Application;
using Assets.Scripts.Models.Rewards;
using Assets.Scripts.Pages;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Rewards: choosing a toy, earning a piece, the workshop, the garage and the saved progress.</summary>
    public class RewardsTests
    {
        private const string Select = "Scene/RewardsSelectToyPage/";
        private const string Strip = Select + "StripManager/Strip/";
        private const string Workshop = "Scene/RewardsWorkshopPage/Reward/";
        private const string Garage = "Scene/RewardsGaragePage/";

        /// <summary>
        /// Reads the singleton on every access, so every helper and test shares one reward state
        /// within a run.
        /// </summary>
        private static RewardsDataManager Data
        {
            get { return RewardsDataManager.Instance; }
        }

        private static string Stack()
        {
            // Joins page names bottom to top with " > ", so tests compare the whole stack, e.g.
            // "MainMenuPage > GameMenuPage".
            return string.Join(" > ", NavigationController.Pages.Select(p => p.name));
        }

        /// <summary>The toy in the workshop, with these pieces installed.</summary>
        private static void Toy(string id, params string[] pieces)
        {
            // Setting the id makes this toy the workshop's current reward; pieces are then
            // attached to it in the order given.
            Data.CurrentRewardId = id;
            foreach (var piece in pieces)
            {
                Data.AttachNewPart(piece);
            }
        }

        /// <summary>Assembled toys standing in the garage, and none in the workshop.</summary>
        private static void InGarage(params string[] ids)
        {
            foreach (var id in ids)
            {
                // Installing all six pieces assembles the toy before it is moved to the garage.
                Toy(id, "1", "2", "3", "4", "5", "6");
                Data.AddCurrentToyToGarage();
            }
            // Runs once after the loop, so the last toy does not stay current in the workshop.
            Data.RemoveRewardFromWorkshop();
        }

        private static TryReadingPage OpenTryReading(GameRun run)
        {
            // Opens try reading from the game menu, so the stack holds MainMenuPage > GameMenuPage
            // > TryReadingPage, which later stack assertions return to.
            run.OpenFromGameMenu("TryReadingButton", "1");
            return Scene.Get<TryReadingPage>();
        }

        /// <summary>Taps try reading's cheat button, which a test may activate, and lets the workshop open.</summary>
        private static void Cheat(GameRun run)
        {
            // The button is activated before the tap so the step can hit it; "wait 3" gives the
            // workshop time to open.
            run.Find("Scene/TryReadingPage/CheatButton").SetActive(true);
            run.Do("tap Scene/TryReadingPage/CheatButton", "wait 3");
        }

        private static object Call(object page, string method, params object[] args)
        {
            // Looks the method up on RewardablePageBase, so any rewardable page works as the
            // target; args must match the method's parameters, e.g. null and TimeSpan.Zero for
            // AnimateUpdateProgressBar.
            return typeof(RewardablePageBase).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, args);
        }

        [Fact]
        public void ChoosingAToyLocksTheLiteOnesSnapsTheStripAndPlaysTheCheckedOne()
        {
            using var run = new GameRun();
            // Pre-installs a piece on the second selectable entry; the final assertions expect the
            // chosen toy to still start with zero installed parts.
            Data.RewardsToSelect[1].InstallPartWithId("1");
            run.Do("tap Scene/MainMenuPage/PlayButton", "wait 6");
            Assert.Equal("MainMenuPage > RewardsGaragePage > RewardsSelectToyPage", Stack());
            // The rewards data makes toys 4 to 6 full-version only.
            Assert.Equal(new[] { false, false, false, true, true, true },
                Scene.Get<RewardsSelectToyPage>().Toys.Select(t => t.LockedCheckmark.activeSelf));

            run.Do("drag " + Strip + "Toy1 -150 0", "wait 1");
            // A short 150 drag from Toy1 settles at a strip x of -800, compared to one decimal
            // place.
            Assert.Equal(-800f, run.Find(Select + "StripManager/Strip").transform.localPosition.x, 1);

            // A locked toy logs the paid promo and hides the play button instead of selecting;
            // going back returns to the toy choice.
            run.Do("tap " + Strip + "Toy5");
            Assert.True(run.Logged("analytics: paid_promo_shown"));
            Assert.False(run.Find(Select + "PlayButton").activeSelf);
            ApplicationBase.NavigationController.GoBack();

            run.Do("tap " + Strip + "Toy2");
            Assert.True(run.Find(Strip + "Toy2/SelectedCheckmark").activeSelf);
            // Play swaps the toy choice for the game menu on the stack and makes toy "2" current
            // with no pieces.
            run.Do("tap " + Select + "PlayButton", "wait 1");
            Assert.Equal("2", Data.CurrentReward.Id);
            Assert.Equal(0, Data.CurrentReward.InstalledPartsCount);
            Assert.Equal("MainMenuPage > RewardsGaragePage > GameMenuPage", Stack());
        }

        [Fact]
        public void ResetOnTheToyChoiceOfAFullGarageEmptiesTheRewards()
        {
            using var run = new GameRun();
            // Six assembled toys make the garage full, so every toy on the strip shows its
            // assembled checkmark.
            InGarage("1", "2", "3", "4", "5", "6");
            ApplicationBase.NavigationController.NavitageTo(Scene.Get<RewardsSelectToyPage>());
            run.Do("wait 1");
            Assert.True(run.Find(Strip + "Toy1/AssembledCheckmark").activeSelf);

            // Reset empties the garage, clears the checkmarks and hides its own button.
            run.Do("tap " + Select + "ResetButton");
            Assert.True(Data.IsGarageEmpty);
            Assert.False(run.Find(Strip + "Toy1/AssembledCheckmark").activeSelf);
            Assert.False(run.Find(Select + "ResetButton").activeSelf);
        }

        [Fact]
        public void CheatButtonGivesTheActivitysNextPieceAndOpensTheWorkshop()
        {
            using var run = new GameRun();
            // Toy 1 with no pieces: try reading's table gives piece "3" first, matching the logged
            // analytics event.
            Toy("1");
            OpenTryReading(run);
            Cheat(run);
            Assert.True(run.Logged("analytics: reward_#1_piece_#3_received"));
            Assert.True(Data.CurrentReward.PartAlreadyInstalled("3"));
            // The workshop's private enter arguments carry the new piece, the flag that it must be
            // attached, and the activity to return to.
            var args = (WorkshopEnterArgs)typeof(RewardsWorkshopPage).GetField("_enterArgs", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(Scene.Get<RewardsWorkshopPage>());
            Assert.True(args.NeedToBeAttached);
            Assert.Equal("3", args.NewPartId);
            Assert.Same(Scene.Get<TryReadingPage>(), args.Activity);
        }

        [Fact]
        public void ACycleOfLevelsGivesOnePieceFillsTheBarAndStartsAgainOnReturn()
        {
            using var run = new GameRun();
            Toy("1");
            var page = OpenTryReading(run);
            // Each pass counts one level and asks for a piece; only the third pass installs piece
            // "3" and raises the achievement flag.
            for (int level = 1; level <= 3; level++)
            {
                Call(page, "IncreasePassedLevelCount");
                Call(page, "TryGiveRewardPiece");
                Assert.Equal(level == 3, Data.CurrentReward.PartAlreadyInstalled("3"));
                Assert.Equal(level == 3, typeof(RewardablePageBase).GetProperty("NeedShowAchivement", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page));
                if (level == 2)
                {
                    // At the second level the bar is redrawn with a zero duration; the assertions
                    // expect three Foreground children and the star sound.
                    Call(page, "AnimateUpdateProgressBar", null, TimeSpan.Zero);
                    run.Do("wait 1");
                    Assert.Equal(3, page.ProgressBar.GetComponentsInChildren<Transform>().Count(t => t.name == "Foreground"));
                    Assert.True(run.Logged("sound: star"));
                }
            }
            // The cheat right after a finished cycle gives the next piece once.
            Cheat(run);
            // The cheat after a finished cycle logs piece 4 once, and piece 3 still only once.
            Assert.Single(run.Log, l => l.Contains("piece_#4_received"));
            Assert.Single(run.Log, l => l.Contains("piece_#3_received"));

            // Navigating back to the page resets the passed-level count to zero.
            ApplicationBase.NavigationController.NavitageTo(page);
            Assert.Equal(0, Assets.Scripts.Application.AppOptions.TryReading_PassedLevelsCountToReward);
        }

        [Fact]
        public void WorkshopInstallsTheNewPieceDroppedOnItsOwnPlaceAndGoesBack()
        {
            using var run = new GameRun();
            // Toy 1 already has piece "1", so Parts0 is shown and the new piece "3" belongs on
            // Parts2.
            Toy("1", "1");
            OpenTryReading(run);
            Cheat(run);
            Assert.True(run.Find(Workshop + "Parts0").activeSelf);
            Assert.False(run.Find(Workshop + "Parts2").activeSelf);
            Assert.Equal(1f, run.Find(Workshop + "TargetPart").transform.localScale.x);
            // After four idle seconds the hint hand starts animating.
            run.Do("wait 4");
            Assert.True(Scene.Get<RewardsWorkshopPage>().Reward.HintHand.IsAnimating);

            // A drag without a drop leaves the piece at (-450, -250), the spot a wrong drop also
            // returns it to.
            run.Do("drag " + Workshop + "TargetPart 100 0");
            Assert.Equal(new Vector3(-450, -250), run.Find(Workshop + "TargetPart").transform.localPosition);
            // The places stand apart on the outline: another piece's place sends the piece back.
            run.Do("drop " + Workshop + "TargetPart ON " + Workshop + "PlacesParts3", "wait 1");
            Assert.False(run.Logged("Reward: Part attached"));
            Assert.Equal(new Vector3(-450, -250), run.Find(Workshop + "TargetPart").transform.localPosition);
            run.Do("drop " + Workshop + "TargetPart ON " + Workshop + "PlacesParts2");
            Assert.True(run.Logged("Reward: Part attached"));
            Assert.True(run.Find(Workshop + "Parts2").activeSelf);
            // After the attach, the voice plays and the workshop returns to try reading, the
            // activity it was entered from.
            run.Do("wait 3");
            Assert.True(run.Logged("sound: Voice_rewards_newPiece[2]_after"));
            Assert.Equal("MainMenuPage > GameMenuPage > TryReadingPage", Stack());
        }

        [Fact]
        public void WithNothingToAttachTheWorkshopSaysSoAndGoesBackToTheMenu()
        {
            using var run = new GameRun();
            // Pieces "3" and "4" are installed, so try reading's table has nothing left to give:
            // no piece is received and the workshop returns to the game menu.
            Toy("1", "3", "4");
            OpenTryReading(run);
            Cheat(run);
            Assert.False(run.Logged("_received"));
            run.Do("wait 3");
            Assert.True(run.Logged("sound: rewards_partAlreadyExist"));
            Assert.Equal("MainMenuPage > GameMenuPage", Stack());
        }

        [Fact]
        public void TheLastPieceMovesTheToyToTheGarageWhereTommyPresentsIt()
        {
            using var run = new GameRun();
            // Only piece "3" is missing, so the cheat's piece completes the toy: it moves to the
            // garage at once and no reward stays current.
            Toy("1", "1", "2", "4", "5", "6");
            OpenTryReading(run);
            Cheat(run);
            Assert.Equal(new[] { "1" }, Data.Garage.Select(t => t.Id));
            Assert.Null(Data.CurrentReward);
            Assert.Equal("MainMenuPage > RewardsWorkshopPage", Stack());

            // Dropping the last piece replaces the workshop with the garage, which presents the
            // new toy at full scale after Tommy's thumbs-up.
            run.Do("wait 2", "drop " + Workshop + "TargetPart ON " + Workshop + "PlacesParts2", "wait 3");
            Assert.Equal("MainMenuPage > RewardsGaragePage", Stack());
            Assert.True(run.Logged("New toy id = 1"));
            var garage = Scene.Get<RewardsGaragePage>();
            run.Do("wait 6");
            Assert.True(run.Find(Garage + "PageLayout/Garage/Toy1").activeSelf);
            Assert.Equal(Vector3.one, run.Find(Garage + "PageLayout/Garage/Toy1").transform.localScale);
            Assert.Equal(1, garage.Tommy.GetComponent<Animator>().GetInteger("ThumbsCount"));
            // Tommy's thumbs-up has finished: the play button asks for attention.
            Assert.True(garage.GoSelectToysButtonAnimator.enabled);
        }

        [Fact]
        public void GarageShowsTheToysInTheirRoomsAndSlidesByButtonOrALongEnoughSwipe()
        {
            using var run = new GameRun();
            InGarage("1", "4");
            ApplicationBase.NavigationController.NavitageTo(Scene.Get<GameMenuPage>());
            // The garage is opened twice with a trip home in between; the backyard hint is still
            // voiced exactly once.
            run.Do("wait 1", "tap Scene/GameMenuPage/GarageButton", "wait 1", "tap " + Garage + "HomeButton", "wait 1",
                "tap Scene/GameMenuPage/GarageButton", "wait 3");
            Assert.Single(run.Log, l => l == "sound: Hint_roomBackyard");
            Assert.True(run.Find(Garage + "PageLayout/Garage/Toy1").activeSelf);
            Assert.True(run.Find(Garage + "PageLayout/Backjard/Toy4").activeSelf);
            Assert.False(run.Find(Garage + "PageLayout/Garage/Toy2").activeSelf);
            Assert.False(run.Find(Garage + "Tommy").activeSelf);

            var layout = run.Find(Garage + "PageLayout").transform;
            run.Do("tap " + Garage + "GoToBackyardPartButton", "wait 1.5");
            // The backyard button slides the layout to x 1690; a 50 drag is too short to move it
            // back, and a 200 drag returns it to 0.
            Assert.Equal(1690f, layout.localPosition.x);
            run.Do("drag " + Garage + "PageLayout -50 0", "wait 1.5");
            Assert.Equal(1690f, layout.localPosition.x);
            run.Do("drag " + Garage + "PageLayout -200 0", "wait 1.5");
            Assert.Equal(0f, layout.localPosition.x);
        }

        [Fact]
        public void ARoomTapWhileTheLayoutSlidesLeavesTheRoomAsItIs()
        {
            using var run = new GameRun();
            InGarage("1", "4");
            ApplicationBase.NavigationController.NavitageTo(Scene.Get<GameMenuPage>());
            run.Do("wait 1", "tap Scene/GameMenuPage/GarageButton", "wait 3",
                "tap " + Garage + "GoToBackyardPartButton", "wait 0.3", "tap " + Garage + "GoToGaragePartButton", "wait 1.5");
            var layout = run.Find(Garage + "PageLayout").transform;
            Assert.Equal(1690f, layout.localPosition.x);
            run.Do("drag " + Garage + "PageLayout -200 0", "wait 1.5");
            Assert.Equal(0f, layout.localPosition.x);
        }

        [Fact]
        public void FromTheMainMenuTommyWavesAndResetEmptiesTheGarageBeforeTheToyChoice()
        {
            using var run = new GameRun();
            InGarage("2");
            run.Do("tap Scene/MainMenuPage/PlayButton", "wait 4");
            var garage = Scene.Get<RewardsGaragePage>();
            // Opening the garage from the main menu makes Tommy wave and plays the garage intro.
            Assert.True(garage.Tommy.GetComponent<Animator>().GetBool("Wave"));
            Assert.True(run.Logged("sound: Intro_garage"));

            // Reset asks for confirmation in a popup; only its OK button empties the garage and
            // hides the toy.
            run.Do("tap " + Garage + "ResetButton", "wait 1");
            Assert.Equal("Are you sure you want to reset your rewards?", run.Find(Garage + "TextPopUp/Message").GetComponent<UILabel>().text);
            run.Do("tap " + Garage + "TextPopUp/OkButton", "wait 1");
            Assert.True(Data.IsGarageEmpty);
            Assert.False(run.Find(Garage + "PageLayout/Garage/Toy2").activeSelf);

            // The select button replaces the garage, leaving MainMenuPage > RewardsSelectToyPage.
            run.Do("tap " + Garage + "GoSelectToysButton", "wait 1");
            Assert.Equal("MainMenuPage > RewardsSelectToyPage", Stack());
        }

        [Fact]
        public void PiecesTheGarageAndTheWorkshopToySurviveARestart()
        {
            using var run = new GameRun();
            InGarage("1");
            // InGarage has already cleared the workshop, so toy "2" becomes current and the cheat
            // installs piece "3" on it before the restart.
            Toy("2");
            OpenTryReading(run);
            Cheat(run);
            run.Start();
            Assert.Equal("2", Data.CurrentReward.Id);
            Assert.Equal(new[] { "3" }, Data.CurrentReward.Parts.Where(p => p.IsInstalled).Select(p => p.Id));
            Assert.Equal(new[] { "1" }, Data.Garage.Select(t => t.Id));
        }

        [Fact]
        public void SavedJsonIsReadBack()
        {
            using var run = new GameRun();
            var options = Assets.Scripts.Application.AppOptions;
            // Toy 5 is saved with piece "2" installed and piece "3" not, so only "2" reads back as
            // installed.
            options.RewardsAssembleInfo = "[{\"id\":\"5\",\"assembleInfo\":[{\"id\":\"2\",\"isInstalled\":true},{\"id\":\"3\",\"isInstalled\":false}]}]";
            // A toy that the data file no longer has is left out of the garage.
            options.RewardsGarageList = "{\"ids\":[\"6\",\"7\",\"3\"]}";
            options.RewardInWorkshopId = "5";
            run.Start();
            Assert.Equal("5", Data.RewardInWorkshop.Id);
            Assert.Equal(new[] { "2" }, Data.CurrentReward.Parts.Where(p => p.IsInstalled).Select(p => p.Id));
            Assert.Equal(new[] { "6", "3" }, Data.Garage.Select(t => t.Id));
            // Adding the workshop toy appends "5" and rewrites the saved garage JSON at once.
            Data.AddCurrentToyToGarage();
            Assert.Equal("{\"ids\":[\"6\",\"3\",\"5\"]}", options.RewardsGarageList);
        }

        [Fact]
        public void ActivitiesGiveTheirPiecesByTheFreeOrTheFullTable()
        {
            using var run = new GameRun();
            Toy("1");
            var reading = Scene.Get<TryReadingPage>();
            // Free build, toy 1: reading gives "3", then "4", then "-1" once both are installed;
            // make words gives "5" and the magic forest "-1".
            Assert.Equal("3", reading.GetPieceId());
            Data.AttachNewPart("3");
            Assert.Equal("4", reading.GetPieceId());
            Data.AttachNewPart("4");
            Assert.Equal("-1", reading.GetPieceId());
            Assert.Equal("5", Scene.Get<Assets.Scripts.Pages.MakeWordsPage>().GetPieceId());
            Assert.Equal("-1", Scene.Get<MagicForestPage>().GetPieceId());

            // With the full build name the tables change: reading now gives "2" and the forest
            // "5", even with "3" and "4" installed.
            ApplicationBase.Current.BuildName = "googlePlayFull";
            Assert.Equal("2", reading.GetPieceId());
            Assert.Equal("5", Scene.Get<MagicForestPage>().GetPieceId());
        }
    }
}
