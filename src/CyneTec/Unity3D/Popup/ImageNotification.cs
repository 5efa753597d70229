/*
 * Builds an image pop-up notification from JSON and shows it on a page. The constructor takes the
 * id and type through NotificationBase and the remaining values from the nested "data" object.
 * Background must be assigned by the caller before Show; otherwise Show only logs the shown event
 * and returns. Show opens a one-button ImagePopUp. The close button just navigates back. The OK
 * button navigates back, records that the notification should not be shown again and asks the
 * native plugin to open FreePackage.
 */
using Assets.CyneTec.Unity3D.NativePlugins;
using Assets.CyneTec.Unity3D.Pages;
using Boomlagoon.JSON;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Popup
{
    public class ImageNotification: NotificationBase
    {
        public ImageNotification(JSONObject jsonData) : base(jsonData)
        {
            Debug.Log("News: Creating image notification id = " + Id);
            var dataObject = jsonData.GetObject("data");
            // Falls back to Id when "prefix" is absent, so the analytics event names become x_{Id}
            // instead.
            Prefix = dataObject.ContainsKey("prefix") ? dataObject.GetString("prefix") : Id;
            FreePackage = dataObject.GetString("free_package");
            PaidPackage = dataObject.GetString("paid_package");
            BackgroundUrl = dataObject.GetString("background_x");
        }
        public string FreePackage { get; set; }

        public string PaidPackage { get; set; }

        public string Prefix { get; set; }

        public string BackgroundUrl { get; set; }

        public Texture Background { get; set; }

        public override void Show(PageBase page)
        {
            Debug.Log("News: Is showing");
            FlurryAgent.Instance.logEvent(string.Format("x_{0} was shown", Prefix));
            if(Background == null) return;

            var popUp = page.CreateImagePopUp();
            popUp.ClosedEvent += OnPopUpClosed;
            popUp.MarginPercent = 5;
            // A count of 1 leaves only YesButton active in ImagePopUp, at half the image width and
            // pinned to the bottom.
            popUp.Init(Background, 1);
            // ImagePopUp reads this flag in Start, so it only takes effect if it is set before
            // Start runs.
            popUp.ShowCloseButton = true;

            var cancelButton = popUp.CloseButton.AddComponent<UIButtonSimple>();

            cancelButton.Click += (sender, args) =>
            {
                Debug.Log(" click on CloseButton");
                FlurryAgent.Instance.logEvent(string.Format("x_{0} was closed", Prefix));
                Assets.CyneTec.Unity3D.Application.ApplicationBase.NavigationController.GoBack();
            };

            var okButton = popUp.YesButton.AddComponent<UIButtonLockable>();
            okButton.UseChildLock = true;
            okButton.ShowBanner = true;
            okButton.Click += (sender, args) =>
            {
                FlurryAgent.Instance.logEvent(string.Format("x_{0} was clicked", Prefix));
                Assets.CyneTec.Unity3D.Application.ApplicationBase.NavigationController.GoBack();
                DoNotShowLater();
                INativePlugin nativePlugin = new NativePluginFactory().GetNativePlugin();
                nativePlugin.ShowOtherApp(FreePackage);
            };
        }
    }
}
