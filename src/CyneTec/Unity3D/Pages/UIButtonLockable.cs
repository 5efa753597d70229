using System;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.ChildLock;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Pages
{
	/// <summary>
	/// Button that a child lock can guard. With UseChildLock set, a click does nothing by itself: the
	/// button must be held down until the lock is passed, and only then is Click raised, once per
	/// press. With ShowBanner set, a child-lock banner counts the hold down on screen.
	/// </summary>
	public class UIButtonLockable : UIButtonSimple
	{
		#region Properties

		public bool UseChildLock;
		public bool ShowBanner;

		/// <summary>
		/// Where the balloon banner sits, in sizes of the button's widget from its centre.
		/// </summary>
		public Vector2 ChildLockBannerShift;

		/// <summary>
		/// The panel the header banner anchors to; the button's own panel when not set.
		/// </summary>
		public UIPanel ChildLockParentPanel;

		#endregion

		#region Fields

		/// <summary>
		/// The balloon counts 3, 2, 1 at 700 ms steps, so the lock is passed when it would reach 0.
		/// </summary>
		private static readonly TimeSpan ChildLockHoldTime = TimeSpan.FromMilliseconds(2100);

		/// <summary>
		/// One banner serves every lockable button: it is moved to the button pressed last and
		/// destroys itself once it has faded out.
		/// </summary>
		private static UIChildLockBannerBase _banner;
		private static UIButtonLockable _bannerOwner;

		private bool _isHeld;
		private float _heldSeconds;

		#endregion

		#region Auxes methods

		protected virtual void Start()
		{
			if (ChildLockParentPanel == null)
			{
				ChildLockParentPanel = GetComponentInParent<UIPanel>();
			}
		}

		protected virtual void Update()
		{
			if (!_isHeld) return;

			_heldSeconds += Time.deltaTime;
			if (_heldSeconds >= ChildLockHoldTime.TotalSeconds)
			{
				// The banner finishes after the handlers, so a handler that hides and shows the
				// button again does not stop the banner's fade.
				_isHeld = false;
				HandleUsersAction();
				FinishChildLockBanner();
			}
		}

		protected override void OnClick()
		{
			// A guarded button raises Click from Update once the hold is long enough.
			if (!UseChildLock)
			{
				base.OnClick();
			}
		}

		protected override void OnPress(bool isDown)
		{
			base.OnPress(isDown);
			if (!UseChildLock) return;

			if (isDown)
			{
				_isHeld = true;
				_heldSeconds = 0;
				if (ShowBanner)
				{
					ShowChildLockBanner();
				}
			}
			else if (_isHeld)
			{
				ReleaseLock();
			}
		}

		protected override void OnDisable()
		{
			if (_isHeld)
			{
				ReleaseLock();
			}

			base.OnDisable();
		}

		#endregion

		#region Helpers methods

		private void ReleaseLock()
		{
			_isHeld = false;
			FinishChildLockBanner();
		}

		private void FinishChildLockBanner()
		{
			if (_banner != null && _bannerOwner == this)
			{
				_banner.Finish();
			}
		}

		/// <summary>
		/// A new banner is made from the application's ChildLockBannerPrefab and shown; a banner still
		/// on screen is moved to this button or, when it is already here, started again.
		/// </summary>
		private void ShowChildLockBanner()
		{
			if (_banner == null)
			{
				GameObject prefab = ApplicationBase.Current.ChildLockBannerPrefab;
				if (prefab == null) return;

				GameObject bannerObject = NGUITools.AddChild(NGUITools.GetRoot(gameObject), prefab);
				bannerObject.SetActive(true);
				_banner = bannerObject.GetComponent<UIChildLockBannerBase>();
				if (_banner == null) return;

				_bannerOwner = this;
				_banner.Show(this);
			}
			else if (_bannerOwner != this)
			{
				_bannerOwner = this;
				_banner.Reattach(this);
			}
			else
			{
				_banner.Restart(this);
			}
		}

		#endregion
	}
}
