/*
 * Exercises the make-words activity, where the pictured word is spelled by turning letter cubes.
 * It covers both Assets.Scripts.Pages.MakeWordsPage, opened from the game menu, and the separate
 * global MakeWordsPage, which has its own object tree. Small helpers build cube paths, read a
 * cube's front sprite and turn angle, find the MakeWordTask whose word matches the shown texture's
 * name, and compute the drag that turns a cube onto its answer. Private state such as
 * _cubesManager, _makeWordTasks and _currentTaskIndex, and the method UpdateGameDataForNextRound,
 * is reached by reflection. That lets the tests check solving and round progression without
 * playing every round. SaveUnknownLetters writes the setting before a restart, so the next page
 * Open builds uses it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.CyneTec.Unity3D.Application;
using Assets.Models;
using Assets.Pages;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Rewards;
using Assets.Scripts.Pages;
using Example;
using UnityEngine;
using Xunit;
using App = Assets.Scripts.Application;
using Page = Assets.Scripts.Pages.MakeWordsPage;

namespace Game.Tests
{
    /// <summary>Make words: turn the letter cubes to spell the pictured word, and the rules behind it.</summary>
    public class MakeWordsTests
    {
        /// <summary>
        /// Path prefix of the page's objects; Cubes and the picture path used by Task are built on
        /// it.
        /// </summary>
        private const string P = "Scene/MakeWordsPage/";
        /// <summary>
        /// Container holding the cube objects; Cube appends the per-cube name to this path.
        /// </summary>
        private const string Cubes = P + "CubesPanel/CubeContainerWidget/";
        /// <summary>
        /// The global page's objects sit under a scene name taken from Scene and an extra container
        /// widget, so its picture, cube and button paths are built from this prefix instead of P.
        /// </summary>
        private const string Root = "Scene/" + Scene.RootMakeWordsPageName + "/GameObjectsContainerWidget/";

        /// <summary>Opens the page from the game menu's make-words button.</summary>
        private static Page Open(GameRun run)
        {
            // Taps the make-words button through the run's game-menu helper, passing "0.5" along,
            // and then returns the page object that Scene holds.
            run.OpenFromGameMenu("MakeWordsButton", "0.5");
            return Scene.Get<Page>();
        }

        /// <summary>Restarts the game with this many unknown letters saved.</summary>
        private static void SaveUnknownLetters(GameRun run, int count)
        {
            // The count is written before the restart so that the new launch starts with it.
            App.AppOptions.MakeWordsUnknownLettersCount = count;
            run.Start();
        }

        private static string Cube(int i, string cubes = Cubes)
        {
            // The first cube keeps its plain name and later copies carry a 1-based suffix: i = 0
            // gives "Cube3D", and i = 2 gives "Cube3D#3".
            return cubes + "Cube3D" + (i == 0 ? "" : "#" + (i + 1));
        }

        private static Cube3D Cube3D(GameRun run, int i, string cubes = Cubes)
        {
            return run.Find(Cube(i, cubes)).GetComponent<Cube3D>();
        }

        private static string Front(GameRun run, int i, string cubes = Cubes)
        {
            // The front face sits two rotation objects below the cube; its sprite name is either
            // the letter shown or "unknown" for a hidden one.
            return run.Find(Cube(i, cubes) + "/ObjectForYRotation/ObjectForXRotation/FrontFace").GetComponent<UISprite>().spriteName;
        }

        /// <summary>The task whose picture is shown.</summary>
        private static MakeWordTask Task(GameRun run, string picture = P + "Canvas/Picture")
        {
            // The shown texture's name is the word, and the first task with that word is taken;
            // First throws if no task has it.
            var word = run.Find(picture).GetComponent<UITexture>().mainTexture.name;
            return ListWords.MakeWordTasks.First(t => t.Word == word);
        }

        /// <summary>The drag that swipes unturned cube i towards the face with its answer; the snap turns it the rest of the way
        /// (320 px is a quarter turn).</summary>
        private static string Swipe(MakeWordTask task, int i, string cubes = Cubes)
        {
            // If the answer is on the right face, a 200 px drag left (0.625 of a quarter) snaps
            // one quarter, and a drag right does the same for the left face. Otherwise the answer
            // is taken to be on the back, and -500 px (about 1.56 quarters) snaps to two quarters.
            var cube = task.Cubes[i];
            return "drag " + Cube(i, cubes) + " " + (cube.Right == cube.Answer ? -200 : cube.Left == cube.Answer ? 200 : -500) + " 0";
        }

        /// <summary>Turns unturned cube i round to the face with its answer.</summary>
        private static void Turn(GameRun run, MakeWordTask task, int i, string cubes = Cubes)
        {
            // The half-second wait lets the snap finish before any face or angle is read.
            run.Do(Swipe(task, i, cubes), "wait 0.5");
        }

        private static bool Solved(Page page)
        {
            // _cubesManager is private, so it is read by reflection and cast; a renamed field
            // makes GetField return null and the test fail.
            var manager = (CubesManager)typeof(Page).GetField("_cubesManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
            return manager.IsTaskSolved();
        }

        [Fact]
        public void TaskShowsThePictureAndOneCubePerLetterAndTheHintsFollow()
        {
            using var run = new GameRun();
            var page = Open(run);
            var task = Task(run);
            // The default setting gives three-letter words with only the first cube hidden; the
            // other fronts already show their answers, and no fourth cube exists under the
            // container.
            Assert.Equal(3, task.Word.Length);
            Assert.Equal("unknown", Front(run, 0));
            Assert.Equal(task.Cubes[1].Answer.ToString(), Front(run, 1));
            Assert.Equal(task.Cubes[2].Answer.ToString(), Front(run, 2));
            Assert.Null(run.Find(Cubes + "Cube3D").transform.parent.Find("Cube3D#4"));
            Assert.True(run.Logged("sound: makewords"));

            // After 1.8 s idle the swipe hint hand animates, and about 2 s later the tap hint
            // hand.
            run.Do("wait 1.8");
            Assert.True(page.CubeSwipeHintHand.IsAnimating);
            run.Do("wait 2");
            Assert.True(page.TapHandHint.IsAnimating);
        }

        [Fact]
        public void DraggedCubeSnapsToAFaceAndTapsVoiceTheFaceAndTheWord()
        {
            using var run = new GameRun();
            Open(run);
            var task = Task(run);
            // Tapping the picture voices the whole word.
            run.Do("tap " + P + "Canvas");
            Assert.True(run.Logged("sound: act4_5_6_word_" + task.Word));

            // A 250 px drag left passes half a quarter (160 px), so the cube snaps to 90 degrees,
            // and a tap then voices the letter now in front, the one from the right face.
            run.Do("drag " + Cube(0) + " -250 0", "wait 0.5");
            Assert.Equal(90, Cube3D(run, 0).AngleY, 1);
            run.Do("tap " + Cube(0));
            Assert.Equal("sound: " + task.Cubes[0].Right, run.Log.Last(l => l.StartsWith("sound:")));
            // With no wait between drag and tap, the second cube must be found at 0 degrees and
            // its answer voiced.
            run.Do("drag " + Cube(1) + " -250 0", "tap " + Cube(1));
            Assert.Equal(0, Cube3D(run, 1).AngleY, 1);
            Assert.Equal("sound: " + task.Cubes[1].Answer, run.Log.Last(l => l.StartsWith("sound:")));
        }

        [Fact]
        public void TheCubeHintNeitherThrowsNorTakesATurnTheChildIsMaking()
        {
            // The first drag is held as the hint comes, the second starts while the hint turns the cube.
            foreach (var wait in new[] { "wait 1.2", "wait 1.6" })
            {
                using var run = new GameRun();
                Open(run);
                // In both timings a 200 px left drag ends on the quarter at 90 degrees, and no
                // exception line is logged.
                run.Do(wait, "drag " + Cube(0) + " -200 0", "wait 1");
                Assert.False(run.Logged("exception:"));
                Assert.Equal(90, Cube3D(run, 0).AngleY, 1);
            }
        }

        [Fact]
        public void SubmitCountsALevelVoicesTheCubesAndOpensTheWorkshopWhenAPieceIsDue()
        {
            using var run = new GameRun();
            var rewards = RewardsDataManager.Instance;
            // Rewards are reset, the first selectable reward becomes current and the passed-levels
            // counter is set to 4 before a restart, and the current reward is then put in the
            // workshop, so that two solved tasks lead on to the workshop page.
            rewards.ResetAllRewards();
            rewards.CurrentRewardId = rewards.RewardsToSelect[0].Id;
            App.AppOptions.MakeWords_PassedLevelsCountToReward = 4;
            run.Start();
            rewards.RewardInWorkshop = rewards.CurrentReward;
            var page = Open(run);
            var task = Task(run);

            // A submit while the hidden cube is still unturned plays a try-again sound.
            run.Do("tap " + P + "SubmitButton");
            Assert.True(run.Logged("sound: try_again_"));
            Turn(run, task, 0);
            // The log length before the good submit limits the sound check to later lines: each
            // cube's letter in order, then the word, then a correct sound, while the counter goes
            // from 4 to 5.
            int from = run.Log.Count;
            run.Do("tap " + P + "SubmitButton", "wait 2.5");
            var sounds = run.Log.Skip(from).Where(l => l.StartsWith("sound:")).ToList();
            Assert.Equal(task.Cubes.Select(c => "sound: " + c.Answer).Concat(new[] { "sound: act4_5_6_word_" + task.Word }), sounds.Take(4));
            Assert.StartsWith("sound: correct", sounds[4]);
            Assert.Equal(5, App.AppOptions.MakeWords_PassedLevelsCountToReward);

            // 3.5 s later the canvas is scaled below 1 while the page changes task.
            run.Do("wait 3.5");
            Assert.True(page.Canvas.transform.localScale.x < 1);
            // The bar's first star stands for the start: five levels light six.
            Assert.Equal(6, page.ProgressBar.GetComponentsInChildren<Transform>(true).Count(t => t.name == "Foreground" && t.gameObject.activeInHierarchy));
            run.Do("wait 1");
            // After the transition a different task is shown, again with its first cube hidden.
            var next = Task(run);
            Assert.NotEqual(task.Word, next.Word);
            Assert.Equal("unknown", Front(run, 0));

            Turn(run, next, 0);
            // Solving the second task leads, within the seven-second wait, to navigation from the
            // page to the workshop.
            run.Do("tap " + P + "SubmitButton", "wait 7");
            Assert.True(run.Logged("navigate: MakeWordsPage -> RewardsWorkshopPage"));
        }

        [Fact]
        public void RootPageRunsItsOwnFlowOnTheSameCubes()
        {
            using var run = new GameRun();
            // The global page is opened directly rather than through the game menu, and the
            // one-second wait lets its first task appear before the picture is read.
            ApplicationBase.NavigationController.NavitageTo(Scene.Get<global::MakeWordsPage>());
            run.Do("wait 1");
            var task = Task(run, Root + "Canvas/ThingPicture");
            Assert.Equal("unknown", Front(run, 0, Root + "CubesPanel/CubeContainerWidget/"));
            run.Do("tap " + Root + "Canvas/ThingPicture");
            Assert.True(run.Logged("sound: act4_5_6_word_" + task.Word));

            run.Do("tap " + Root + "SubmitButton");
            Assert.True(run.Logged("sound: try_again_"));
            Turn(run, task, 0, Root + "CubesPanel/CubeContainerWidget/");
            // After a good submit and 6 s, the next task is read from ThingPictureAssistant, the
            // second picture used for the flip, and its second cube already shows the new answer.
            run.Do("tap " + Root + "SubmitButton", "wait 6");
            Assert.True(run.Logged("sound: act4_5_6_word_" + task.Word) && run.Logged("sound: correct"));
            var next = Task(run, Root + "Canvas/ThingPictureAssistant");
            Assert.NotEqual(task.Word, next.Word);
            Assert.Equal(next.Cubes[1].Answer.ToString(), Front(run, 1, Root + "CubesPanel/CubeContainerWidget/"));
            // Once the flip ends, the picture on top is the new task's, the next time too.
            var page = Scene.Get<global::MakeWordsPage>();
            for (int i = 0; i < 2; i++)
            {
                // The two pictures swap roles each task, so the one drawn on top is the one with
                // the greater depth; it must show the current task's word on both passes.
                var top = page.ThingPicture.depth > page.ThingPictureAssistant.depth ? page.ThingPicture : page.ThingPictureAssistant;
                Assert.Equal(next.Word, top.mainTexture.name);
                Turn(run, next, 0, Root + "CubesPanel/CubeContainerWidget/");
                run.Do("tap " + Root + "SubmitButton", "wait 6");
                // The next task is read from the private list at the private index, since the
                // pictures trade places again and neither name tells which is current.
                var tasks = (List<MakeWordTask>)typeof(global::MakeWordsPage).GetField("_makeWordTasks", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
                next = tasks[(int)typeof(global::MakeWordsPage).GetField("_currentTaskIndex", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)];
            }

            // Home leaves the global page for the main menu, and no exception line may appear
            // anywhere in the run.
            run.Do("tap Scene/" + Scene.RootMakeWordsPageName + "/HomeButton", "wait 1");
            Assert.Equal("MainMenuPage", ApplicationBase.NavigationController.ActivPage().name);
            Assert.DoesNotContain(run.Log, l => l.StartsWith("exception"));
        }

        [Fact]
        public void CubeSnapsToTheFaceOfItsQuarter()
        {
            using var run = new GameRun();
            Open(run);
            // Drags add up, and 320 px is a quarter: -150 px from 0 stays under half and returns
            // to 0, -170 px snaps to 90, +300 px from 90 turns back to 0, and +170 px from 0 goes
            // the other way to 270.
            foreach (var (dx, angle) in new[] { (-150, 0), (-170, 90), (300, 0), (170, 270) })
            {
                run.Do("wait 0.5", "drag " + Cube(0) + " " + dx + " 0", "wait 0.5");
                Assert.Equal(angle, Cube3D(run, 0).AngleY, 1);
                // A tap snaps a settled cube again, and it stays on its face.
                run.Do("tap " + Cube(0));
                Assert.Equal(angle, Cube3D(run, 0).AngleY, 1);
            }
        }

        [Fact]
        public void TaskIsSolvedOnlyWithEveryAnswerInFront()
        {
            using var run = new GameRun();
            // With two unknown letters both first fronts are hidden; the task counts as solved
            // only after both cubes are turned, and one more quarter on the second cube unsolves
            // it.
            SaveUnknownLetters(run, 2);
            var page = Open(run);
            var task = Task(run);
            Assert.Equal(new[] { "unknown", "unknown" }, new[] { Front(run, 0), Front(run, 1) });
            Turn(run, task, 0);
            Assert.False(Solved(page));
            Turn(run, task, 1);
            Assert.True(Solved(page));
            run.Do("drag " + Cube(1) + " -320 0", "wait 0.5");
            Assert.False(Solved(page));
        }

        [Fact]
        public void ASecondCubeSwipedBeforeTheFirstSettlesPutsTheCheckOffTillBothHave()
        {
            using var run = new GameRun();
            SaveUnknownLetters(run, 2);
            var page = Open(run);
            var task = Task(run);
            // Both swipes are issued before any wait, so the second cube moves while the first is
            // still snapping; no exception may follow, and the tap hint still runs 2 s later.
            run.Do(Swipe(task, 0), Swipe(task, 1), "wait 0.5");
            Assert.False(run.Logged("exception:"));
            run.Do("wait 2");
            Assert.True(page.TapHandHint.IsAnimating);

            // A later drag must still add one quarter; both sides are taken modulo 360 so that,
            // e.g., 270 + 90 matches 0.
            float angle = Cube3D(run, 0).AngleY;
            run.Do("drag " + Cube(0) + " -200 0", "wait 0.5");
            Assert.Equal((angle + 90) % 360, Cube3D(run, 0).AngleY % 360, 1);
            Assert.False(run.Logged("exception:"));
        }

        [Fact]
        public void UnknownLettersGrowEverySixWordsSwitchToFourLetterWordsAndStartOverAfterFour()
        {
            using var run = new GameRun();
            // Starting from three unknown letters, each call of the private next-round method
            // stands for one finished word.
            SaveUnknownLetters(run, 3);
            var page = Open(run);
            Assert.Equal(3, Task(run).Word.Length);
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var nextRound = typeof(Page).GetMethod("UpdateGameDataForNextRound", flags);
            var tasks = typeof(Page).GetField("_makeWordTasks", flags);
            for (int round = 1; round <= 12; round++)
            {
                nextRound.Invoke(page, null);
                // Rounds 1 to 5 keep the count at 3; rounds 6 to 11 give 4 with four-letter words;
                // round 12 starts over at 1 with three-letter words again.
                int expected = round < 6 ? 3 : round < 12 ? 4 : 1;
                Assert.Equal(expected, App.AppOptions.MakeWordsUnknownLettersCount);
                // Every task in the private list must have the word length that matches the count.
                Assert.All((System.Collections.Generic.List<MakeWordTask>)tasks.GetValue(page), t => Assert.Equal(expected == 4 ? 4 : 3, t.Word.Length));
            }

            // A saved count of 4 gives four-letter words with every cube hidden from the start.
            SaveUnknownLetters(run, 4);
            Open(run);
            Assert.Equal(4, Task(run).Word.Length);
            Assert.Equal(Enumerable.Repeat("unknown", 4), Enumerable.Range(0, 4).Select(i => Front(run, i)));
        }
    }
}
