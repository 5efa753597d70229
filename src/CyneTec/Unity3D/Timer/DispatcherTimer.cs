using System;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Timer
{
  /// <summary>
  /// Counts game time, not frames. Tick fires on the first Update at which Interval has passed since
  /// Begin, then again every Interval while IsLooped is set.
  /// </summary>
  public class DispatcherTimer : MonoBehaviour
  {
    #region Properties
    public TimeSpan Interval;
    public bool IsEnabled;
    public bool StopOnDisable = true;
    public bool IsLooped;
    public bool DestroyOnDisable;
    private float _elapsedSeconds;
    #endregion

    public event EventHandler Tick;

    public int IntervalMilliseconds
    {
      get { return (int) Interval.TotalMilliseconds; }
      set { Interval = TimeSpan.FromMilliseconds(value); }
    }

    public void Stop()
    {
      IsEnabled = false;
    }

    public void Begin()
    {
      IsEnabled = true;
      _elapsedSeconds = 0;
    }

    protected virtual void OnTick()
    {
      var handler = Tick;
      if (handler != null) handler(this, EventArgs.Empty);
    }

    private void Update()
    {
      if (!IsEnabled) return;
      _elapsedSeconds += Time.deltaTime;
      if (_elapsedSeconds >= (float) Interval.TotalSeconds)
      {
        // The remainder is kept, so a looped timer does not drift. A one-shot timer is switched off
        // before the handlers run, so a handler may Begin it again.
        _elapsedSeconds -= (float) Interval.TotalSeconds;
        if (!IsLooped)
        {
          IsEnabled = false;
        }

        OnTick();
      }
    }

    void OnDisable()
    {
      // With StopOnDisable on (the default), re-enabling does not resume counting until Begin is
      // called.
      if (StopOnDisable)
      {
        IsEnabled = false;
      }

      if (DestroyOnDisable)
      {
        Destroy(this);
      }
    }
  }
}
