/*
 * Plays the baseball page through a GameRun. Each test opens the page directly, advances game time
 * with wait commands, and reads the outcome from the run's log lines, the page's labels and the
 * balls under the generator. The helpers take the round's word from the log and swing by holding
 * Tommy once a wanted ball reaches the bat. One test drives BaseballDataManager on its own, and
 * two push balls straight from the generator. Waits add up, so each assertion depends on the time
 * the commands before it have reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.ProgressTools;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Baseball;
using Assets.Scripts.Models.Rewards;
using Assets.Scripts.Pages;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Baseball: Tommy hits the ball that carries the spoken word. Locked in the free build, so the tests start on the page.</summary>
    public class BaseballTests
    {
        private const string Page = "Scene/BaseballPage/";

        /// <summary>Starts on the page with the first toy in the workshop, after a restart with the levels passed before.</summary>
        private static BaseballPage Open(GameRun run, int passedLevels = 0)
        {
            // Setting the count and then restarting makes the game start with it. Start keeps the
            // options file but drops the RewardsDataManager instance, so the reset and the reward
            // choice below are made after the restart, on the manager obtained from then on.
            if (passedLevels > 0)
            {
                Assets.Scripts.Application.AppOptions.Baseball_PassedLevelsCountToReward = passedLevels;
                run.Start();
            }
            RewardsDataManager.Instance.ResetAllRewards();
            RewardsDataManager.Instance.CurrentRewardId = "1";
            ApplicationBase.NavigationController.NavitageTo(Scene.Get<BaseballPage>());
            return Scene.Get<BaseballPage>();
        }

        private static Ball2D[] Balls(GameRun run)
        {
            return run.Find(Page + "BallsGenerator").GetComponentsInChildren<Ball2D>();
        }

        private static string RightWord(GameRun run)
        {
            // Substring(14) drops the 14-character prefix, so "Word To Find: cat" gives "cat";
            // Last picks the current round's word once several rounds are logged.
            return run.Log.Last(l => l.StartsWith("Word To Find: ")).Substring(14);
        }

        private static int Count(GameRun run, string text)
        {
            return run.Log.Count(l => l.Contains(text));
        }

        /// <summary>Lets balls come until one that the test wants nears the bat, then presses Tommy while it passes.</summary>
        private static Ball2D SwingAt(GameRun run, Func<Ball2D, bool> wanted)
        {
            // Polls every 0.1 s of game time, at most 1000 times, which is up to 100 s.
            for (int i = 0; i < 1000; i++)
            {
                // Only the first active ball past x 0.2 is considered. If that ball is unwanted,
                // the loop waits for it to pass rather than look at the balls behind it.
                var ball = Balls(run).FirstOrDefault(b => b.collider2D.enabled && b.transform.position.x < 0.2f);
                if (ball != null && wanted(ball))
                {
                    run.Do("hold " + Page + "Tommy 0.5");
                    return ball;
                }
                run.Do("wait 0.1");
            }
            throw new InvalidOperationException("no such ball came");
        }

        [Fact]
        public void GameMenuButtonIsLockedAndOpensTheFullVersionPromo()
        {
            using var run = new GameRun();
            run.OpenFromGameMenu("BaseballButton", "1");
            Assert.True(run.Logged("analytics: paid_promo_shown"));
            Assert.True(run.Logged("navigate: GameMenuPage -> FullVersionPopUp"));
            Assert.False(run.Logged("-> BaseballPage"));
            Assert.Equal("baseball_locked", run.Find("Scene/GameMenuPage/GameButtonsBlock/BaseballButton").GetComponent<UISprite>().spriteName);
        }

        [Fact]
        public void RoundStartsWithTommyWalkingInTheWordVoicedAndABallThrown()
        {
            using var run = new GameRun();
            var page = Open(run);
            // Times count from Open. At 4.5 s Tommy has walked in to x -95 and no ball has been
            // thrown yet; by 5.5 s the word has been voiced and the first ball thrown from Point0.
            run.Do("wait 4.5");
            Assert.Equal(-95f, page.Tommy.transform.localPosition.x, 3);
            Assert.Empty(Balls(run));
            run.Do("wait 1");
            var word = RightWord(run);
            Assert.Contains(word, ListWords.BaseballTasks);
            var sounds = run.Log.Where(l => l.StartsWith("sound: act4")).ToArray();
            // By 5.5 s there are exactly three act4 clips: the fixed first phrase, the rotating
            // one, and the clip named after the round's word.
            Assert.Equal(3, sounds.Length);
            Assert.Equal("sound: act4_intro1", sounds[0]);
            // The phrase before the word takes turns over rounds: intro2, intro4.
            Assert.Matches("^sound: act4_intro[24]$", sounds[1]);
            Assert.Equal("sound: act4_5_6_word_" + word, sounds[2]);
            Assert.True(page.Tommy.Head.GetComponent<Animator>().GetBool("RotateToField"));
            var ball = Assert.Single(Balls(run));
            Assert.Equal("Point0", ball.transform.parent.name);
            Assert.Contains(ball.WordLabel.text, ListWords.BaseballTasks);
        }

        [Fact]
        public void PressingTommyExtendsTheBatWhoseColliderHitsTheBall()
        {
            using var run = new GameRun();
            var page = Open(run);
            run.Do("wait 5");
            var bat = page.Tommy.Hand.GetComponent<BaseballTommyArms>().ColliderForHit;
            Assert.False(bat.collider2D.enabled);
            // The condition b => true swings at the first ball to arrive, right or wrong, so
            // either outcome is accepted.
            var ball = SwingAt(run, b => true);
            Assert.True(run.Logged("OnTriggerEnterBat"));
            Assert.True(run.Logged("Ball: Fly away") || run.Logged("Ball: Fall down"));
            Assert.False(ball.collider2D.enabled);
            run.Do("wait 0.5");
            Assert.False(bat.collider2D.enabled);
            Assert.Equal(34.08f, bat.transform.localPosition.x, 2);
        }

        [Fact]
        public void RightBallFliesAwayTommySmilesAndTheNextWordComes()
        {
            using var run = new GameRun();
            var page = Open(run);
            run.Do("wait 5.5");
            var word = RightWord(run);
            var ball = SwingAt(run, b => b.Word == word);
            run.Do("wait 1");
            Assert.True(run.Logged("Ball: Fly away"));
            Assert.True(ball.transform.position.y > 0.1f);
            Assert.Equal("StartSmile", page.Tommy.Head.GetComponent<Animator>().GetCurrentAnimationClipState(0)[0].clip.name);
            // On the first right hit, both the score label and the saved passed-level count go
            // from 0 to 1.
            Assert.Equal("1", page.ScoreboardLabel.text);
            Assert.Equal(1, Assets.Scripts.Application.AppOptions.Baseball_PassedLevelsCountToReward);
            Assert.True(run.Logged("sound: kids_cheering"));
            run.Do("wait 2");
            var stars = run.Find(Page + "ProgressBar").GetComponentsInChildren<ProgressStar>();
            Assert.Equal(2, stars.Count(s => s.Foreground.gameObject.activeSelf));
            // Seven seconds after the hit, a new round has a different word, voiced, with a fresh
            // active ball.
            run.Do("wait 4");
            Assert.NotEqual(word, RightWord(run));
            Assert.True(run.Logged("sound: act4_5_6_word_" + RightWord(run)));
            Assert.Contains(Balls(run), b => b.collider2D.enabled);
        }

        [Fact]
        public void RightBallThatEndsTheRoundOpensTheWorkshop()
        {
            using var run = new GameRun();
            // The free build's table gives baseball no piece: the workshop opens as a reminder.
            var page = Open(run, 2);
            run.Do("wait 5.5");
            var word = RightWord(run);
            SwingAt(run, b => b.Word == word);
            // The two levels passed before plus this hit make the scoreboard read 3. The home
            // button is already gray right after the swing, before the 5 s in which the finish
            // phrase plays and the workshop opens.
            Assert.Equal("3", page.ScoreboardLabel.text);
            Assert.Equal("button_home_gray", page.HomeButton.GetComponent<UISprite>().spriteName);
            run.Do("wait 5");
            Assert.True(run.Logged("sound: act4_intro_finish_round"));
            Assert.True(run.Logged("navigate: BaseballPage -> RewardsWorkshopPage"));
        }

        [Fact]
        public void WrongBallFallsAndTheWordIsVoicedAgainWithANewBall()
        {
            using var run = new GameRun();
            var page = Open(run);
            run.Do("wait 5.5");
            var word = RightWord(run);
            var ball = SwingAt(run, b => b.Word != word);
            run.Do("wait 1");
            Assert.True(run.Logged("Ball: Fall down"));
            Assert.True(run.Logged("sound: try_again_"));
            Assert.True(ball.transform.position.y < -0.2f);
            Assert.Equal("0", page.ScoreboardLabel.text);
            // With the log cleared, only sounds after the miss remain. The exact array allows no
            // other sound in those 3 s, and it expects intro2 as the phrase before the repeated
            // word.
            run.Log.Clear();
            run.Do("wait 3");
            Assert.Equal(new[] { "sound: act4_intro2", "sound: act4_5_6_word_" + word, "sound: ShootBallSound" },
                run.Log.Where(l => l.StartsWith("sound: ")).ToArray());
        }

        [Fact]
        public void MissedBallReachesTheFloorBringsANewBallAndGoesAfter15Seconds()
        {
            using var run = new GameRun();
            Open(run);
            run.Do("wait 5.5");
            var first = Assert.Single(Balls(run));
            // Without a swing, the first ball reaches the floor within 4 s. Two ShootBallSound
            // lines mean one new ball was thrown. Single requires exactly one active ball, the one
            // from Point1, so the fallen ball's collider must be off.
            run.Do("wait 4");
            Assert.True(run.Logged("OnTriggerEnterFloor"));
            Assert.Equal(2, Count(run, "sound: ShootBallSound"));
            Assert.Equal("Point1", Balls(run).Single(b => b.collider2D.enabled).transform.parent.name);
            // At 19.5 s of the run the first ball still exists; by 20.5 s it compares equal to
            // null, as a destroyed engine object does.
            run.Do("wait 10");
            Assert.True(first != null);
            run.Do("wait 1");
            Assert.True(first == null);
        }

        [Fact]
        public void EachRunOfBallsIsUpToThreeWrongWordsThenTheTarget()
        {
            var data = new BaseballDataManager();
            var runs = new HashSet<int>();
            var targets = new HashSet<string>();
            for (int task = 0; task < 100; task++)
            {
                data.GenerateWordTask();
                targets.Add(data.RightWord);
                for (int round = 0; round < 4; round++)
                {
                    int wrong = 0;
                    // Each GetWord call gives the next ball's word. A run ends when the target
                    // comes, and the wrong words before it are counted.
                    for (var word = data.GetWord(); word != data.RightWord; word = data.GetWord())
                    {
                        Assert.Contains(word, ListWords.BaseballTasks);
                        wrong++;
                    }
                    Assert.InRange(wrong, 0, 3);
                    runs.Add(wrong);
                }
            }
            // Over 100 tasks of 4 runs each, every run length from 0 to 3 must occur. The targets
            // must also reach as many distinct words as BaseballTasks holds.
            Assert.Equal(new[] { 0, 1, 2, 3 }, runs.OrderBy(n => n));
            Assert.Equal(ListWords.BaseballTasks.Count, targets.Count);
        }

        [Fact]
        public void BallsAreThrownFromThePointsInTurnTowardTheBat()
        {
            using var run = new GameRun();
            var generator = Open(run).BallsGenerator;
            run.Do("wait 1");
            // Select is lazy. The three PushBall calls run only when Assert.Equal enumerates
            // points, so the balls exist from the next line on; enumerating points again would
            // push three more.
            var points = Enumerable.Range(0, 3).Select(i => generator.PushBall("cat")).Select(b => b.transform.parent.name);
            Assert.Equal(new[] { "Point0", "Point1", "Point0" }, points);
            Assert.All(Balls(run), b => Assert.True(b.rigidbody2D.velocity.x < 0));
        }

        [Fact]
        public void TheBatHitsABallAndTheFloorPutsItOutOnce()
        {
            using var run = new GameRun();
            var generator = Open(run).BallsGenerator;
            run.Do("wait 1");
            var hit = generator.PushBall("cat");
            var floor = generator.PushBall("dog");
            int hits = 0, outs = 0;
            foreach (var ball in new[] { hit, floor })
            {
                // Each handler adds 1 only for the expected ball and 100 for the other, so totals
                // of exactly 1 show that each event fired once and on the right ball. ball is a
                // fresh foreach variable, so each OutEvent handler sees its own ball.
                ball.HitEvent += b => hits += b == hit ? 1 : 100;
                ball.OutEvent += () => outs += ball == floor ? 1 : 100;
            }
            // The bat's collider stays off until Tommy swings, so it is enabled by hand here.
            // Gravity and velocity are zeroed so both balls stay where they are put.
            generator.HitCollider.enabled = true;
            hit.transform.position = generator.HitCollider.transform.position;
            floor.transform.position = generator.OutLine.transform.position;
            hit.rigidbody2D.gravityScale = floor.rigidbody2D.gravityScale = 0;
            hit.rigidbody2D.velocity = floor.rigidbody2D.velocity = Vector2.zero;
            run.Do("wait 0.5");
            Assert.Equal(1, hits);
            Assert.Equal(1, outs);
        }
    }
}
