/*
 * Exponential ease 2^(10(t-1)); t=0 returns 0 directly, because the formula would give 2^-10,
 * about 0.001.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public class ExponentialEase : EasingFunctionBase
    {
        protected override float Function(float t)
        {
            if (t == 0)
            {
                return 0;
            }

            t = t - 1;

            return Mathf.Pow(2, 10 * t);
        }
    }
}
