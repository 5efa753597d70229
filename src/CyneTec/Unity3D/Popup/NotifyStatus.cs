/*
 * Two status values, Optional and Required; Optional is the zero default.
 */
namespace Assets.CyneTec.Unity3D.Popup
{
    public enum NotifyStatus
    {
        Optional,
        Required
    }
}
