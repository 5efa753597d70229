/*
 * A countdown bar whose length adapts to the player. StartTrackTime runs a Storyboard animation
 * starting at 1 that drives the progress bar, raises NormalizedTimeChangedEvent on every tick and
 * TimeIsOutEvent when it completes. As the remaining fraction falls, the bar turns green, orange
 * and then red, and each change pauses the countdown for a pulse before the sprite is swapped.
 * Setting SuccessAttempts or UnsuccessAttempts moves the limit in 5-second steps within 10 to 45
 * seconds and writes it to the shared options. InitTimer resets the bar to full and gray, and
 * StopTrackTime halts it, plays a stop sound and pulses back to gray.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Animations.EasingFunction;
using Assets.Pages;
using UnityEngine;

namespace Assets.Scripts.Models.Rocket
{
  public class TimeBar : MonoBehaviour
  {
    private const int MinTimeBeforeCrumble = 10;
    private const int MaxTimeBeforeCrumble = 45;
    private const int TimeStep = 5;
    private int _currentTimeBeforeCrumble;
    private int _successAttempts;
    private int _unsuccessAttempts;
    private TimerState _state;

    public UIProgressBar ProgressBar;
    public UISprite BarSprite;
    public AudioClip TimerStopSound;

    private Storyboard _timeStoryboard;

    public event Action<float> NormalizedTimeChangedEvent;
    public event Action TimeIsOutEvent;

    private float RemainTimeBeforeCrumble { get; set; }

    public int SuccessAttempts
    {
      get { return _successAttempts; }
      set
      {
        // The opposite counter is cleared after adjusting, so only an unbroken run of one kind
        // changes the limit, e.g. three successes in a row.
        _successAttempts = value;
        AdustTimeBeforeCrumble();
        _unsuccessAttempts = 0;
      }
    }

    public int UnsuccessAttempts
    {
      get { return _unsuccessAttempts; }
      set
      {
        _unsuccessAttempts = value;
        AdustTimeBeforeCrumble();
        _successAttempts = 0;
      }
    }

    private TimerState State
    {
      get { return _state; }
      set
      {
        // Assigning the current state again is ignored, so each colour pulses only once when it is
        // entered.
        if (_state == value)
          return;

        _state = value;
        switch (_state)
        {
          case TimerState.Gray:
            BarSprite.spriteName = "timerBlockGray";
            break;

          case TimerState.Green:
            // The countdown is paused during the pulse and resumes once the new sprite is set.
            PauseTrackTime(true);
            ScaleAnimation(() =>
            {
              BarSprite.spriteName = "timerBlockGreen";
              PauseTrackTime(false);
            });
            break;

          case TimerState.Orange:
            PauseTrackTime(true);
            ScaleAnimation(() =>
            {
              BarSprite.spriteName = "timerBlockOrange";
              PauseTrackTime(false);
            });
            break;

          case TimerState.Red:
            PauseTrackTime(true);
            ScaleAnimation(() =>
            {
              BarSprite.spriteName = "timerBlockRed";
              PauseTrackTime(false);
            });
            break;

          default:
            throw new ArgumentOutOfRangeException();
        }
      }
    }

    private float NormalizedTimeBeforeCrumble
    {
      // Fraction of the limit still left, e.g. 15 of 30 seconds gives 0.5.
      get { return RemainTimeBeforeCrumble/_currentTimeBeforeCrumble; }
    }

    protected virtual void OnNormalizedTimeChangedEvent(float normalizedTime)
    {
      Action<float> handler = NormalizedTimeChangedEvent;
      if (handler != null) handler(normalizedTime);
    }

    protected virtual void OnTimeIsOutEvent()
    {
      Action handler = TimeIsOutEvent;
      if (handler != null) handler();
    }

    private void AdustTimeBeforeCrumble()
    {
      // Two misses add 5 seconds, capped at 45, and three successes remove 5, floored at 10, e.g.
      // 12 becomes 10 and 10 stays 10; the counter that triggered the change is reset and the new
      // limit saved.
      if (_unsuccessAttempts >= 2)
      {
        _unsuccessAttempts = 0;
        _currentTimeBeforeCrumble = Math.Min(_currentTimeBeforeCrumble + TimeStep, MaxTimeBeforeCrumble);
        SaveCurrentTimeBeforeCrumble();
      }
      if (_successAttempts >= 3)
      {
        _successAttempts = 0;
        _currentTimeBeforeCrumble = Math.Max(_currentTimeBeforeCrumble - TimeStep, MinTimeBeforeCrumble);
        SaveCurrentTimeBeforeCrumble();
      }
    }

    // ReSharper disable UnusedMember.Local
    private void Awake()
    {
      _timeStoryboard = gameObject.GetComponent<Storyboard>();
      if (_timeStoryboard != null)
      {
        _timeStoryboard = gameObject.AddComponent<Storyboard>();
      }
      LoadCurrentTimeBeforeCrumble();
    }

    private void LoadCurrentTimeBeforeCrumble()
    {
      // The limit is read from the shared options object, where SaveCurrentTimeBeforeCrumble
      // writes it back.
      _currentTimeBeforeCrumble =
        ((OptionsProvider) CyneTec.Unity3D.Application.ApplicationBase.Options).СurrentTimeToCrumble;
    }

    private void SaveCurrentTimeBeforeCrumble()
    {
      ((OptionsProvider) CyneTec.Unity3D.Application.ApplicationBase.Options).СurrentTimeToCrumble =
        _currentTimeBeforeCrumble;
      // Each new limit is also logged as an analytics event named after its seconds.
      FlurryAgent.Instance.logEvent("time_was_set_to_" + _currentTimeBeforeCrumble + "_s");
    }

    public void StartTrackTime()
    {
      RemainTimeBeforeCrumble = _currentTimeBeforeCrumble;

      var timeAnimation = new DoubleAnimation
      {
        Duration = TimeSpan.FromSeconds(_currentTimeBeforeCrumble),
        From = 1,
      };

      timeAnimation.Tick +=
        value =>
        {
          // Each tick value is the animated fraction; multiplied by the limit it gives the
          // remaining seconds, and dividing again puts the same fraction on the bar.
          RemainTimeBeforeCrumble = (float) value
                                    *_currentTimeBeforeCrumble;
          ProgressBar.value = NormalizedTimeBeforeCrumble;
          OnNormalizedTimeChangedEvent(NormalizedTimeBeforeCrumble);
          // Below 0.005 the bar counts as empty and is hidden; InitTimer shows it again.
          if (Math.Abs(ProgressBar.value) < 0.005)
          {
            ProgressBar.gameObject.SetActive(false);
          }

          // Bands pick the colour: 0.5 to 1 is green, 0.2 to 0.5 orange and 0 to 0.2 red, e.g. 0.3
          // selects orange.
          if (ProgressBar.value.Between(0.5f, 1f))
          {
            State = TimerState.Green;
          }
          else if (ProgressBar.value.Between(0.2f, 0.5f))
          {
            State = TimerState.Orange;
          }
          else if (ProgressBar.value.Between(0f, 0.2f))
          {
           State = TimerState.Red;
          }
        };
      // Every run adds a fresh Storyboard and keeps it in _timeStoryboard, so pausing and stopping
      // act on that run.
      _timeStoryboard = gameObject.AddComponent<Storyboard>();
      _timeStoryboard.Children.Add(timeAnimation);

      _timeStoryboard.Completed += (sender, args) => OnTimeIsOutEvent();

      _timeStoryboard.Begin();
    }

    private void PauseTrackTime(bool pause)
    {
      if(_timeStoryboard==null)
        return;

      // Pausing toggles the Storyboard component's enabled flag instead of stopping it.
      _timeStoryboard.enabled = !pause;
    }

    public void StopTrackTime()
    {
      if (_timeStoryboard != null)
      {
        _timeStoryboard.Stop();
        Application.MediaPlayer.PlaySoundEffect(TimerStopSound, false);
        // Gray is set only after the stop pulse finishes.
        ScaleAnimation(() => State = TimerState.Gray);
      }
    }

    public void InitTimer()
    {
      ProgressBar.value = 1;
      ProgressBar.gameObject.SetActive(true);
      State = TimerState.Gray;
    }

    private void ScaleAnimation(Action onComplete)
    {
      // Scales up by 20% and back again through the auto-reversed animation with quartic easing,
      // then runs onComplete.
      var pulseAnimation = new Vector3Animation
      {
        AutoReverse = true,
        Duration = TimeSpan.FromSeconds(.3),
        From = Vector3.one,
        To = new Vector3(1.2f, 1.2f, 1.2f),
        EasingFunction = new QuarticEase()
      };

      pulseAnimation.Tick += value => gameObject.transform.localScale = (Vector3) value;

      var storyboard = gameObject.AddComponent<Storyboard>();
      storyboard.Children.Add(pulseAnimation);
      storyboard.Completed += (sender, args) =>
      {
        if (onComplete != null)
        {
          onComplete();
        }
      };

      storyboard.Begin();
    }
  }
}
