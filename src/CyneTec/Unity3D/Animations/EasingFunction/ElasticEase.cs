/*
 * Elastic ease: an oscillation with period 0.3 whose amplitude grows as 2^(10(t-1)), with t=1
 * returning exactly 1.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public class ElasticEase : EasingFunctionBase
    {
        protected override float Function(float t)
        {
            if (t == 1) return 1;

            float period = 0.3f;
            float s = period/4;

            t = t - 1;

            return -(Mathf.Pow(2, 10*t)*Mathf.Sin((t - s)*2*Mathf.PI/period));


        }

    }
}
