/*
 * Drives the animation library through the test host: two frame-counting timers on one object,
 * every easing function in every mode, and a storyboard of five animations of different value
 * types. The timer and storyboard tests start a GameRun, which resets the Host, then advance it
 * with Host.Run and compare what their Tick handlers recorded. The easing tests call
 * FunctionAndMode directly, with no host.
 */
using System;
using System.Collections.Generic;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Animations.EasingFunction;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;
using Xunit;

namespace Game.Tests;

/// <summary>The library's frame timer, easing functions, animations and storyboard.</summary>
public class AnimationTests
{
    /// <summary>
    /// Each timer fires on the frame after its count: the looped one with count 2 at start+3, +6
    /// and +9, and the one-shot with count 3 once, at start+4.
    /// </summary>
    [Fact]
    public void UpdaterTimerTicksOnTheFrameAfterItsCountOnceOrLoopedAndStopsWhenDisabled()
    {
        using var run = new GameRun();
        var go = new GameObject("Timers");
        var ticks = new List<string>();
        foreach (var (count, looped) in new[] { (3, false), (2, true) })
        {
            var timer = go.AddComponent<UpdaterTimer>();
            (timer.UpdateCount, timer.IsLooped) = (count, looped);
            timer.Tick += (sender, args) => ticks.Add(count + "@" + Host.Frame);
            timer.Begin();
        }
        int start = Host.Frame;
        Host.Run(0.2f);
        // The whole list is compared at the end, so any tick during the second Run fails the test:
        // disabling the object must stop both timers, and enabling it again must not restart them.
        go.SetActive(false);
        go.SetActive(true);
        Host.Run(0.2f);
        Assert.Equal(new[] { 2 + "@" + (start + 3), 3 + "@" + (start + 4), 2 + "@" + (start + 6), 2 + "@" + (start + 9) }, ticks);
    }

    [Fact]
    public void EveryEasingStartsAtZeroAndEndsAtOneInEveryModeAndTheCombinedModesMeetHalfWay()
    {
        var easings = new EasingFunctionBase[]
        {
            new Linear(), new QuadraticEase(), new CubicEase(), new QuarticEase(), new QuinticEase(), new SineEase(), new CircleEase(),
            new ExponentialEase(), new ElasticEase(), new BounceEase(), new BackEase(), new PowerEase { Power = 3 },
            new CurveEase { Curve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1)) },
        };
        foreach (var easing in easings)
        {
            foreach (EasingMode mode in Enum.GetValues(typeof(EasingMode)))
            {
                easing.EasingMode = mode;
                Assert.True(Math.Abs(easing.FunctionAndMode(0)) < 0.002f && Math.Abs(easing.FunctionAndMode(1) - 1) < 0.002f, easing + " " + mode);
                // Modes valued below EaseInOut skip the halfway check, so which modes must meet
                // 0.5 follows the enum's declared order.
                Assert.True(mode < EasingMode.EaseInOut || Math.Abs(easing.FunctionAndMode(0.5f) - 0.5f) < 0.002f, easing + " " + mode);
            }
        }
    }

    /// <summary>
    /// For QuadraticEase at 0.25, ease-in is 0.25² = 0.0625 and ease-out is 1 − 0.75² = 0.4375.
    /// Ease-in-out runs ease-in at double speed and halves it: 0.5²/2 = 0.125. Ease-out-in does the
    /// same with ease-out: (1 − 0.5²)/2 = 0.375.
    /// </summary>
    [Theory]
    [InlineData(EasingMode.EaseIn, 0.0625f)]
    [InlineData(EasingMode.EaseOut, 0.4375f)]
    [InlineData(EasingMode.EaseInOut, 0.125f)]
    [InlineData(EasingMode.EaseOutIn, 0.375f)]
    public void ModesMirrorAndHalveTheEaseInCurve(EasingMode mode, float atQuarter)
    {
        Assert.Equal(atQuarter, new QuadraticEase { EasingMode = mode }.FunctionAndMode(0.25f), 4);
    }

    [Fact]
    public void AnimationsRunTheirDurationFromTheirBeginTimeAndTheStoryboardCompletesOrStops()
    {
        using var run = new GameRun();
        var last = new object[5];
        var board = new GameObject("Board").AddComponent<Storyboard>();
        board.Children.AddRange(new SimpleAnimationBase[]
        {
            new Vector2Animation { Duration = TimeSpan.FromSeconds(1), To = new Vector2(2, 4) },
            new Vector3Animation { Duration = TimeSpan.FromSeconds(1), To = new Vector3(2, 4, 6), EasingFunction = new QuadraticEase() },
            new Vector4Animation { Duration = TimeSpan.FromSeconds(1), BeginTime = TimeSpan.FromSeconds(0.7), To = new Vector4(1, 1, 1, 1) },
            new QuaternionAnimation { Duration = TimeSpan.FromSeconds(1), BeginTime = TimeSpan.FromSeconds(-0.5), From = Quaternion.identity, To = new Quaternion(1, 0, 0, 0) },
            new DoubleAnimation { Duration = TimeSpan.FromSeconds(0.5), To = 1, AutoReverse = true },
        });
        for (int i = 0; i < 5; i++)
        {
            // A copy for each pass; capturing i itself would leave every handler writing to
            // last[5] after the loop.
            int index = i;
            board.Children[i].Tick += value => last[index] = value;
        }
        int completed = 0;
        board.Completed += (sender, args) => completed++;
        board.Begin();

        Host.Run(0.4f);
        // The linear animation gives 0.4 × (2, 4); the quadratic one gives To × 0.4² = To × 0.16.
        Assert.True(Vector2.Distance(new Vector2(0.8f, 1.6f), (Vector2)last[0]) < 0.05f);
        Assert.True(Vector3.Distance(new Vector3(0.32f, 0.64f, 0.96f), (Vector3)last[1]) < 0.05f);
        Assert.Equal((new Vector4(1, 1, 1, 1), (object)null, 0.8), ((Vector4)last[2], last[3], Math.Round((float)last[4], 1)));
        Host.Run(0.6f);
        var halfway = (Quaternion)last[3];
        // x and w near 0.5 are the componentwise midpoint of (0,0,0,1) and (1,0,0,0), not a unit
        // quaternion; the auto-reversed double has come back down near 0.
        Assert.True(Math.Abs(halfway.x - 0.5f) < 0.05f && Math.Abs(halfway.w - 0.5f) < 0.05f && (float)last[4] < 0.1f && completed == 0);
        Host.Run(0.6f);
        Assert.Equal((new Vector2(2, 4), new Quaternion(1, 0, 0, 0), 0f, 1), ((Vector2)last[0], (Quaternion)last[3], (float)last[4], completed));
        Assert.True(board == null);

        board = new GameObject("Stopped").AddComponent<Storyboard>();
        board.Children.Add(new DoubleAnimation { Duration = TimeSpan.FromSeconds(1) });
        board.Children[0].Tick += value => completed += 10;
        board.Completed += (sender, args) => completed++;
        board.Begin();
        Host.Run(0.1f);
        board.Stop();
        Host.Run(1.1f);
        // 51 is the 1 from the first board plus 10 per tick. A Completed event would add 1 more
        // and change the last digit, so Stop must end the board without raising it.
        Assert.Equal((51, true), (completed, board == null));
    }
}
