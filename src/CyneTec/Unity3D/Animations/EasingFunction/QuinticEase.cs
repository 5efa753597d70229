/*
 * Quintic ease t⁵, so t=0.5 gives 0.03125.
 */
namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public class QuinticEase : EasingFunctionBase
    {
        protected override float Function(float t)
        {
            return t*t*t*t*t;
        }
    }
}
