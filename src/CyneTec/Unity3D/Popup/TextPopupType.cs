/*
 * Two pop-up layouts with no set values, so FullScreenPopup is 0 and CenteredPopup 1.
 */
namespace Assets.CyneTec.Unity3D.Popup
{
    // for analytics.
    public enum TextPopupType
    {
        FullScreenPopup,
        CenteredPopup
    }
}
