/*
 * Always reports that it should be shown, but showing it only starts the native plugin's
 * subscription status check and opens no popup. ShowPopUp gets a fresh plugin from the factory on
 * each call.
 */
using Assets.CyneTec.Unity3D.NativePlugins;
using Assets.CyneTec.Unity3D.Popup;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.CreditMessage
{
    #region check subscription

    public class SubscriptionHelper : NotifyHelperBase
    {
        public override bool NeedShowPopUp
        {
            get { return true; }
        }

        #region Init

        public override void Init()
        {
        }

        #endregion Init

        #region ShowPopUp

        public override bool ShowPopUp()
        {
            NativePluginFactory pluginFactory = new NativePluginFactory();
            INativePlugin nativePlugin = pluginFactory.GetNativePlugin();

            nativePlugin.CheckSubscriptionStatus();
            // Returns false because no popup is displayed.
            return false;
        }

        public override void UnloadResoursesIfNotShowed()
        {
        }

        #endregion ShowPopUp
    }

    #endregion check subscription
}
