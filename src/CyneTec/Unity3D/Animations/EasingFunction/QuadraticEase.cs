/*
 * Quadratic ease t², so t=0.5 gives 0.25.
 */
namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public class QuadraticEase : EasingFunctionBase
    {
        protected override float Function(float t)
        {
            return t * t ;
        }
    }
}
