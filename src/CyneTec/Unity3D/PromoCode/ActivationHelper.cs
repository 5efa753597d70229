/*
 * A notify helper that always reports a popup as needed and shows it by opening the native
 * plugin's promo-code dialog. It also holds the popup texts, which are public statics, and builds
 * one-button info popups for the outcome of an activation. The code manager it creates loads its
 * code table when the helper is constructed.
 */
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.NativePlugins;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;

namespace Assets.CyneTec.Unity3D.PromoCode
{
    public class ActivationHelper : NotifyHelperBase
    {
        public static string Title = "Please Activate Your Copy";
        public static string Message = "Activation Code";
        public static string OkText = "Activate";

        public static string InvalidTitle = "Invalid activation code";
        public static string InvalidMessage = "Invalid activation code";
        public static string ExpiredTitle = "Activation code has expired";
        public static string ExpiredMessage = "Activation code has expired";
        public static string CorrectTitle = "Activated successfully!";
        public static string CorrectMessage = "Activated successfully!";
        private readonly ActivationCodeManager _activationManager;

        public ActivationHelper()
        {
            _activationManager = new ActivationCodeManager();
        }

        public override bool NeedShowPopUp
        {
            get { return true; }
        }

        public override void Init()
        {
        }

        public override bool ShowPopUp()
        {
            NativePluginFactory nativePluginFactory = new NativePluginFactory();
            nativePluginFactory.GetNativePlugin().ShowPromoCodeActivationDialog();
            // Returns true as soon as the native dialog is asked to open.
            return true;
        }

        public override void UnloadResoursesIfNotShowed()
        {
        }

        private UIButtonSimple ShowInfoPopUp(string titleMessage, string infoMessage)
        {
            // Open and close animation is switched off only while this popup is created, then
            // switched back on for other popups.
            PopUpBase.AnimateOpenClose = false;
            TextPopUp popup = ApplicationBase.NavigationController.ActivPage().CreatePopUp();
            PopUpBase.AnimateOpenClose = true;
            popup.SetButtonsCount(1, true);
            popup.Depth = 41;
            popup.SetTitle(titleMessage);
            popup.SetMessage(infoMessage);
            popup.SetOkButtonLable("OK");

            return popup.OkButton.GetComponent<UIButtonSimple>();
        }

        private void ShowUnsuccessMessage(string titleMessage, string infoMessage)
        {
            UIButtonSimple okButton = ShowInfoPopUp(titleMessage, infoMessage);
            // After a failed activation, OK goes back one page.
            okButton.Click += (sender, args) => ApplicationBase.NavigationController.GoBack();
        }

        private void ShowSuccessMessage()
        {
            UIButtonSimple okButton = ShowInfoPopUp(CorrectTitle, CorrectMessage);

            okButton.Click += delegate
                {
                    // After a successful activation, OK goes back two pages and turns escape-key
                    // back navigation on again.
                    ApplicationBase.NavigationController.GoBack();
                    ApplicationBase.NavigationController.GoBack();
                    ApplicationBase.Current.BackNavigationByEscape = true;
                };
        }
    }
}
