/*
 * Stands in for native features inside the Unity editor. Most members write a Debug.Log line
 * naming the call and, where there is one, its argument. They then return the same fixed answers
 * as DefaultNativePlugin: "US", "en", zero and false.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.NativePlugins
{
    public class EditorNativePlugin : INativePlugin
    {
        public void Vibrate(long milliseconds)
        {
            Debug.Log("EditorNativePlugin.Vibrate(" + milliseconds + ")");
        }

        public void RateThisApp()
        {
            Debug.Log("EditorNativePlugin.RateThisApp");
        }

        public void RunOtherApp(string appId)
        {
            Debug.Log("EditorNativePlugin.RunOtherApp(" + appId + ")");
        }

        public void ShowOtherApp(string appId)
        {
            Debug.Log("EditorNativePlugin.ShowOtherApp(" + appId + ")");
        }

        public void ShowPublisherApps()
        {
            // Goes through the logging overload, so the log shows the default name Fenvilor.
            ShowPublisherApps("Fenvilor");
        }

        public void ShowPublisherApps(string publisherName)
        {
            Debug.Log("EditorNativePlugin.ShowPublisherApps(" + publisherName + ")");
        }

        public uint CountInstalledApps(IEnumerable<string> appIds)
        {
            // The log text reads GetCountInstalledApps and leaves out the ids; the result is zero
            // for any input.
            Debug.Log("EditorNativePlugin.GetCountInstalledApps");
            return 0;
        }

        public bool IsAppInstalled(string appId)
        {
            Debug.Log("EditorNativePlugin.IsAppInstalled");
            return false;
        }

        public string Country()
        {
            Debug.Log("EditorNativePlugin.Country");
            return "US";
        }

        public string Language()
        {
            Debug.Log("EditorNativePlugin.Language");
            return "en";
        }

        public void CheckSubscriptionStatus()
        {
            Debug.Log("CheckSubscriptionStatus");
        }

        /// <summary>
        /// This member and ShowPromoCodeActivationDialog log nothing, unlike the other members.
        /// </summary>
        public bool IsActivatedByPromoCode()
        {
            return false;
        }

        public void ShowPromoCodeActivationDialog()
        {
        }

        public void BuyFullVersion()
        {
            Debug.Log("BuyFullVersion");
        }
    }
}
