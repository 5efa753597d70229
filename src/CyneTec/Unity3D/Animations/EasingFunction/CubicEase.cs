/*
 * Cubic ease t³, so t=0.5 gives 0.125.
 */
namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public class CubicEase : EasingFunctionBase
    {
        protected override float Function(float t)
        {
            return t*t*t;
        }
    }
}
