/*
 * Four ways to apply a curve f to progress t: as is, mirrored as 1 - f(1 - t), or split at 0.5
 * with each half squeezed into half the time and half the output.
 */
using System;

namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public static class EasingModes
    {
        public static float EaseIn(float timeProgress, Func<float,float> function)
        {
            return function(timeProgress);
        }

        public static float EaseOut(float timeProgress, Func<float,float> function)
        {
            return 1 - function(1 - timeProgress);
        }

        public static float EaseInOut(float timeProgress, Func<float,float> function)
        {
            if (timeProgress < 0.5f) return 0.5f * EaseIn(timeProgress * 2, function);

            // With a quadratic f, t=0.75 maps to EaseOut(0.5) = 1 - 0.25 = 0.75, and then to 0.5 +
            // 0.375 = 0.875.
            return 0.5f + 0.5f * EaseOut((timeProgress - 0.5f) * 2, function);
        }   
        
        public static float EaseOutIn(float timeProgress, Func<float,float> function)
        {
            if (timeProgress < 0.5f) return 0.5f * EaseOut(timeProgress * 2, function);

            return 0.5f + 0.5f * EaseIn((timeProgress - 0.5f) * 2, function);
        }

        
    }
}
