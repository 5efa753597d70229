/*
 * Back ease that dips below zero before rising: with the default Amplitude, t=0.5 gives about
 * -0.088, and t=1 gives exactly 1.
 */
namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public class BackEase : EasingFunctionBase
    {
        public float Amplitude = 1.70158f;

        protected override float Function(float t)
        {
            return t*t*((Amplitude + 1)*t - Amplitude);
        }
    }
}
