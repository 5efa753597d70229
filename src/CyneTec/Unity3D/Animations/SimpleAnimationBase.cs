using System;
using Assets.CyneTec.Unity3D.Animations.EasingFunction;

namespace Assets.CyneTec.Unity3D.Animations
{
    /// <summary>
    /// One animated value. A Storyboard calls InitAnimation when it begins and OnTick every frame;
    /// each tick raises Tick with the value that the subclass computes for the elapsed time.
    /// </summary>
    public abstract class SimpleAnimationBase
    {
        /// <summary>
        /// Seconds elapsed in the current pass. It starts at BeginTime, so a negative BeginTime
        /// delays the animation and a positive one starts it part way through.
        /// </summary>
        protected float _timeStateSec;
        protected float _durationSec;

        public TimeSpan Duration;
        public TimeSpan BeginTime;
        public bool AutoReverse;
        public bool RepeatForever;
        public bool IsEnabled;

        private EasingFunctionBase _easingFunction = new Linear();

        /// <summary>
        /// Linear unless the caller sets another curve.
        /// </summary>
        public EasingFunctionBase EasingFunction
        {
            get { return _easingFunction; }
            set { _easingFunction = value; }
        }

        public event Action<object> Tick;

        protected virtual void OnTickEvent(object value)
        {
            var handler = Tick;
            if (handler != null) handler(value);
        }

        /// <summary>
        /// Subclasses call this first and then compute their deltas; it also runs again at the start
        /// of each reversed pass.
        /// </summary>
        public virtual void InitAnimation()
        {
            _durationSec = (float) Duration.TotalSeconds;
            _timeStateSec = (float) BeginTime.TotalSeconds;
        }

        /// <summary>
        /// The value for the current elapsed time; at the end it also stops or reverses the pass.
        /// </summary>
        protected abstract object InternalTick();

        /// <summary>
        /// Moves the time on by deltaTime seconds. Nothing is raised while the delay of a negative
        /// BeginTime is still running.
        /// </summary>
        public void OnTick(float deltaTime)
        {
            _timeStateSec += deltaTime;
            if (_timeStateSec < 0) return;

            OnTickEvent(InternalTick());
        }
    }
}
