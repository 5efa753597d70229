/*
 * Covers the rocket builder: prefixes are dropped onto the rocket's word parts against a
 * countdown, then the parts are assembled in sequence to launch. Tests open RocketPage directly
 * and read it through Scene.Get on every access. The FirstTask map pairs each prefix with its
 * suffix; PartFor uses that map to find a letter's part, AttachAll drops every panel letter on its
 * part, and Assemble then drops parts by SequenceId onto the matching place. Assertions check
 * labels, textures, timer sprites, logged sounds and part states, and the last test steps the time
 * bar's attempt counters directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.ProgressTools;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Rewards;
using Assets.Scripts.Models.Rocket;
using Assets.Scripts.Pages;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Rocket builder: prefixes onto the parts before the time runs out, then assembly and launch; and its rules.</summary>
    public class RocketTests
    {
        /// <summary>
        /// Looked up on each access, so it always points at the current scene's page.
        /// </summary>
        private static RocketPage Page => Scene.Get<RocketPage>();

        /// <summary>The first task's prefixes and the endings they pair with.</summary>
        private static readonly Dictionary<string, string> FirstTask = ListWords.RocketTaskList[0].ToDictionary(p => p.Prefix, p => p.Suffix);

        /// <summary>Starts on the rocket page directly: it is locked in the free build.</summary>
        private static GameRun Open()
        {
            // The caller owns the returned run and disposes it with using.
            var run = new GameRun();
            ApplicationBase.NavigationController.NavitageTo(Page);
            run.Do("wait 1");
            return run;
        }

        private static RocketPart PartFor(DraggableLetter letter)
        {
            // Throws if no part carries the letter's suffix, so a letter outside the round fails
            // the test at once.
            return Page.Rocket.Parts.First(p => p.Word == FirstTask[letter.Letter]);
        }

        private static void Drop(GameRun run, Component dragged, Component target)
        {
            // Each drop is followed by one second so animations settle before the next step or
            // assertion.
            run.Do("drop " + Driver.Path(dragged.transform) + " ON " + Driver.Path(target.transform), "wait 1");
        }

        private static void AttachAll(GameRun run)
        {
            foreach (var letter in Page.ConstructorsPanelLetters)
            {
                Drop(run, letter, PartFor(letter));
            }
        }

        private static void Assemble(GameRun run)
        {
            // Parts are dropped lowest SequenceId first, the only order the sequence test shows
            // being accepted.
            foreach (var part in Page.Rocket.Parts.OrderBy(p => p.SequenceId).ToList())
            {
                Drop(run, part, Page.Rocket.PlacesParts[part.SequenceId]);
            }
        }

        [Fact]
        public void RoundLaysOutTheFirstTaskAndModelThenVoicesTheIntroAndHintsALetter()
        {
            using var run = Open();
            var page = Page;
            // Every panel letter's part carries its paired suffix, and labels start as "_" plus
            // the word.
            Assert.All(page.ConstructorsPanelLetters, l => Assert.Equal(FirstTask[l.Letter], PartFor(l).Word));
            Assert.All(page.Rocket.Parts, p => Assert.Equal("_" + p.Word, p.WordLabel.text));
            Assert.Equal(new[] { "part1", "part2", "part3" }, page.Rocket.Parts.Select(p => p.Texture.mainTexture.name));
            // Rocket 1: the flame half the base's 200 below its middle.
            Assert.Equal(-100f, page.Rocket.Ignition.transform.localPosition.y);
            // The intro is voiced within three seconds; four seconds later the hint has moved the
            // first letter, and three more bring it home.
            run.Do("wait 3");
            Assert.True(run.Logged("sound: act6_intro1") && run.Logged("sound: act6_intro2"));
            var letter = page.ConstructorsPanelLetters[0];
            var home = letter.transform.localPosition;
            run.Do("wait 4");
            Assert.NotEqual(home, letter.transform.localPosition);
            run.Do("wait 3");
            Assert.Equal(home, letter.transform.localPosition);
        }

        [Fact]
        public void PrefixOnItsPartMakesTheWordAndStartsTheEngineAndTheCountdown()
        {
            using var run = Open();
            var letter = Page.ConstructorsPanelLetters[0];
            var part = PartFor(letter);
            var home = letter.transform.localPosition;
            // A drop on a wrong part and a plain 300 drag log try-again once, leave the letter at
            // home and keep the engine off.
            Drop(run, letter, Page.Rocket.Parts.First(p => p != part));
            run.Do("drag " + Driver.Path(letter.transform) + " 300 0", "wait 1");
            Assert.Single(run.Log, l => l.StartsWith("sound: try_again"));
            Assert.Equal(home, letter.transform.localPosition);
            Assert.False(run.Logged("EngineStartSound"));

            // The right part hides the letter, joins prefix and suffix in the label, voices the
            // word and starts the engine.
            Drop(run, letter, part);
            Assert.False(letter.gameObject.activeSelf);
            Assert.Equal(letter.Letter + FirstTask[letter.Letter], part.WordLabel.text);
            Assert.True(run.Logged("sound: act4_5_6_word_" + part.Word) && run.Logged("sound: EngineStartSound"));
            var bar = Page.Rocket.TimeBar.BarSprite;
            var flame = Page.Rocket.Ignition.GetComponent<ParticleSystem>();
            // The bar is green at 5 s, orange with a larger flame at 15 s and red at 22 s.
            run.Do("wait 5");
            Assert.Equal("timerBlockGreen", bar.spriteName);
            var size = flame.startSize;
            run.Do("wait 10");
            Assert.Equal("timerBlockOrange", bar.spriteName);
            Assert.True(flame.startSize > size);
            run.Do("wait 7");
            Assert.Equal("timerBlockRed", bar.spriteName);
        }

        [Fact]
        public void AllPrefixesThenThePartsInOrderLaunchTheRocketAndTheNextRoundComes()
        {
            using var run = Open();
            // Once every prefix is attached the timer stops and turns gray.
            AttachAll(run);
            Assert.True(run.Logged("sound: TimerStopSound"));
            Assert.Equal("timerBlockGray", Page.Rocket.TimeBar.BarSprite.spriteName);
            // Assembly installs every part and launches; two seconds later the rocket is above
            // zero, and three more bring the second task.
            Assemble(run);
            Assert.All(Page.Rocket.Parts, p => Assert.Equal(RocketPartStatus.Installed, p.Status));
            Assert.True(run.Logged("sound: LaunchSound"));
            run.Do("wait 2");
            Assert.True(Page.Rocket.transform.localPosition.y > 0);
            run.Do("wait 3");
            var secondTask = ListWords.RocketTaskList[1].ToDictionary(p => p.Prefix, p => p.Suffix);
            Assert.All(Page.ConstructorsPanelLetters, l => Assert.Contains(Page.Rocket.Parts, p => p.Word == secondTask[l.Letter]));
            // Rocket 2 has its pieces in another order of height.
            Assert.Equal(new[] { "part2", "part1", "part3" }, Page.Rocket.Parts.Select(p => p.Texture.mainTexture.name));
        }

        [Fact]
        public void LaunchWithAToyInTheWorkshopFillsTheProgressAndOpensTheWorkshop()
        {
            using var run = new GameRun();
            // Making the first selectable toy current lets the launch earn progress.
            RewardsDataManager.Instance.CurrentRewardId = RewardsDataManager.Instance.RewardsToSelect[0].Id;
            try
            {
                ApplicationBase.NavigationController.NavitageTo(Page);
                run.Do("wait 1");
                AttachAll(run);
                Assemble(run);
                run.Do("wait 1");
                var stars = Page.ProgressBar.GetComponentsInChildren<ProgressStar>();
                Assert.NotEmpty(stars);
                // A finished rocket fills every progress star before the page moves to the
                // workshop.
                Assert.All(stars, s => Assert.True(s.Foreground.gameObject.activeSelf));
                Assert.True(run.Logged("sound: LaunchSound"));
                run.Do("wait 5");
                Assert.True(run.Logged("navigate: RocketPage -> RewardsWorkshopPage"));
            }
            finally
            {
                // Clears the singleton reward state so later tests do not start with a toy in the
                // workshop.
                RewardsDataManager.Instance.ResetAllRewards();
            }
        }

        [Fact]
        public void TimeOutCrumblesTheRocketAndLaysTheSameTaskOutAgain()
        {
            using var run = Open();
            // Sorted words allow comparison after the relayout, whatever order the parts come back
            // in.
            var words = Page.Rocket.Parts.Select(p => p.Word).OrderBy(w => w).ToList();
            var letter = Page.ConstructorsPanelLetters[0];
            Drop(run, letter, PartFor(letter));
            // With one prefix attached the 30 s run out: the base hides and the crumble pieces are
            // fully opaque.
            run.Do("wait 30");
            Assert.True(run.Logged("sound: CrashSound"));
            Assert.False(Page.Rocket.Base.gameObject.activeSelf);
            Assert.All(Page.Rocket.CrumbleParts, c => Assert.Equal(1f, c.color.a));
            // Four seconds later the same words are laid out again, with bare labels and every
            // letter back on the panel.
            run.Do("wait 4");
            Assert.True(run.Logged("sound: act5_intro_inc1"));
            Assert.True(Page.Rocket.Base.gameObject.activeSelf);
            Assert.Equal(words, Page.Rocket.Parts.Select(p => p.Word).OrderBy(w => w));
            Assert.All(Page.Rocket.Parts, p => Assert.Equal("_" + p.Word, p.WordLabel.text));
            Assert.All(Page.ConstructorsPanelLetters, l => Assert.True(l.gameObject.activeSelf));
        }

        [Fact]
        public void APrefixMatchesOnlyItsOwnPairOfTheRound()
        {
            using var run = Open();
            // Invokes the private matcher for every task pair against every part, so both true and
            // false results are checked.
            var match = typeof(RocketPage).GetMethod("MatchPrefixSuffix", BindingFlags.Instance | BindingFlags.NonPublic);
            var letters = Page.ConstructorsPanelLetters.Select(l => l.Letter).ToList();
            foreach (var pair in FirstTask)
            {
                foreach (var part in Page.Rocket.Parts)
                {
                    // The task's fourth pair is left out of the round and matches nothing.
                    var expected = letters.Contains(pair.Key) && part.Word == pair.Value;
                    Assert.Equal(expected, (bool)match.Invoke(Page, new object[] { pair.Key, part.Word }));
                }
            }
        }

        [Fact]
        public void APartTakesLettersWithinItsRectangleGrownBy20Percent()
        {
            using var run = Open();
            var part = Page.Rocket.Parts[0];
            // Corners 0 and 2 are opposite, giving the size and the middle of the part's texture.
            var corners = part.Texture.worldCorners;
            var size = corners[2] - corners[0];
            var middle = (corners[0] + corners[2]) * 0.5f;
            // The edge falls between 0.69 and 0.71 of the size from the middle, i.e. half the size
            // plus 20 percent of it on each side.
            Assert.True(part.ContainsPoint(middle + new Vector3(0.69f * size.x, -0.69f * size.y)));
            Assert.False(part.ContainsPoint(middle + new Vector3(0.71f * size.x, 0)));
            Assert.False(part.ContainsPoint(middle + new Vector3(0, 0.71f * size.y)));
        }

        [Fact]
        public void PartsAttachOnlyInSequenceOrderOntoTheirOwnPlaces()
        {
            using var run = Open();
            AttachAll(run);
            var parts = Page.Rocket.Parts.OrderBy(p => p.SequenceId).ToArray();
            var home = parts[1].transform.localPosition;
            // Swapped places are refused: both parts stay ready to drag and part 1 returns to
            // where it was.
            Drop(run, parts[1], Page.Rocket.PlacesParts[0]);
            Drop(run, parts[0], Page.Rocket.PlacesParts[1]);
            Assert.All(parts, p => Assert.Equal(RocketPartStatus.ReadyToDrag, p.Status));
            Assert.Equal(home, parts[1].transform.localPosition);
            // In order, parts 0 and 1 install, but with part 2 still out nothing launches.
            Drop(run, parts[0], Page.Rocket.PlacesParts[0]);
            Drop(run, parts[1], Page.Rocket.PlacesParts[1]);
            Assert.Equal(RocketPartStatus.Installed, parts[1].Status);
            Assert.False(run.Logged("sound: LaunchSound"));
        }

        [Fact]
        public void GrabbingAPartWhileItSlidesHomeOrTheHintLetsGoDoesNotThrow()
        {
            using var run = Open();
            AttachAll(run);
            var part = Page.Rocket.Parts.First(p => p.SequenceId == 1);
            var place = Driver.Path(Page.Rocket.PlacesParts[1].transform);
            // The second drop lands 0.2 s after the first, and ten seconds cover the hint; no line
            // starting with "exception:" may be logged.
            run.Do("drop " + Driver.Path(part.transform) + " ON " + place, "wait 0.2");
            run.Do("drop " + Driver.Path(part.transform) + " ON " + place, "wait 10");
            Assert.False(run.Logged("exception:"));
        }

        [Fact]
        public void TwoMissesInARowAddFiveSecondsAndThreeSuccessesTakeFiveWithin10To45()
        {
            using var run = new GameRun();
            // The counters are stepped on the page's time bar directly, without opening the page.
            var bar = Page.Rocket.TimeBar;
            bar.UnsuccessAttempts++;
            bar.SuccessAttempts++;
            bar.UnsuccessAttempts++;
            // A miss, a success, then a miss is not two misses in a row, so the time is unchanged;
            // the next miss sets 30 s.
            Assert.False(run.Logged("time_was_set"));
            bar.UnsuccessAttempts++;
            Assert.Equal(30, Assets.Scripts.Application.AppOptions.СurrentTimeToCrumble);
            Assert.True(run.Logged("analytics: time_was_set_to_30_s"));
            for (int i = 0; i < 8; i++)
            {
                // Eight more misses would add 4 × 5 = 20 and reach 50, but the time stops at 45.
                bar.UnsuccessAttempts++;
            }
            Assert.Equal(45, Assets.Scripts.Application.AppOptions.СurrentTimeToCrumble);
            for (int i = 0; i < 3 * 8; i++)
            {
                // Twenty-four successes would take 8 × 5 = 40 off 45, leaving 5, but the time
                // stops at 10.
                bar.SuccessAttempts++;
            }
            Assert.Equal(10, Assets.Scripts.Application.AppOptions.СurrentTimeToCrumble);
        }
    }
}
