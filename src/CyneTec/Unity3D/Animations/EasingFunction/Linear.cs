/*
 * Identity curve; with f(t)=t all four easing modes return t unchanged, e.g. EaseOut gives 1 - (1
 * - t).
 */
namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    public class Linear : EasingFunctionBase
    {
        #region Overrides of EasingFunctionBase

        protected override float Function(float timeProgress)
        {
            return timeProgress;
        }

        #endregion
    }
}
