using Assets.CyneTec.Unity3D.Animations.EasingFunction;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public class CurveEase : EasingFunctionBase
    {
        /// <summary>
        /// AnimationCurve must contain float value on (0,0) and (1,1)
        /// </summary>
        public AnimationCurve Curve;

        /// <summary>
        /// Curve must be assigned. Its value is returned unclamped, so keys outside 0..1 overshoot.
        /// </summary>
        protected override float Function(float timeProgress)
        {
            return this.Curve.Evaluate(timeProgress);
        }
    }
}
