/*
 * Image pop-up whose prefab supplies its widgets and up to four buttons. PopUpWidget is the
 * transform that PopUpBase animates on open and close.
 */
using Assets.CyneTec.Unity3D.Layout;
using Assets.CyneTec.Unity3D.Pages;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Popup
{
	public class SimpleImagePopUp : PopUpBase
	{
        public UIWidget ColoredBackground;
        public UIWidget Foreground;
        public UIButtonSimple YesButton;
        public UIButtonSimple LaterButton;
        public UIButtonSimple CancelButton;
        public UIButtonSimple CancelCrossButton;

        public UIWidget PopUpWidget;
        protected override Transform ObjectForOpenCloseAnimation
        {
            get { return PopUpWidget.transform; }
        }

		/// <summary>
		/// Replaces the base behaviour of disabling every child collider. Only the box colliders of
		/// the four buttons are turned off, and unassigned buttons or buttons without a BoxCollider
		/// are skipped.
		/// </summary>
		protected override void DisableTouches()
		{
			DisableBoxColliderForButton(YesButton);
			DisableBoxColliderForButton(LaterButton);
			DisableBoxColliderForButton(CancelButton);
            DisableBoxColliderForButton(CancelCrossButton);
		}

        private void DisableBoxColliderForButton(UIButtonSimple button)
        {
            if (button != null)
            {
                var collider = button.GetComponent<BoxCollider>();
                if (collider != null)
                {
                    collider.enabled = false;
                }
            }
        }

	}
}
