using System.Collections.Generic;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.NativePlugins
{
    /// <summary>
    /// Platform services behind one interface so games call them without knowing the device.
    /// </summary>
    public interface INativePlugin
    {
        void Vibrate(long milliseconds);

        void RateThisApp();

        void RunOtherApp(string appId);

        void ShowOtherApp(string appId);

        void ShowPublisherApps();

        void ShowPublisherApps(string publisherName);
        
        /// <summary>
        /// Returns how many of the given ids are installed, so an empty list gives zero.
        /// </summary>
        uint CountInstalledApps(IEnumerable<string> appIds);

        bool IsAppInstalled(string appId);

        string Country();

        string Language();

        void CheckSubscriptionStatus();

        bool IsActivatedByPromoCode();

        void ShowPromoCodeActivationDialog();

        // buy full version in store
        void BuyFullVersion();
    }
}
