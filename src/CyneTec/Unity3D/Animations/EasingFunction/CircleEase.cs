/*
 * Circular ease 1 - √(1 - t²): t=0.6 gives 1 - 0.8 = 0.2, and t=1 gives 1.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public class CircleEase : EasingFunctionBase
    {
        protected override float Function(float t)
        {
            return 1 - Mathf.Sqrt(1 - t*t);
        }
    }
}
