/*
 * Animates a Vector2 from From to To: InitAnimation caches To - From and enables the animation,
 * and InternalTick returns From plus that vector scaled by the eased time fraction, yielding To at
 * the end of the duration.
 */
using Assets.CyneTec.Unity3D.Animations;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Animations
{
    public  class Vector2Animation:SimpleAnimationBase
    {
        public Vector2 From;
        public Vector2 To;
        private Vector2 _deltaValue;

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
                Vector2 endValue = To;

                if (AutoReverse)
                {
                    var tmp = From;
                    From = To;
                    To = tmp;

                    InitAnimation();

                    // Clearing AutoReverse means the next time the end is reached the animation
                    // disables itself instead of swapping again.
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

            // E.g. From (0,0), To (10,4) and an eased fraction of 0.5 give (5,2).
            return From +
                this.EasingFunction.FunctionAndMode(_timeStateSec/_durationSec)*
                _deltaValue;
        }
    }
}
