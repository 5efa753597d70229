/*
 * Concrete application object. In Awake it publishes itself as Current, creates the shared
 * MediaPlayer and OptionsProvider, and hands the options to ApplicationBase and NotificationBase
 * before the base initialization runs. Start logs a Flurry event saying whether the free version
 * is installed, but only on the first launch of the full version. Each Update feeds a half-second
 * frame-rate average. The class also offers navigation to the rewards workshop and a full-version
 * promo popup that logs events from its buttons.
 */
using System.Collections.Generic;
using Assets.Classes;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.FullVersionHelper;
using Assets.CyneTec.Unity3D.MoreGames;
using Assets.CyneTec.Unity3D.NativePlugins;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;
using Assets.Scripts.Pages;
using UnityEngine;

namespace Assets.Scripts
{
	public class Application : ApplicationBase
	{
		/// <summary>
		/// These static fields are null until Awake runs.
		/// </summary>
		public static MediaPlayer MediaPlayer;
		public static OptionsProvider AppOptions;

		public RewardsWorkshopPage RewardsWorkshopPage;
		public bool ShowFrameRate;
		public GameObject FullVersionImagePopUpPrefab;

		private float timeleft = 0.5f; // Left time for current interval
		private float updateInterval = 0.5f;
		private float accum; // FPS accumulated over the interval
		private int frames;

		protected override void Awake()
		{
			Debug.Log("Application: Awake");

			Current = this;
			// The MediaPlayer is created before the options exist. Its constructor only sets up
			// the background source, and EnableBackgroundMusic reads Options later.
			MediaPlayer = new MediaPlayer(gameObject, "Sounds/");
			AppOptions = new OptionsProvider();
			Assets.CyneTec.Unity3D.Application.ApplicationBase.Options = AppOptions;
			NotificationBase.Options = AppOptions;
			FullVersionHelper = new FullVersionHelperBase();
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();

			// This branch runs only when LaunchCount is exactly 1.
			if (IsFullVersion && Options.LaunchCount == 1)
			{
				INativePlugin nativePlugin = new NativePluginFactory().GetNativePlugin();
				var appLiteVersionIds = new List<string>();
				appLiteVersionIds.Add(AppData.GetFreeVersionId(Current.ShortName));
				// The list holds only the free version's id, derived from ShortName, so the count
				// is 0 or more of that single app.
				uint installedVersionCount = nativePlugin.CountInstalledApps(appLiteVersionIds);

				if (installedVersionCount > 0)
				{
					FlurryAgent.Instance.logEvent("paid_version_from_lite");
				}
				else
				{
					FlurryAgent.Instance.logEvent("paid_version_not_from_lite");
				}
			}
		}

		protected override void Update()
		{
			CalculateAndShowFrameRate();
			base.Update();
		}

		public void ShowWorkshopPage(object activity)
		{
			NavigationController.NavitageTo(RewardsWorkshopPage, activity, LoadPage.LoadingPage);
		}

		/// <summary>
		/// Each frame adds timeScale / deltaTime. At the end of every 0.5 s interval, the sum
		/// divided by the frame count is shown when ShowFrameRate is set, and the counters reset.
		/// For example, 30 frames of 1/60 s at timeScale 1 sum to 1800, and 1800 / 30 gives 60.00.
		/// Counting continues even when the display is off.
		/// </summary>
		private void CalculateAndShowFrameRate()
		{
			timeleft -= Time.deltaTime;
			accum += Time.timeScale / Time.deltaTime;
			++frames;

			// Interval ended - update GUI text and start new interval
			if (timeleft <= 0.0)
			{
				if (ShowFrameRate)
				{
					NGUIDebug.Log("FPS = " + (accum / frames).ToString("f2"));
				}

				timeleft = updateInterval;
				accum = 0.0f;
				frames = 0;
			}
		}

		public void ShowFullVersionPromo(PageBase targetPage)
		{
			FlurryAgent.Instance.logEvent("paid_promo_shown");

			// The static flag is switched off only while this popup is created, so it appears
			// without animation and later popups still animate.
			PopUpBase.AnimateOpenClose = false;
			var promoPopup = targetPage.CreateSimpleImagePopUp(FullVersionImagePopUpPrefab);
			PopUpBase.AnimateOpenClose = true;

			// The cast throws if the prefab's yes button is not a UIButtonLockable.
			var promoPopupOkButton = (UIButtonLockable)promoPopup.YesButton;
			promoPopupOkButton.UseChildLock = true;
			promoPopupOkButton.Click += (o, eventArgs) =>
			{
				FlurryAgent.Instance.logEvent("paid_promo_yes_clicked");
				FullVersionHelper.Buy();
			};

			promoPopup.CancelButton.Click += (o, eventArgs) =>
			{
				FlurryAgent.Instance.logEvent("paid_promo_cancel_clicked");
				FullVersionHelper.Cancel();
			};

			// The cross button logs the same event as the cancel button and also calls Cancel.
			promoPopup.CancelCrossButton.Click += (sender, args) =>
			{
				FlurryAgent.Instance.logEvent("paid_promo_cancel_clicked");
				FullVersionHelper.Cancel();
			};

			UIPanel promoPopupPanel = promoPopup.GetComponent<UIPanel>();
			// nextUnusedDepth puts the popup panel above the existing panels.
			promoPopupPanel.depth = UIPanel.nextUnusedDepth;
			promoPopupPanel.alpha = 1;
		}
	}
}
