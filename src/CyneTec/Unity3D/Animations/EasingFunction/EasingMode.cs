namespace Assets.CyneTec.Unity3D.Animations.EasingFunction
{
    /// <summary>
    /// Which end of the curve the easing applies to; the order of values is the order callers may
    /// store.
    /// </summary>
    public enum EasingMode
    {
        /// <summary>
        /// The easing function starts virtually stopped and ends quickly.
        /// </summary>
        EaseIn,
        /// <summary>
        /// The easing function starts quickly and then decelerates to a smooth stop.
        /// </summary>
        EaseOut,
        /// <summary>
        /// The easing function starts slowly, then speeds up, and then slows down again.
        /// </summary>
        EaseInOut,
        /// <summary>
        /// The easing Function starts quickly, then slows down, the speeds up, and finally slows down.
        /// </summary>
        EaseOutIn
    };
}
