/*
 * Decides when to ask the user to rate the app, and shows that popup. NeedShowPopUp becomes true
 * once the app has launched more than three times and the popup has not been marked as shown.
 * ShowPopUp sets that mark before showing anything, and the popup's buttons then adjust it. Init
 * must run before Yes is clicked, because it supplies the native plugin.
 */
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.LocalStorage;
using Assets.CyneTec.Unity3D.NativePlugins;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.RateApplication
{
    public class RateThisAppHelper : NotifyHelperBase
    {
        private INativePlugin _nativePlugin;
        private readonly OptionsProviderBase _options = ApplicationBase.Options;

        public override void Init()
        {
            _nativePlugin = new NativePluginFactory().GetNativePlugin();
        }

        public override bool NeedShowPopUp
        {
            // For example, LaunchCount 4 with the flag false gives true, and LaunchCount 3 gives
            // false.
            get { return !_options.MbRateWasShowed && _options.LaunchCount > 3; }
        }


        public override bool ShowPopUp()
        {
            // The flag is set up front so that leaving the popup without pressing any button still
            // counts as shown.
            _options.MbRateWasShowed = true;
            var rateUsPopUp = ApplicationBase.NavigationController.ActivPage().CreateSimpleImagePopUp(ApplicationBase.Current.RateUsPrefab);

            rateUsPopUp.ClosedEvent += delegate
            {
                UnloadResources();
                OnPopUpClosedEvent();
            };

            // The cast requires the prefab's YesButton to be a UIButtonLockable, and any other
            // type throws InvalidCastException.
            var yesButton = (UIButtonLockable)rateUsPopUp.YesButton;
            yesButton.Click +=
                delegate
                {
                    _nativePlugin.RateThisApp();
                    ApplicationBase.NavigationController.GoBack();
                    _options.MbRateWasShowed = true;
                };

            rateUsPopUp.LaterButton.Click +=
                delegate
                {
                    ApplicationBase.NavigationController.GoBack();
                    // Later clears the flag, so NeedShowPopUp can become true again on a later
                    // check.
                    _options.MbRateWasShowed = false;
                };

            rateUsPopUp.CancelButton.Click +=
                delegate
                {
                    ApplicationBase.NavigationController.GoBack();
                    _options.MbRateWasShowed = true;
                };

            return true;
        }

        public override void UnloadResoursesIfNotShowed()
        {
            UnloadResources();
        }

        private static void UnloadResources()
        {
            // The prefab reference is dropped first so that UnloadUnusedAssets can actually free
            // it.
            ApplicationBase.Current.RateUsPrefab = null;
            Resources.UnloadUnusedAssets();
        }
    }
}
