/*
 * Quartic ease t⁴, so t=0.5 gives 0.0625.
 */
namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public class QuarticEase : EasingFunctionBase
    {
        protected override float Function(float t)
        {
            return t * t * t * t;
        }

    }
}
