/*
 * Carries out native requests on Android by calling named Java methods on the current Unity
 * activity, which the constructor fetches once from the UnityPlayer class. Most methods do
 * nothing, or return 0, false or null, when that activity reference is null; ShowPublisherApps
 * skips the check and opens a market search URL through Unity. Rating, showing another app and
 * buying the full version all pass through ShowAppForCurrentStore. That method turns the running
 * build name into a Java store-opening method through a fixed map, so the store page opened
 * depends on the build.
 */
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.MoreGames;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Assets.CyneTec.Unity3D.NativePlugins
{
    public class AndroidNativePlugin : INativePlugin
    {
        private readonly AndroidJavaObject _currentActivity;

        /// <summary>
        /// Maps a build name to the Java method that opens a store page; several builds share one
        /// method. A build name not listed here makes the lookup in ShowAppForCurrentStore throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, string> _buildStoreMap;

        public AndroidNativePlugin()
        {
            _buildStoreMap = new Dictionary<string, string>
            {
                {"googlePlayFull", "openAppInGooglePlay"},
                {"googlePlayFree", "openAppInGooglePlay"},
                {"nookFull", "openAppInNookStore"}, 
                {"nookFree", "openAppInNookStore"},
                {"amazonFull", "openAppInAmazonStore" },
                {"amazonFree", "openAppInAmazonStore" },
                {"samsungFull", "openAppInSamsungStore" },
                {"fuhuFull", "openAppInFuhuStore" },
                {"fuhuFree", "openAppInFuhuStore" },
            };

            // The using block disposes only the Java class wrapper; the activity object read from
            // its static currentActivity field stays held in _currentActivity for the plugin's
            // lifetime.
            using (var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                _currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        public void Vibrate(long milliseconds)
        {
            if (_currentActivity != null)
            {
                _currentActivity.Call("vibrate", milliseconds);
            }
        }

        public void RateThisApp()
        {
            if (_currentActivity != null)
            {
                // Passes this app's own id, so the store page opened is the running app's own
                // listing.
                ShowAppForCurrentStore(AppData.GetId());
            }
        }

        public void RunOtherApp(string appId)
        {
            if (_currentActivity != null)
            {
                // Unlike ShowOtherApp, this calls one fixed Java method and does not consult the
                // build-to-store map.
                _currentActivity.Call("startAnotherAppAndFinishCurrent", appId);
            }
        }

        public void ShowOtherApp(string appId)
        {
            if (_currentActivity != null)
            {
                ShowAppForCurrentStore(appId);
            }
        }

        public void ShowPublisherApps()
        {
            ShowPublisherApps("Fenvilor Educational Games for Kids");
        }

        public void ShowPublisherApps(string publisherName)
        {
            // string.Format inserts the name as given, so the default overload produces
            // pub:Fenvilor Educational Games for Kids, spaces included.
            var url = string.Format("market://search?q=pub:{0}", publisherName);
            UnityEngine.Application.OpenURL(url);
        }

        public uint CountInstalledApps(IEnumerable<string> appIds)
        {
            if (_currentActivity != null)
            {
                // The ids are wrapped in an object array so the whole string array reaches Java as
                // one argument instead of being spread as separate params values; an empty
                // sequence sends an empty array.
                return (uint)_currentActivity.Call<int>("getNumberOfInstalledApps", new object[] { appIds.ToArray() });
            }

            return 0;
        }

        public bool IsAppInstalled(string appId)
        {
            if (_currentActivity != null)
            {
                return _currentActivity.Call<bool>("isInstalled", appId);
            }

            return false;
        }

        public string Country()
        {
            if (_currentActivity != null)
            {
                return _currentActivity.Call<string>("getCountry");
            }

            return null;
        }

        public string Language()
        {
            if (_currentActivity != null)
            {
                return _currentActivity.Call<string>("getLanguage");
            }

            return null;
        }

        public void CheckSubscriptionStatus()
        {
            if (_currentActivity != null)
            {
                _currentActivity.Call("checkSubscriptionStatus");
            }
        }

        public bool IsActivatedByPromoCode()
        {
            if (_currentActivity != null)
            {
                return _currentActivity.Call<bool>("isActivatedByPromoCode");
            }

            return false;
        }

        public void ShowPromoCodeActivationDialog()
        {
            if (_currentActivity != null)
            {
                _currentActivity.Call("showPromoCodeActivationDialog");
            }
        }

        public void BuyFullVersion()
        {
            ShowOtherApp(AppData.GetFullVersionId());
        }

        private void ShowAppForCurrentStore(string appId)
        {
            // The build name must be a key of _buildStoreMap, for example amazonFree selects
            // openAppInAmazonStore. Every caller checks _currentActivity first, and this method
            // relies on that.
            var build = ApplicationBase.Current.BuildName;
            var methodName = _buildStoreMap[build];
            _currentActivity.Call(methodName, appId);
        }
    }
}
