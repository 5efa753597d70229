/*
 * Animates a Vector4 from From to To: InitAnimation caches To - From and enables the animation,
 * and InternalTick returns From plus that vector scaled by the eased time fraction, or To once the
 * duration is reached.
 */
using Assets.CyneTec.Unity3D.Animations;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Animations
{
    public  class Vector4Animation:SimpleAnimationBase
    {
        public Vector4 From;
        public Vector4 To;

        private Vector4 _deltaValue;

        public override void InitAnimation()
        {
            base.InitAnimation();
            _deltaValue = To - From;
            IsEnabled = true;

            if (this._timeStateSec > this._durationSec)
                IsEnabled = false;
        }

        protected override object InternalTick()
        {
            if (_timeStateSec >= _durationSec)
            {
                // Captured before the swap, so the finishing tick returns the target just reached.
                Vector4 endValue = To;

                if (AutoReverse)
                {
                    var tmp = From;
                    From = To;
                    To = tmp;

                    InitAnimation();

                    // Clearing AutoReverse means the next end reached disables the animation
                    // instead of swapping again.
                    if (RepeatForever == false)
                        AutoReverse = false;
                }
                else
                {
                    IsEnabled = false;
                    _timeStateSec = 0.0f;
                }

                return endValue;
            }

            // E.g. From (0,0,0,0), To (4,4,8,8) and an eased fraction of 0.5 give (2,2,4,4).
            return From +
                this.EasingFunction.FunctionAndMode(_timeStateSec / _durationSec) *
                _deltaValue;
        }
    }
}
