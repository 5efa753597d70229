/*
 * Base for easing curves: a subclass supplies Function over progress 0 to 1, and FunctionAndMode
 * looks up the selected EasingMode in a static table and applies the matching EasingModes
 * transform to that Function.
 */
using System;
using System.Collections.Generic;

namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public abstract class EasingFunctionBase
    {
        private static readonly Dictionary<EasingMode, Func<float, Func<float, float>, float>> ModesMap = new Dictionary<EasingMode, Func<float, Func<float, float>, float>>
            {
                {EasingMode.EaseIn, EasingModes.EaseIn},
                {EasingMode.EaseOut, EasingModes.EaseOut},
                {EasingMode.EaseInOut, EasingModes.EaseInOut},
                {EasingMode.EaseOutIn, EasingModes.EaseOutIn},
                
            };

         private EasingMode _easingMode;

        public EasingMode EasingMode
        {
            get { return this._easingMode; }
            set { this._easingMode = value; }
        }

        public float FunctionAndMode(float timeProgress)
        {
            // An EasingMode value with no entry in ModesMap makes the dictionary indexer throw
            // KeyNotFoundException.
            return ModesMap[EasingMode](timeProgress, Function);
        }

        protected abstract float Function(float timeProgress);
    }
}
