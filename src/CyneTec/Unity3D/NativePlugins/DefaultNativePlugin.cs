/*
 * Implements every native plugin member as a no-op or a fixed answer: country "US", language "en",
 * zero installed apps, and false for the install and promo-code checks.
 */
using System.Collections.Generic;

namespace Assets.CyneTec.Unity3D.NativePlugins
{
    public class DefaultNativePlugin : INativePlugin
    {
        public void Vibrate(long milliseconds)
        {
        }

        public void RunOtherApp(string appId)
        {
        }

        public void RateThisApp()
        {
        }

        public void ShowOtherApp(string appId)
        {
        }

        public void ShowPublisherApps()
        {
            // Forwards a shorter publisher name than the Android plugin does, but the overload it
            // reaches has an empty body, so nothing happens.
            ShowPublisherApps("Fenvilor");
        }

        public void ShowPublisherApps(string publisherName)
        {
        }

        public string Country()
        {
            return "US";
        }

        public string Language()
        {
            return "en";
        }

        public void CheckSubscriptionStatus()
        {
        }

        public bool IsActivatedByPromoCode()
        {
            return false;
        }

        public void ShowPromoCodeActivationDialog()
        {
        }

        public void BuyFullVersion()
        {
        }

        public uint CountInstalledApps(IEnumerable<string> appIds)
        {
            return 0;
        }

        public bool IsAppInstalled(string appId)
        {
            return false;
        }
    }
}
