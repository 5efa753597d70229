/*
 * Animates a Vector3 from From to To: InitAnimation caches To - From and enables the animation,
 * and InternalTick returns From plus that vector scaled by the eased time fraction, or To once the
 * duration is reached.
 */
using Assets.CyneTec.Unity3D.Animations;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Animations
{
    public  class Vector3Animation : SimpleAnimationBase
    {
        private Vector3 _deltaValue;

        public Vector3 From;
        public Vector3 To;

        public override void InitAnimation()
        {
            base.InitAnimation();
            _deltaValue = To - From;
            IsEnabled = true;

            // A time state already past the duration after the base setup leaves the animation
            // disabled.
            if (this._timeStateSec > this._durationSec)
                IsEnabled = false;
        }

        protected override object InternalTick()
        {
            if (_timeStateSec >= _durationSec)
            {
                // Captured before the swap, so the finishing tick returns the target just reached.
                Vector3 endValue = To;

                if (AutoReverse)
                {
                    var tmp = From;
                    From = To;
                    To = tmp;

                    InitAnimation();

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

            // E.g. From (0,0,0), To (2,4,6) and an eased fraction of 0.25 give (0.5,1,1.5).
            return From +
                this.EasingFunction.FunctionAndMode(_timeStateSec / _durationSec)*
                _deltaValue;
        }
    }
}
