/*
 * Animates a Quaternion by blending each of its four components on its own: InitAnimation stores
 * the differences To - From, and InternalTick adds them to From scaled by the eased time fraction,
 * returning To at the end and then reversing or stopping.
 */
using Assets.CyneTec.Unity3D.Animations;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Animations
{
    public  class QuaternionAnimation : SimpleAnimationBase
    {
        public Quaternion From;
        public Quaternion To;

        private float _dx;
        private float _dy;
        private float _dz;
        private float _dw;

        public override void InitAnimation()
        {
            base.InitAnimation();
            _dx = To.x - From.x;
            _dy = To.y - From.y;
            _dz = To.z - From.z;
            _dw = To.w - From.w;

            IsEnabled = true;

            // Starts disabled when the base setup leaves the time state past the duration.
            if (this._timeStateSec > this._durationSec)
                IsEnabled = false;

        }

    

        protected override object InternalTick()
        {
            if (_timeStateSec >= _durationSec)
            {
                Quaternion endValue = To;             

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

            float time = this.EasingFunction.FunctionAndMode(_timeStateSec / _durationSec);

            // The blended components are not renormalized, so midway values can be shorter than
            // unit length: identity to (0,0,1,0) at fraction 0.5 gives (0,0,0.5,0.5), length about
            // 0.707.
            return new Quaternion(From.x + _dx * time, From.y + _dy * time, From.z + _dz * time, From.w + _dw * time);
        }
    }
}
