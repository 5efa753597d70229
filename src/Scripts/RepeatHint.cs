/*
 * Runs a hint action repeatedly from a DispatcherTimer added to the given GameObject, which stops
 * when that object is disabled. Each start resets the counter and waits the first interval; every
 * tick then invokes the action and waits the regular interval plus the length it returns.
 */
using System;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;

namespace Assets.Scripts
{
    public class RepeatHint
    {
        private TimeSpan _firstInterval;
        private TimeSpan _regularInterval;
        private Func<TimeSpan> _actionWithLength;
        private DispatcherTimer _dt;

        private readonly int _maxRepeatCount;
        private int _currentRepeatCount;

        public RepeatHint(GameObject parentGo,
            TimeSpan firstInterval,
            TimeSpan regularInterval,
            int maxRepeatCount,
            Func<TimeSpan> actionWithLength)
        {
            _firstInterval = firstInterval;
            _regularInterval = regularInterval;
            _maxRepeatCount = maxRepeatCount;
            _actionWithLength = actionWithLength;

            _dt = parentGo.AddComponent<DispatcherTimer>();
            _dt.Interval = firstInterval;
            _dt.DestroyOnDisable = false;
            _dt.StopOnDisable = true;
            _dt.IsLooped = true;
            _dt.Tick += (sender, args) =>
            {
                _currentRepeatCount++;
                // With a maximum of 2, ticks one and two run the action and tick three stops the
                // timer; a maximum of zero never runs it.
                if (_currentRepeatCount > _maxRepeatCount)
                {
                    _dt.Stop();
                    return;
                }

                // The action runs here, and the next tick waits its returned length on top of the
                // regular gap.
                _dt.Interval = _regularInterval + _actionWithLength();
                _dt.Begin();
            };
        }

        public void Start()
        {
            StartWithFirstInterval(_firstInterval);
        }

        public void StartWithFirstInterval(TimeSpan firstInterval)
        {
            _dt.Interval = firstInterval;
            _currentRepeatCount = 0;
            _dt.Begin();
        }

        public void Stop()
        {
            _dt.Stop();
        }
    }
}
