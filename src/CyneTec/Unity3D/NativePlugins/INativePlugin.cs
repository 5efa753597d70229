using System.Collections.Generic;

namespace Assets.CyneTec.Unity3D.NativePlugins
{
    /// <summary>
    /// Device features the app calls through one abstraction so editor and non-Android builds can
    /// substitute no-op or logging versions.
    /// </summary>
    public interface INativePlugin
    {
        void Vibrate(long milliseconds);
        void RunOtherApp(string appId);
        void RateThisApp();
        void ShowOtherApp(string appId);
        void ShowPublisherApps();
        /// <summary>
        /// Builds a store search for this publisher name; the name is used as given.
        /// </summary>
        void ShowPublisherApps(string publisherName);

        string Country();
        string Language();

        void CheckSubscriptionStatus();

        bool IsActivatedByPromoCode();
        void ShowPromoCodeActivationDialog();
        // buy full version in store
        void BuyFullVersion();

        /// <summary>
        /// Get how many apps with same build are installed. Returns how many of the given ids are
        /// installed, so an empty list gives zero.
        /// </summary>
        uint CountInstalledApps(IEnumerable<string> appIds);
        bool IsAppInstalled(string appId);
    }
}
