/*
 * Sine ease 1 - cos(tπ/2): 0 at t=0, 1 at t=1, about 0.293 at t=0.5.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public class SineEase : EasingFunctionBase
    {
        protected override float Function(float t)
        {
            return 1 - Mathf.Cos(t * Mathf.PI / 2);
        }
    }
}
