/*
 * Drives a GameRun that opens the try-reading page from the game menu, acts on it with "tap" and
 * "wait" commands, and checks the run's log of sounds, vibration and navigation along with sprite
 * names, alpha values and positions. The helpers read the shown word from the heads layout's
 * letters, tap the corner whose animal matches that word or one that doesn't, and reach the page's
 * non-public methods through reflection. Each test makes its own run in a using declaration, so
 * the run is disposed when the test ends. Reward state is held by RewardsDataManager.Instance, and
 * one test resets it before opening the page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Classes.Models.TryReading;
using Assets.Models;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Rewards;
using Assets.Scripts.Pages;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Try reading: the animal's head, then its helmet, and the rules behind them.</summary>
    public class TryReadingTests
    {
        /// <summary>
        /// Scene path prefix shared by tap commands and run.Find.
        /// </summary>
        private const string Page = "Scene/TryReadingPage/";

        /// <summary>Opens the page from the game menu's try-reading button.</summary>
        private static TryReadingPage Open(GameRun run)
        {
            // Every call opens the page again, so a test can revisit it within one run.
            run.OpenFromGameMenu("TryReadingButton", "1");
            return Scene.Get<TryReadingPage>();
        }

        /// <summary>
        /// Joins each letter's LetterName in layout order, so the letters r, a and m give "ram".
        /// </summary>
        private static string Word(TryReadingPage page)
        {
            return string.Concat(page.HeadsLayout.Letters.Select(l => l.LetterName));
        }

        /// <summary>Taps the corner that holds the word's animal, or one that doesn't.</summary>
        private static void Answer(GameRun run, TryReadingPage page, TryReadingLayout layout, bool right)
        {
            // The word always comes from the heads layout, even when the helmets layout is
            // answered, so the helmet taps rely on those letters still holding the current name.
            var word = Word(page);
            // With right true this takes the corner whose animal is named by the word; with false
            // it takes the first other corner. First throws if no corner matches.
            var corner = layout.CornersManager.CornerButtons.First(c => (c.Animal.Name == word) == right);
            run.Do("tap " + Driver.Path(corner.transform));
        }

        private static string[] Sprites(TryReadingLayout layout)
        {
            // Each corner's first child carries the UISprite, and the names come back in corner
            // order.
            return layout.CornersManager.CornerButtons.Select(c => c.transform.GetChild(0).GetComponent<UISprite>().spriteName).ToArray();
        }

        private static T Call<T>(TryReadingPage page, string method, params object[] args)
        {
            // Looks up a non-public instance method by name and casts Invoke's result to T.
            // Call<object> is used for void methods, where Invoke returns null.
            return (T)typeof(TryReadingPage).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, args);
        }

        [Fact]
        public void HeadsShowTheNameInLettersAndFourHeadsWithIntroAndHints()
        {
            using var run = new GameRun();
            var page = Open(run);
            var word = Word(page);
            Assert.Contains(ListWords.Animals, a => a.Name == word);
            Assert.Equal(4, Sprites(page.HeadsLayout).Distinct().Count());
            Assert.Contains("image_head_" + word + "_al", Sprites(page.HeadsLayout));
            run.Do("wait 1");
            Assert.True(run.Logged("sound: phrase_skate_1"));
            run.Do("tap " + Page + "HeadsLayout/Letters1");
            // Letters1 is the second letter, so its sound is word[1], and its sprite switches to
            // the "_hl_al" form.
            Assert.Equal("sound: " + word[1], run.Log.Last());
            Assert.Equal(word[1] + "_hl_al", run.Find(Page + "HeadsLayout/Letters1/LetterWidget").GetComponent<UISprite>().spriteName);

            // The tap, seen by Input, stopped the tap-letter hint due at 10 s.
            run.Do("wait 10");
            // Ten more seconds pass without the tap-letter hint, because of the earlier tap.
            Assert.False(run.Logged("sound: act2_hintTapLetters"));
            run.Do("wait 7");
            // After the 7 further seconds, the hand hint's parent must sit on the right corner to
            // within 0.01 units.
            var corner = page.HeadsLayout.CornersManager.GetCorrectCornerCoordinates(page.HeadsLayout.Animal);
            Assert.True(Vector3.Distance(corner.position, page.TapHandHint.transform.parent.position) < 0.01f);
        }

        [Fact]
        public void TheTapLetterHintPlaysOnceAVisit()
        {
            using var run = new GameRun();
            Open(run);
            run.Do("wait 10");
            Open(run);
            run.Do("wait 10");
            // Each of the two visits waits 10 s and logs the hint, so the hint is counted per
            // visit, not per run.
            Assert.Equal(2, run.Log.Count(l => l == "sound: act2_hintTapLetters"));
        }

        [Fact]
        public void RightHeadFadesTheCornersAndRollsTheAnimalIn()
        {
            using var run = new GameRun();
            var page = Open(run);
            var word = Word(page);
            Answer(run, page, page.HeadsLayout, true);
            run.Do("wait 1");
            // One second after the right tap, the corners are fully faded and the heads layout is
            // hidden.
            Assert.Equal(0f, page.HeadsLayout.CornersManager.GetComponent<UIWidget>().alpha);
            Assert.False(page.HeadsLayout.gameObject.activeSelf);
            Assert.Contains("image_helmet_" + word + "_al", Sprites(page.HelmetsLayout));
            Assert.Equal("image_skate_" + word + "_al", page.HelmetsLayout.SkateTexture.mainTexture.name);
            Assert.True(run.Logged("sound: SkateboardMoveClip"));
            Assert.True(run.Logged("sound: word_head_" + word));
            // The skate starts left of -0.1 and reaches x = 0, to three decimals, 1.5 s later.
            Assert.True(page.HelmetsLayout.SkateTexture.transform.position.x < -0.1f);
            run.Do("wait 1.5");
            Assert.Equal(0f, page.HelmetsLayout.SkateTexture.transform.position.x, 3);
        }

        [Fact]
        public void WrongHeadOrHelmetBuzzesAndRestartsTheHint()
        {
            using var run = new GameRun();
            var page = Open(run);
            Answer(run, page, page.HeadsLayout, false);
            Assert.True(run.Logged("sound: try_again_"));
            // A wrong tap logs the try-again sound and a 300 ms vibration, and it leaves the heads
            // layout showing.
            Assert.True(run.Logged("android: currentActivity.vibrate(300)"));
            Assert.True(page.HeadsLayout.gameObject.activeSelf);
            // Waiting 7.1 s after the miss finds the hand hint animating again.
            run.Do("wait 7.1");
            Assert.True(page.TapHandHint.IsAnimating);

            Answer(run, page, page.HeadsLayout, true);
            run.Do("wait 2");
            Answer(run, page, page.HelmetsLayout, false);
            // The count covers both misses, on heads and on helmets, so it is 2.
            Assert.Equal(2, run.Log.Count(l => l.Contains("vibrate(300)")));
            Assert.True(page.HelmetsLayout.gameObject.activeSelf);
        }

        [Fact]
        public void RightHelmetCountsALevelFillsTheBarAndTheWorkshopOpensWhenAPieceIsDue()
        {
            using var run = new GameRun();
            // Clearing rewards and choosing the first one to select sets the passed-level count to
            // zero before the first level.
            RewardsDataManager.Instance.ResetAllRewards();
            RewardsDataManager.Instance.CurrentRewardId = RewardsDataManager.Instance.RewardsToSelect[0].Id;
            var page = Open(run);
            var seen = new List<string>();
            for (int level = 1; level <= 3; level++)
            {
                var word = Word(page);
                seen.Add(word);
                Answer(run, page, page.HeadsLayout, true);
                run.Do("wait 2");
                Answer(run, page, page.HelmetsLayout, true);
                run.Do("wait 1");
                // After each right helmet, the stored count equals the level just passed: 1, then
                // 2, then 3.
                Assert.Equal(level, Assets.Scripts.Application.AppOptions.TryReading_PassedLevelsCountToReward);
                Assert.Equal("image_skate_helmet_" + word + "_al", page.HelmetsLayout.SkateTexture.mainTexture.name);
                Assert.True(run.Logged("sound: word_helmet_" + word));
                run.Do("wait 5");
                // After the third level the page moves on to the workshop, so the heads layout and
                // bar are checked only for levels 1 and 2.
                if (level < 3)
                {
                    Assert.True(page.HeadsLayout.gameObject.activeSelf);
                    // The bar must show level + 1 active Foreground objects, so 2 after level 1
                    // and 3 after level 2.
                    Assert.Equal(level + 1, page.ProgressBar.GetComponentsInChildren<Transform>(true).Count(t => t.name == "Foreground" && t.gameObject.activeInHierarchy));
                }
            }
            // The three levels used three different words.
            Assert.Equal(3, seen.Distinct().Count());
            Assert.True(run.Logged("navigate: TryReadingPage -> RewardsWorkshopPage"));
        }

        [Fact]
        public void WrongAnswersAreThreeOtherAnimals()
        {
            using var run = new GameRun();
            var page = Open(run);
            foreach (var animal in ListWords.Animals)
            {
                var answers = Call<SkateAnimal[]>(page, "GetCurrentAnimals", animal);
                // For every animal, the four answers are distinct and contain that animal exactly
                // once, so the other three are wrong choices.
                Assert.Equal(4, answers.Distinct().Count());
                Assert.Single(answers, animal);
            }
        }

        [Fact]
        public void EachRoundShowsEveryAnimalOnceAtMost()
        {
            using var run = new GameRun();
            var page = Open(run);
            // Every round, the first included, takes all eleven.
            var first = new List<string> { Word(page) };
            // The opening word plus Count - 1 calls to ShowNextTask make up the first round.
            for (int i = 1; i < ListWords.Animals.Count; i++)
            {
                Call<object>(page, "ShowNextTask");
                first.Add(Word(page));
            }
            Assert.Equal(ListWords.Animals.Count, first.Distinct().Count());
            var second = new List<string>();
            for (int i = 0; i < ListWords.Animals.Count; i++)
            {
                Call<object>(page, "ShowNextTask");
                second.Add(Word(page));
            }
            // The second round runs Count calls, and once sorted its words must equal the sorted
            // names, so every animal appears exactly once.
            Assert.Equal(ListWords.Animals.Select(a => a.Name).OrderBy(n => n), second.OrderBy(n => n));
        }

        [Fact]
        public void ThreeLettersStandEdgeToEdgeAndCentredWithWideM()
        {
            using var run = new GameRun();
            var page = Open(run);
            page.HeadsLayout.Animal = new SkateAnimal("ram");
            page.HeadsLayout.ShowLayout();
            var letters = page.HeadsLayout.Letters;
            Assert.Equal("ram", Word(page));
            // Widths 100, 100 and 150 for the wide m: 350 in all, centred on the skateboard.
            Assert.Equal(new[] { -125f, -25f, 100f }, letters.Select(l => l.transform.localPosition.x));
            // Every letter sits at y = 15, to three decimals.
            Assert.All(letters, l => Assert.Equal(15f, l.transform.localPosition.y, 3));
            // A repeated letter stands in its own place.
            page.HeadsLayout.Animal = new SkateAnimal("ewe");
            page.HeadsLayout.ShowLayout();
            Assert.Equal("ewe", Word(page));
            // The same rule gives -125, 0 and 125 when w is 150 wide: 100 + 150 + 100 = 350,
            // centres -125, 0 and 125. Both e letters keep separate places.
            Assert.Equal(new[] { -125f, 0f, 125f }, letters.Select(l => l.transform.localPosition.x));
        }
    }
}
