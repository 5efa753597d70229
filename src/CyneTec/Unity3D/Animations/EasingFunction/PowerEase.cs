/*
 * Ease of t raised to Power; Power starts at 0, which makes Mathf.Pow return 1 for every t, so set
 * it, e.g. 2 for t².
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public class PowerEase : EasingFunctionBase
    {
        public float Power { get; set; }

        #region Overrides of EasingFunctionBase

        protected override float Function(float t)
        {
            return Mathf.Pow(t, Power);
        }

        #endregion
    }
}
