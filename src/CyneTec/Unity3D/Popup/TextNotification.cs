/*
 * Notification shown as a two-button text pop-up built from JSON. The constructor reads the title,
 * the text and the ok_button and cancel_button objects from "data". Cancel only navigates back and
 * leaves the show-later setting untouched. OK records that the notification should not be shown
 * again, logs the acceptance, navigates back and opens OkAction with Application.OpenURL.
 */
using Assets.CyneTec.Unity3D.Pages;
using Boomlagoon.JSON;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Popup
{
	public class TextNotification : NotificationBase
	{
		public TextNotification(JSONObject jsonData) : base(jsonData)
		{
			var dataObject = jsonData.GetObject("data");
			Title = dataObject.GetString("title");
			Text = dataObject.GetString("text");
			var ok = dataObject.GetObject("ok_button");
			OkText = ok.GetString("text");
			OkAction = ok.GetString("action");
			var cancel = dataObject.GetObject("cancel_button");
			CancelText = cancel.GetString("text");
		}

		

		public string Title { get; private set; }

		public string Text { get; private set; }

		public string OkText { get; private set; }

		public string OkAction { get; private set; }

		public string CancelText { get; private set; }

		public override void Show(PageBase page)
		{
            FlurryAgent.Instance.logEvent(string.Format("TextNotification {0} was shown", Id));
			var popUp = page.CreatePopUp();
			// OnPopUpClosed re-raises PopUpClosed, so listeners on this notification learn when
			// the pop-up raises ClosedEvent.
			popUp.ClosedEvent += OnPopUpClosed;
			popUp.SetTitle(Title);
			popUp.SetMessage(Text);
			popUp.SetButtonsCount(2, false);
			popUp.SetCancelButtonLable(CancelText);
            popUp.SetOkButtonLable(OkText);

		    var cancelButton = popUp.CancelButton.AddComponent<UIButtonSimple>();

			cancelButton.Click += (sender, args) =>
				                      {
					                      Assets.CyneTec.Unity3D.Application.ApplicationBase.NavigationController.GoBack();
				                      };

			var okButton = popUp.OkButton.AddComponent<UIButtonLockable>();
			okButton.UseChildLock = true;
			okButton.ShowBanner = true;
			okButton.Click += (sender, args) =>
				                          {
											  // Stored before navigating back and opening the URL,
											  // so the flag is written before the page closes.
											  DoNotShowLater();
				                          	FlurryAgent.Instance.logEvent(string.Format("TextNotification {0} was accepted", Id));
					                          	Assets.CyneTec.Unity3D.Application.ApplicationBase.NavigationController.GoBack();
					                          	UnityEngine.Application.OpenURL(OkAction);
				                          };
		}
	}
}
