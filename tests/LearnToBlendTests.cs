/*
 * Plays the learn-to-blend page through a GameRun, entered from the game menu, with taps and waits
 * given as driver commands. Most tests first mark the tutorial done in the app options. They then
 * check Tommy's crossing in each mode, the letters lit and said, the word list's order and wrap,
 * the saved word index, and that presses are blocked mid-crossing. Two tests cover how the
 * tutorial gates the mode buttons. Results come from the log's sound and navigation lines, sprite
 * names, collider states and the page's Letters.
 */
using System.Linq;
using Assets.Scripts.Models;
using Assets.Scripts.Models.LearnToBlend;
using Assets.Scripts.Models.Rewards;
using Assets.Scripts.Pages;
using Example;
using UnityEngine;
using Xunit;
using Options = Assets.Scripts.Application;

namespace Game.Tests
{
    public class LearnToBlendTests
    {
        private const string P = "Scene/LearnToBlendPage/";

        /// <summary>From the game menu through its learn-to-blend button.</summary>
        private static void Enter(GameRun run)
        {
            run.OpenFromGameMenu("LearnToBlendButton", "2");
        }

        /// <summary>As after the tutorial: every stage passed.</summary>
        private static void Finished()
        {
            // These are written after the run starts and before Enter, so they are in place when
            // the page opens.
            Options.AppOptions.ModesPassedCount = 2;
            Options.AppOptions.TutorialIsFinished = true;
        }

        private static bool Hittable(GameRun run, string name)
        {
            // A control counts as pressable while its BoxCollider is enabled.
            return run.Find(P + name).GetComponent<BoxCollider>().enabled;
        }

        private static string Word(GameRun run)
        {
            // Reads the word from the page's letters; for example, b, e and d give "bed".
            return string.Concat(Scene.Get<LearnToBlendPage>().Letters.Select(l => l.LetterName));
        }

        private static int Sound(GameRun run, string clip)
        {
            // Gives the index of the first exact "sound: " line for the clip, or -1 if it never
            // played; the tests use it for both presence and order. Unlike Logged it matches whole
            // lines, so "b" does not match "bed_scate_audio".
            return run.Log.IndexOf("sound: " + clip);
        }

        [Fact]
        public void TutorialGatesEachModeAndEndsAfterTheSkateboard()
        {
            using var run = new GameRun();
            Enter(run);
            var page = Scene.Get<LearnToBlendPage>();
            // On entry the tutorial's opening phrases have played, and only the cane's button is
            // pressable.
            Assert.True(Sound(run, "phrase1") >= 0 && Sound(run, "phrase19") >= 0);
            Assert.True(Hittable(run, "ModeButtons0"));
            Assert.False(Hittable(run, "ModeButtons1") || Hittable(run, "ModeButtons2"));

            // Tommy before the cane is chosen: refused, the hand points at the cane and the voice asks for it.
            run.Do("tap " + P + "Turtle", "wait 1");
            Assert.True(run.Logged("hint_tapOnWalkingStick"));
            Assert.True(run.Find(P + "ModeButtons0").transform.position == page.HandHint.transform.parent.position);
            Assert.False(run.Logged("WalkWithoutShoesSound"));

            // Cane, Tommy, 7 s for the cane crossing, then Tommy again to come back: this passes
            // the cane stage and moves the tutorial on to the sneakers.
            run.Do("tap " + P + "ModeButtons0", "tap " + P + "Turtle", "wait 7", "tap " + P + "Turtle", "wait 1");
            Assert.True(run.Logged("phrase11_great") && run.Logged("Intro_sneakers"));
            Assert.Equal(1, Options.AppOptions.ModesPassedCount);
            Assert.True(Hittable(run, "ModeButtons1"));

            // The cane again, while the sneakers are awaited: refused with the sneakers' hint.
            run.Do("tap " + P + "ModeButtons0");
            Assert.True(run.Logged("Hint_tapOnTheSneakers"));

            // The sneakers crossing needs only 4 s. Passing it raises the count to 2, but the
            // tutorial is not yet finished.
            run.Do("tap " + P + "ModeButtons1", "tap " + P + "Turtle", "wait 4", "tap " + P + "Turtle", "wait 1");
            Assert.True(run.Logged("Intro_skateboard"));
            Assert.Equal(2, Options.AppOptions.ModesPassedCount);
            Assert.False(Options.AppOptions.TutorialIsFinished);

            // Finishing takes the skateboard crossing and then a tap on the airplane.
            run.Do("tap " + P + "ModeButtons2", "tap " + P + "Turtle", "wait 4", "tap " + P + "Airplane", "wait 4");
            Assert.True(Options.AppOptions.TutorialIsFinished);
        }

        [Fact]
        public void TommyCrossesLightingEachLetterAndComesBack()
        {
            using var run = new GameRun();
            Finished();
            Enter(run);
            var turtle = run.Find(P + "Turtle").transform;
            var start = turtle.localPosition.x;
            // Letters1 is the e of "bed": 1 s into the crossing it is shown plain, and 0.6 s later
            // it is lit.
            run.Do("tap " + P + "ModeButtons1", "tap " + P + "Turtle", "wait 1");
            Assert.Equal("e_al", run.Find(P + "Letters1/LetterWidget").GetComponent<UISprite>().spriteName);
            run.Do("wait 0.6");
            Assert.Equal("e_hl_al", run.Find(P + "Letters1/LetterWidget").GetComponent<UISprite>().spriteName);
            run.Do("wait 3");
            // Strictly increasing first-line indexes require b, e and d to be said in word order.
            Assert.True(Sound(run, "WalkInShoesSound") < Sound(run, "b") && Sound(run, "b") < Sound(run, "e") && Sound(run, "e") < Sound(run, "d"));
            Assert.Equal(Scene.Get<LearnToBlendPage>().Turtle.TargetPositionPoint.transform.localPosition.x, turtle.localPosition.x);

            // With no wait after the tap, the test expects Tommy back at his start at once.
            run.Do("tap " + P + "Turtle");
            Assert.Equal(start, turtle.localPosition.x);
        }

        [Fact]
        public void SkateboardCrossingFliesTheWordInAndOpensTheWorkshopWhenAPieceIsDue()
        {
            using var run = new GameRun();
            Finished();
            Options.AppOptions.LearnToBlend_PassedLevelsCountToReward = 2;
            var rewards = RewardsDataManager.Instance;
            rewards.ResetAllRewards();
            rewards.CurrentRewardId = rewards.RewardsToSelect[0].Id;
            // Options written before Start survive it, because Start keeps the options file. Start
            // also drops the RewardsDataManager instance, so from here on rewards refers to the
            // earlier one.
            run.Start();
            rewards.RewardInWorkshop = rewards.CurrentReward;
            Enter(run);

            run.Do("tap " + P + "ModeButtons2", "tap " + P + "Turtle", "wait 4");
            Assert.True(run.Logged("bed_scate_audio") && run.Logged("act4_5_6_word_bed"));
            // There is no b line: in the skateboard mode the word is said whole, not letter by
            // letter.
            Assert.Equal(-1, Sound(run, "b"));
            Assert.Equal(0, run.Find(P + "Airplane").transform.localPosition.x, 1);
            Assert.Equal("bed", run.Find(P + "Airplane/AnswerTexture").GetComponent<UITexture>().mainTexture.name.Split('/').Last());
            Assert.Equal(3, Options.AppOptions.LearnToBlend_PassedLevelsCountToReward);

            run.Do("tap " + P + "Airplane", "wait 4");
            Assert.True(run.Logged("navigate: LearnToBlendPage -> RewardsWorkshopPage"));
            // The rewards' store outlives the run: leave it as a fresh start finds it.
            rewards.ResetAllRewards();
        }

        [Fact]
        public void NextWordButtonAndFinishedSkateboardRoundMoveOnAndTheIndexIsKept()
        {
            using var run = new GameRun();
            Finished();
            Enter(run);
            // The list begins with bed and then box; the Letters1 of box is its o.
            Assert.Equal("bed", Word(run));
            run.Do("tap " + P + "NextTaskButton");
            Assert.Equal("box", Word(run));
            Assert.Equal("o_al", run.Find(P + "Letters1/LetterWidget").GetComponent<UISprite>().spriteName);

            // A full skateboard round, the airplane tap and a tap on Tommy move on to the third
            // word and set the mode back to the cane.
            run.Do("tap " + P + "ModeButtons2", "tap " + P + "Turtle", "wait 4", "tap " + P + "Airplane", "wait 4", "tap " + P + "Turtle");
            Assert.Equal("bug", Word(run));
            Assert.Equal(ModeType.Cane, Mode.CurrentModeType);

            run.Do("tap " + P + "NavigationControls/HomeButton", "wait 1");
            // Leaving through Home saves the index of bug (2, counting bed as 0), and entering
            // again from the menu shows bug.
            Assert.Equal(2, Options.AppOptions.CurrentWordIndex);
            run.Do("tap Scene/GameMenuPage/GameButtonsBlock/LearnToBlendButton", "wait 2");
            Assert.Equal("bug", Word(run));
        }

        [Fact]
        public void TappingALetterHighlightsAndSaysIt()
        {
            using var run = new GameRun();
            Finished();
            Enter(run);
            // Letters2 is the d of "bed": tapping it lights it and says it, and 1 s later it is
            // unlit.
            var sprite = run.Find(P + "Letters2/LetterWidget").GetComponent<UISprite>();
            run.Do("tap " + P + "Letters2");
            Assert.Equal("d_hl_al", sprite.spriteName);
            Assert.True(Sound(run, "d") >= 0);
            run.Do("wait 1");
            Assert.Equal("d_al", sprite.spriteName);
        }

        [Fact]
        public void AReturningTutorialResumesItsStage()
        {
            using var run = new GameRun();
            // Only the cane stage is passed and the finished flag is left unset, so entry resumes
            // at the sneakers stage with the next-word button hidden.
            Options.AppOptions.ModesPassedCount = 1;
            Enter(run);
            Assert.True(run.Logged("Intro_sneakers"));
            Assert.True(Hittable(run, "ModeButtons1"));
            Assert.False(Hittable(run, "ModeButtons2"));
            Assert.False(run.Find(P + "NextTaskButton").activeSelf);
            // Tommy waits for the sneakers even with the cane chosen.
            run.Do("tap " + P + "ModeButtons0", "tap " + P + "Turtle");
            Assert.False(run.Logged("WalkWithoutShoesSound"));
        }

        [Fact]
        public void EachModeHasItsSpeed()
        {
            using var run = new GameRun();
            // ToDictionary needs each ModeType only once and keeps the duration check independent
            // of list order; the name and letter checks follow the order of Mode.Modes.
            var modes = Mode.Modes.ToDictionary(m => m.ModeType);
            Assert.Equal(new[] { 6000, 3250, 1800 }, new[] { ModeType.Cane, ModeType.Sneakers, ModeType.Skateboard }.Select(t => modes[t].AnimationDuration));
            Assert.Equal(new[] { "PlaySlow", "PlayNormal", "PlayFast" }, Mode.Modes.Select(m => m.AnimationName));
            Assert.Equal(new[] { true, true, false }, Mode.Modes.Select(m => m.SayLettersSeparated));
        }

        [Fact]
        public void TheWordListWrapsToItsFirstWord()
        {
            using var run = new GameRun();
            Finished();
            // Starting on the last index, one next-word tap wraps to the first word, bed.
            Options.AppOptions.CurrentWordIndex = ListWords.LearnToBlendWordList.Count - 1;
            Enter(run);
            Assert.Equal(ListWords.LearnToBlendWordList.Last(), Word(run));
            run.Do("tap " + P + "NextTaskButton");
            Assert.Equal("bed", Word(run));
        }

        [Fact]
        public void PressesAreBlockedWhileTommyCrosses()
        {
            using var run = new GameRun();
            Finished();
            Enter(run);
            // After Finished, tapping Tommy walks with the cane; during that crossing, taps on a
            // letter, the sneakers, the next word and Tommy change nothing.
            run.Do("tap " + P + "Turtle", "wait 1", "tap " + P + "Letters2", "tap " + P + "ModeButtons1", "tap " + P + "NextTaskButton", "tap " + P + "Turtle");
            Assert.Equal(-1, Sound(run, "d"));
            Assert.Equal(ModeType.Cane, Mode.CurrentModeType);
            Assert.Equal("bed", Word(run));
            Assert.Single(run.Log, l => l == "sound: WalkWithoutShoesSound");
            // After 6 s more the crossing has ended, and the controls take presses again.
            run.Do("wait 6");
            Assert.True(Hittable(run, "Letters2") && Hittable(run, "ModeButtons1") && Hittable(run, "NextTaskButton"));
        }
    }
}
