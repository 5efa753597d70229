/*
 * Warns the user when the full version of this app is installed and offers to launch it. The
 * NeedShowPopUp getter asks the native plugin whether the full-version id from AppData is
 * installed. When it is, the getter stores that id in _installedApp. ShowPopUp builds a two-button
 * popup on the active page. Its OK handler reads _installedApp, so the getter must run before that
 * button is clicked. Init seeds the static AppsId list that all instances share.
 */
using System;
using System.Collections.Generic;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.MoreGames;
using Assets.CyneTec.Unity3D.NativePlugins;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.CheckForFull
{
    public class CheckForFullHelper : NotifyHelperBase
    {
        /// <summary>
        /// Created once per helper from the factory; the same plugin answers the install check and
        /// launches the other app.
        /// </summary>
        private readonly INativePlugin _nativePlugin = new NativePluginFactory().GetNativePlugin();
        private string _installedApp;
        /// <summary>
        /// Static and shared by every instance; Init adds the full-version id only while the list
        /// is empty, so repeated Init calls do not add duplicates.
        /// </summary>
        public static readonly List<string> AppsId = new List<string>();

        /// <summary>
        /// These static texts are read when ShowPopUp builds the popup, so they must be replaced
        /// before that call to take effect.
        /// </summary>
        public static string TitleText = "Warning";
        public static string MessageText = "Are you sure you want to open this lite version and not the full one?";
        public static string OkText = "Oops, I meant to open the full version instead";
        public static string CanselText = "Yes";

        #region Base class overrides

        public override bool NeedShowPopUp
        {
            get
            {
                // for this app: check full brother
                string appId;
                appId = AppData.GetFullVersionId();

                // Besides answering, this caches the installed id for the OK handler;
                // _installedApp is only assigned when the app is found.
                if (_nativePlugin.IsAppInstalled(appId))
                {
                    _installedApp = appId;
                    return true;
                }

                return false;
            }
        }

        #region Init

        public override void Init()
        {
            if (AppsId.Count == 0)
            {
                AppsId.Add(AppData.GetFullVersionId());
            }
        }

        #endregion Init

        #region ShowPopUp

        public override bool ShowPopUp()
        {
            TextPopUp newPopup = ApplicationBase.NavigationController.ActivPage().CreatePopUp();
            newPopup.ClosedEvent += OnPopUpClosedEvent;
            newPopup.SetButtonsCount(2, true);
            newPopup.Depth = 40;
            newPopup.SetTitle(TitleText);
            newPopup.SetMessage(MessageText);
            newPopup.SetOkButtonLable(OkText);
            newPopup.SetCancelButtonLable(CanselText);

            // assing action on this
            UIButtonSimple cancelButtonWidget = newPopup.CancelButton.GetComponent<UIButtonSimple>();
            // The Cancel button shows CanselText and only navigates back from the current page.
            cancelButtonWidget.Click += delegate(object sender, EventArgs args)
            {
                ApplicationBase.NavigationController.GoBack();
            };
            UIButtonSimple okButtonWidget = newPopup.OkButton.GetComponent<UIButtonSimple>();
            okButtonWidget.Click += delegate(object sender, EventArgs args)
            {
                // This is empty if the getter never found the full app; in that case the click
                // only logs.
                if (!string.IsNullOrEmpty(_installedApp))
                {
                    Debug.Log("Run other app:" + _installedApp);
                    _nativePlugin.RunOtherApp(_installedApp);
                }
                else
                {
                    Debug.Log("Can not find full version app.");
                }
            };
            // Returns true once the popup is built; clicks are handled later by the delegates
            // above.
            return true;
        }

        public override void UnloadResoursesIfNotShowed()
        {
        }

        #endregion ShowPopUp

        #endregion Base class overrides
    }
}
