/*
 * Plays the magic forest page through a GameRun and checks what a child would see and hear. Open
 * navigates straight to the page, resets the rewards and optionally makes a toy current, then
 * waits out the wizard's intro. The helpers read the current word family from the first pot's
 * suffix label, look up its right onsets in ListWords.MagicForestTasks, and pick a rock whose
 * letter is or is not one of them. Drops and drags are sent as command strings that address rocks
 * and pots by their index. Tests then assert pot states, labels, animator flags and logged sound
 * names.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.ProgressTools;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MagicForest;
using Assets.Scripts.Models.MagicForest.DebugTool;
using Assets.Scripts.Models.Rewards;
using Assets.Scripts.Pages;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The magic forest, locked in the free build: each run starts on the page directly.</summary>
    public class MagicForestTests
    {
        /// <summary>
        /// Rocks and pots are named by array index under this path, as in "Rocks2" or "Pots0".
        /// </summary>
        private const string Page = "Scene/MagicForestPage/";

        /// <summary>
        /// Fetched on every use, so each access sees the page object of the current run.
        /// </summary>
        private static MagicForestPage Forest { get { return Scene.Get<MagicForestPage>(); } }

        /// <summary>Opens the page (with a toy in the workshop, if asked) and waits out the wizard's intro.</summary>
        private static GameRun Open(bool toyInWorkshop = false)
        {
            // The run is returned without being disposed; callers own it through using.
            var run = new GameRun();
            RewardsDataManager.Instance.ResetAllRewards();
            if (toyInWorkshop)
            {
                // Making the first selectable reward current is what later sends a finished round
                // to the workshop page.
                RewardsDataManager.Instance.CurrentRewardId = RewardsDataManager.Instance.RewardsToSelect[0].Id;
            }
            ApplicationBase.NavigationController.NavitageTo(Forest);
            // 12 seconds covers the intro, which the first test sees running from 1.5 s to about
            // 12 s.
            run.Do("wait 12");
            return run;
        }

        private static string[] RightOnsets()
        {
            // The first pot stands for all of them, since every pot shows the same family suffix.
            var family = Forest.Pots[0].SuffixPartOfWord.text;
            return ListWords.MagicForestTasks.First(f => f.FamilySuffix == family).CorrectLetters;
        }

        private static int Rock(bool right)
        {
            // Rocks with an empty letter are skipped; four right drops empty every rock. The
            // result is −1 when no rock matches.
            return Array.FindIndex(Forest.Rocks, r => r.Letter != "" && RightOnsets().Contains(r.Letter) == right);
        }

        private static void DropRight(GameRun run, int pot)
        {
            // The 5-second wait lets the drop, its sounds and the rock change play out before the
            // next command.
            run.Do("drop " + Page + "Rocks" + Rock(true) + " ON " + Page + "Pots" + pot, "wait 5");
        }

        private static void FillAndPourAll(GameRun run)
        {
            for (int i = 0; i < 4; i++) DropRight(run, i);
            // Each filled pot is dragged by its own offset toward the cauldron, with 5 s between
            // pours. The loop then waits in 0.1 s steps until the mixing sound is logged, so
            // callers time their waits from that point.
            run.Do("wait 2", "drag " + Page + "Pots1 240 200", "wait 5", "drag " + Page + "Pots2 -380 200", "wait 5",
                "drag " + Page + "Pots3 -580 200", "wait 5", "drag " + Page + "Pots0 440 200");
            while (!run.Logged("sound: MixingSoundClip"))
            {
                run.Do("wait 0.1");
            }
        }

        [Fact]
        public void RoundStartsWithTheWizardsIntroThenTheHintsAndIsShorterOnTheNextVisit()
        {
            // A plain run instead of Open, so the intro can be watched from its start.
            using var run = new GameRun();
            ApplicationBase.NavigationController.NavitageTo(Forest);
            run.Do("wait 1.5");
            Assert.True(Forest.Tommy.GetComponent<Animator>().GetBool("StartAppear"));
            run.Do("wait 10.5");
            Assert.True(run.Logged("sound: act5_intro1"));
            var family = Forest.Pots[0].SuffixPartOfWord.text;
            Assert.True(run.Logged("sound: act5_family_" + family));
            Assert.All(Forest.Pots, pot => Assert.Equal(family, pot.SuffixPartOfWord.text));
            // The first round puts the right onset on the first rock, which the hand carries to the first pot.
            Assert.Contains(Forest.Rocks[0].Letter, RightOnsets());
            run.Do("wait 2");
            Assert.True(Forest.Rocks[0].LetterLabel.transform.position.y < Forest.Rocks[0].transform.position.y - 0.1f);
            run.Do("wait 10");
            Assert.True(run.Logged("sound: act5_intro_L"));

            // On the second visit the short intro plays within 4 s, and the long intro's first
            // line appears only once in the log across both visits.
            run.Do("tap " + Page + "HomeButton");
            ApplicationBase.NavigationController.NavitageTo(Forest);
            run.Do("wait 4");
            Assert.True(run.Logged("sound: act5_intro5"));
            Assert.Single(run.Log, line => line.Contains("sound: act5_intro1"));
        }

        [Fact]
        public void RightOnsetDroppedOnAPotMakesTheWordAndCountsALevel()
        {
            using var run = Open(toyInWorkshop: true);
            var onset = Forest.Rocks[Rock(true)].Letter;
            var word = onset + Forest.Pots[2].SuffixPartOfWord.text;
            DropRight(run, 2);
            Assert.Equal(onset, run.Find(Page + "Pots2/LabelContainer/FirstPartOfWord").GetComponent<UILabel>().text);
            Assert.Equal(PotStates.HasCorrectLetter, Forest.Pots[2].CurrentState);
            Assert.True(run.Logged("sound: act5_family_" + Forest.Pots[2].SuffixPartOfWord.text));
            Assert.True(run.Logged("sound: act4_5_6_word_" + word));
            Assert.True(run.Logged("sound: BubbleSound"));
            Assert.True(Forest.Pots[2].GetComponent<Animator>().GetBool("StartBubble"));
            // The level count is non-public, so it is read by reflection. One right drop counts
            // one level.
            Assert.Equal(1, typeof(RewardablePageBase).GetProperty("PassedLevelsCount", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Forest));
            // The rocks have turned to the next set, which holds the next right onset.
            Assert.True(Rock(true) >= 0);
            // An onset of two letters keeps both labels a fifth smaller, frame after frame.
            Forest.Pots[0].AttachFirstPartOfWord("sn");
            run.Do("wait 0.5");
            var full = Forest.Pots[1].FirstPartOfWord.fontSize;
            // The shrink truncates: a full size of 50 gives 50 − (int)(0.2 × 50) = 40.
            Assert.Equal(full - (int) (0.2f * full), Forest.Pots[0].FirstPartOfWord.fontSize);
            Assert.Equal(full - (int) (0.2f * full), Forest.Pots[0].SuffixPartOfWord.fontSize);
        }

        [Fact]
        public void WrongOnsetFliesBackAndTheIncorrectVoicesTakeTurns()
        {
            using var run = Open();
            int rock = Rock(false);
            run.Do("drop " + Page + "Rocks" + rock + " ON " + Page + "Pots1", "wait 1");
            Assert.True(run.Logged("sound: act5_intro_inc1"));
            // A wrong onset returns its label to the rock's local origin. The pot keeps waiting
            // with its " _" placeholder.
            Assert.Equal(Vector3.zero, Forest.Rocks[rock].LetterLabel.transform.localPosition);
            Assert.Equal(PotStates.WaitingForLetter, Forest.Pots[1].CurrentState);
            Assert.Equal(" _", Forest.Pots[1].FirstPartOfWord.text);
            run.Do("drop " + Page + "Rocks" + rock + " ON " + Page + "Pots1", "wait 1");
            // A second wrong drop plays the next incorrect voice instead of repeating the first.
            Assert.True(run.Logged("sound: act5_intro_inc2"));
        }

        [Fact]
        public void FilledPotsArePouredIntoTheCauldronEachFromItsSide()
        {
            using var run = Open(toyInWorkshop: true);
            for (int i = 0; i < 4; i++) DropRight(run, i);
            // After four right drops no rock holds a letter.
            Assert.All(Forest.Rocks, rock => Assert.Equal("", rock.Letter));
            var star = Forest.ProgressBar.GetComponentsInChildren<ProgressStar>(true)[1];
            Assert.False(star.Foreground.gameObject.activeSelf);

            // Pink pours from the left point: the cauldron takes its colour, shows and says the word.
            var word = Forest.Pots[1].Word;
            run.Do("drag " + Page + "Pots1 240 200", "wait 0.6");
            Assert.True(Vector3.Distance(Forest.PouringPointLeft.localPosition, Forest.Pots[1].transform.localPosition) < 1);
            run.Do("wait 4.6");
            Assert.Same(Forest.Cauldron.SpinControllers[(int)PotType.Pink], Forest.Cauldron.GetComponent<Animator>().runtimeAnimatorController);
            Assert.Equal("[0f0fff]" + word, Forest.Cauldron.WordLabel.text);
            // The word is heard twice: once when its onset is dropped and once when the pot is
            // poured.
            Assert.Equal(2, run.Log.Count(line => line == "sound: act4_5_6_word_" + word));
            Assert.Equal(PotStates.Returned, Forest.Pots[1].CurrentState);
            // After pouring, the pot is back within one unit of its starting position.
            Assert.True(Vector2.Distance(Forest.Pots[1].InitialPosition, Forest.Pots[1].transform.localPosition) < 1);
            Assert.True(star.Foreground.gameObject.activeSelf);

            // Blue pours from the right.
            run.Do("drag " + Page + "Pots2 -380 200", "wait 0.6");
            Assert.True(Vector3.Distance(Forest.PouringPointRight.localPosition, Forest.Pots[2].transform.localPosition) < 1);
        }

        [Fact]
        public void AfterTheFourthPotTheCauldronSpinsFireworksPlayAndTheNextRoundBegins()
        {
            using var run = Open();
            var family = Forest.Pots[0].SuffixPartOfWord.text;
            FillAndPourAll(run);
            run.Do("wait 4");
            // Within 4 s of the mixing sound, at least one firework emits.
            Assert.Contains(Forest.Cauldron.RealFireworks, fireworks => fireworks.enableEmission);
            run.Do("wait 13.2");
            var next = Forest.Pots[0].SuffixPartOfWord.text;
            Assert.NotEqual(family, next);
            Assert.All(Forest.Pots, pot => Assert.Equal(PotStates.WaitingForLetter, pot.CurrentState));
            // Rocks answer only once they have turned to the new letters; the short intro says the new family.
            run.Do("drop " + Page + "Rocks0 ON " + Page + "Pots0", "wait 3");
            Assert.DoesNotContain("sound: act4_5_6_sound_", run.Log);
            Assert.False(run.Logged("act5_intro_inc"));
            Assert.True(run.Logged("sound: act5_family_" + next));
            Assert.True(Rock(true) >= 0);
        }

        [Fact]
        public void RoundEndOpensTheWorkshopWhenAToyIsBeingBuilt()
        {
            using var run = Open(toyInWorkshop: true);
            FillAndPourAll(run);
            // With a toy being built, the end of the round navigates to the workshop instead of
            // only starting a new round.
            run.Do("wait 17.1");
            Assert.True(run.Logged("navigate: MagicForestPage -> RewardsWorkshopPage"));
        }

        [Fact]
        public void DebugContoursDrawTheEllipseAndTheAngleLines()
        {
            using var run = new GameRun();
            ApplicationBase.NavigationController.NavitageTo(Forest);
            Forest.PouringRegion.ShowDebugContours = true;
            run.Do("wait 0.1");
            var ellipse = run.Find(Page + "PouringRegion/Ellipse").GetComponent<Ellipse>();
            Assert.Equal(430, ellipse.CircleWidget.width);
            Assert.Equal(322, ellipse.CircleWidget.height);
            Forest.PouringRegion.ShowDebugContours = false;
            run.Do("wait 0.1");
            // Turning the contours off removes every child the region added.
            Assert.Equal(0, Forest.PouringRegion.transform.childCount);

            var line = Scene.Prefab<Line>("Line");
            Scene.Fill(line, 0);
            var angle = Scene.Child(Forest.gameObject, "Angle").AddComponent<VerticalAngle>();
            angle.LinePrefab = line.gameObject;
            angle.AngleLeft = -45;
            angle.AngleRight = 45;
            run.Do("wait 0.1");
            angle.ShowDebugContours = true;
            run.Do("wait 0.1");
            var lines = angle.GetComponentsInChildren<Line>();
            Assert.Equal(2, lines.Length);
            // The left line ends at (−h/2, h/2), so its length is h/2 × √2. For an 800-pixel-high
            // screen the width is (int)(400 × 1.414) = 565.
            Assert.True(Vector2.Distance(new Vector2(-Screen.height / 2, Screen.height / 2), lines[0].End) < 0.01f);
            Assert.Equal((int)(Screen.height / 2 * Mathf.Sqrt(2)), lines[1].Widget.width);
        }

        [Fact]
        public void AVerticalSideOfTheAngleKeepsThePointsLeftOfTheApex()
        {
            using var run = new GameRun();
            ApplicationBase.NavigationController.NavitageTo(Forest);
            var angle = Scene.Child(Forest.gameObject, "Angle").AddComponent<VerticalAngle>();
            (angle.StartPoint, angle.AngleLeft, angle.AngleRight) = (new Vector2(2, 0), -45, 0);
            run.Do("wait 0.1");
            Assert.True(angle.ContainsPoint(new Vector2(1.5f, 1)));
            Assert.False(angle.ContainsPoint(new Vector2(2.5f, 1)));
        }

        [Fact]
        public void EachLetterSetHoldsOneRightOnsetAmongThreeWrongOnesAndTheFamilysFourTakeTurns()
        {
            // Pure data with no GameRun: a fresh manager is put on a family, and its letter sets
            // are stepped through directly.
            var data = new MagicForestDataManager();
            data.NextFamily(true);
            var family = ListWords.MagicForestTasks.First(f => f.FamilySuffix == data.Family);
            Assert.Equal(data.CorrectLetter, data.Letters[0]);
            var right = new[] { data.CorrectLetter }.ToList();
            for (int i = 0; i < 4; i++)
            {
                // Each set holds exactly one of the family's right onsets and three distinct wrong
                // ones.
                Assert.Single(data.Letters, letter => family.CorrectLetters.Contains(letter));
                Assert.Equal(3, data.Letters.Distinct().Count(letter => family.WrongLetters.Contains(letter)));
                Assert.Contains(data.CorrectLetter, data.Letters);
                data.NextLetterSet();
                right.Add(data.CorrectLetter);
            }
            // Four consecutive sets use each right onset once, and the fifth set repeats the first
            // onset.
            Assert.Equal(family.CorrectLetters.OrderBy(l => l), right.Take(4).OrderBy(l => l));
            Assert.Equal(right[0], right[4]);
        }

        [Fact]
        public void AFilledPotTakesNoFurtherOnset()
        {
            using var run = Open();
            DropRight(run, 0);
            var first = Forest.Pots[0].FirstPartOfWord.text;
            int rock = Rock(true);
            var onset = Forest.Rocks[rock].Letter;
            // Dropping onto a pot that already holds a letter leaves its label unchanged, keeps
            // the rock's letter and says no word.
            run.Do("drop " + Page + "Rocks" + rock + " ON " + Page + "Pots0", "wait 1");
            Assert.Equal(first, Forest.Pots[0].FirstPartOfWord.text);
            Assert.Equal(onset, Forest.Rocks[rock].Letter);
            Assert.False(run.Logged("sound: act4_5_6_word_" + onset + Forest.Pots[0].SuffixPartOfWord.text));
        }

        [Fact]
        public void ThePouringAreaHoldsThePointsInsideItsEllipseOnly()
        {
            using var run = new GameRun();
            var area = Scene.Child(run.Find("Scene"), "Area").AddComponent<EllipseArea>();
            // These axes give half-axes of 20 and 10 around (100, 50). (119, 50) lies inside and
            // (120, 50), on the edge, counts as outside. (110, 55) gives (10/20)² + (5/10)² = 0.5,
            // which is inside. (115, 58) gives 0.5625 + 0.64 = 1.2, which is outside.
            area.LargeAxis = 40;
            area.LittleAxis = 20;
            area.CenterPoint = new Vector2(100, 50);
            run.Do("wait 0.1");
            Assert.True(area.ContainsPoint(new Vector2(100, 50)));
            Assert.True(area.ContainsPoint(new Vector2(119, 50)));
            Assert.False(area.ContainsPoint(new Vector2(100, 61)));
            Assert.False(area.ContainsPoint(new Vector2(120, 50)));
            Assert.True(area.ContainsPoint(new Vector2(110, 55)));
            Assert.False(area.ContainsPoint(new Vector2(115, 58)));
        }
    }
}
