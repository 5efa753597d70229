/*
 * Declares the banner lifecycle: Show, Reattach and Restart receive the related UIButtonLockable,
 * while Finish takes no argument.
 */
using Assets.CyneTec.Unity3D.Pages;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.ChildLock
{
    public abstract class UIChildLockBannerBase : MonoBehaviour
    {
        public abstract void Show(UIButtonLockable button);
        public abstract void Reattach(UIButtonLockable button);
        public abstract void Restart(UIButtonLockable button);
        public abstract void Finish();
    }
}
