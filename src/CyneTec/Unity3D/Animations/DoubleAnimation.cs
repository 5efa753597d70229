/*
 * Animates a float between From and To: InitAnimation caches To - From and enables the animation,
 * and InternalTick returns From plus that difference times the eased fraction of elapsed time, or
 * the target once the duration is reached.
 */
using Assets.CyneTec.Unity3D.Animations;

namespace Assets.CyneTec.Unity3D.Animations
{
    public class DoubleAnimation : SimpleAnimationBase
    {
        private float _deltaValue;

        public float From;
        public float To;

        public DoubleAnimation()
        {

        }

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
                float endValue = To;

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
               
                // endValue is captured before the swap, so the finishing tick returns the target
                // just reached and not the new one.
                return endValue;
            }

            return From +
                this.EasingFunction.FunctionAndMode(_timeStateSec / _durationSec) * _deltaValue;
        }
    }
}
