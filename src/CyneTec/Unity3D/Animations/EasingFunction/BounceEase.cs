/*
 * Bounce ease made by mirroring a bounce-out curve: t = 1 - timeProgress picks one of four
 * parabolic arcs, and the result is 1 minus that arc.
 */
namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public class BounceEase : EasingFunctionBase
    {
        protected override float Function(float timeProgress)
        {
            float t = 1 - timeProgress;
            
            if (t < 1 / 2.75f)
            {
                return 1f - 7.5625f * t * t;
            }

            if (t < 2 / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 1 - (7.5625f * t * t + 0.75f);
            }

            if (t < 2.5 / 2.75)
            {
                t -= 2.25f / 2.75f;
                return 1 - (7.5625f * t * t + 0.9375f);
            }

            // At timeProgress=0, t=1 lands here: t becomes about 0.04545, 7.5625·t² is 0.015625,
            // and the result is 1 - 1 = 0.
            t -= 2.625f / 2.75f;
            return 1 - (7.5625f * t * t + 0.984375f);
        }
    }
}
