/*
 * Decides whether to show a popup that promotes the all-in-one app, and builds it. Init must run
 * first: it counts how many of this build's other full-version apps are installed, leaving out a
 * fixed ignore list, and checks whether the all-in-one app is installed. NeedShowPopUp combines
 * those results with stored options and a wait of 24 hours since first launch. ShowPopUp then
 * picks a sprite from the installed count and the version and draws the popup. The popup prefab
 * held on ApplicationBase is released when the popup closes or when it is not shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.MoreGames;
using Assets.CyneTec.Unity3D.NativePlugins;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.CreditMessage
{
    public class CreditPopupHelper : NotifyHelperBase
    {
        private readonly INativePlugin _nativePlugin = new NativePluginFactory().GetNativePlugin();
        private uint _fullInstalledAppsCount;
        private bool _allInOneInstalled;

        public override void Init()
        {
            AppData.GetAllApps();
   
            // The Full key of the current build's relation selects each app's full-version store
            // entry below.
            BuildsRelation currentBuildRelation = BuildsRelation.AllBuilds[ApplicationBase.Current.BuildName];

            // Apps whose ShortName appears here are left out of the installed count; allInOne is
            // checked on its own below.
            List<string> ignoreApps = new List<string>()
                                          {
                                              "shapesandcolors",
                                              "professions",
                                              "rescueroby",
                                              "allInOne"
                                          };
            // Apps without a store entry for the full build are dropped first, so the indexer in
            // the Select below always finds its key.
            var allApps =
                AppData.GetAllApps().Where(app => app.StoreDatas.ContainsKey(currentBuildRelation.Full)).ToList();
            allApps.RemoveAll(app => ignoreApps.Contains(app.ShortName));

            List<string> allAppsFullIds =
                allApps.Select(app => app.StoreDatas[currentBuildRelation.Full].Id).ToList();

            _fullInstalledAppsCount = _nativePlugin.CountInstalledApps(allAppsFullIds);
            _allInOneInstalled = _nativePlugin.IsAppInstalled(AppData.GetFullVersionId("allInOne"));

            Debug.Log(string.Format("CreditPopupHelper.Init: Application is installed already (count:{0})",
                                    _fullInstalledAppsCount));
        }

        public override bool ShowPopUp()
        {
            // The count is unsigned, so this is the zero case: there is nothing to promote, and
            // the prefab is released at once.
            if (_fullInstalledAppsCount <= 0)
            {
                UnloadResources();
                return false;
            }
          
            // Builds the sprite name: 2 or more installed apps in a full version give "6_this";
            // exactly 1 in a free version gives "3_other".
            string textCode = string.Format("{0}_{1}", GetCreditCost(), GetAppFullFreeContex());
            DrawPopUp(textCode);

            // Event suffix "1" marks 2 or more installed apps, and "2" marks exactly one.
            string gaSuffix = _fullInstalledAppsCount >= 2 ? "1" : "2";
            FlurryAgent.Instance.logEvent("aio_credit_promo_shown_" + gaSuffix);
            return true;
        }

        private string GetAppFullFreeContex()
        {
            return ApplicationBase.Current.IsFullVersion ? "this" : "other";
        }

        private string GetCreditCost()
        {
            return _fullInstalledAppsCount >= 2? "6" : "3";
        }

        public override bool NeedShowPopUp
        {
            get
            {
                // All four conditions must hold; a first launch 23 hours ago blocks the popup even
                // when the flag is set.
                return !_allInOneInstalled && _fullInstalledAppsCount >= 1 
                                           && ApplicationBase.Options.CreditPopupShowNextTime && DateTime.Now - ApplicationBase.Options.FirstLaunch > TimeSpan.FromHours(24);
            }
        }

        public override void UnloadResoursesIfNotShowed()
        {
            UnloadResources();
        }

        /// <summary>
        /// Clearing the prefab reference lets UnloadUnusedAssets free it; DrawPopUp needs the
        /// prefab, so this runs only after the popup is created or when it won't be.
        /// </summary>
        private static void UnloadResources()
        {
            Application.ApplicationBase.Current.CreditPopupPrefab = null;
            Resources.UnloadUnusedAssets();
        }
        private void DrawPopUp(string textCode)
        {
            FlurryAgent.Instance.logEvent("AIO_credit_popup_shown");
            // Set before the popup appears, so closing or going back needs no handler of its own;
            // a tap on yes overwrites the flag later.
            SetShowNextTimeForCloseOrBack();

          
            SimpleImagePopUp popUp = ApplicationBase.NavigationController.ActivPage()
                       .CreateSimpleImagePopUp(ApplicationBase.Current.CreditPopupPrefab);
            (popUp.Foreground as UISprite).spriteName = textCode;

            popUp.ClosedEvent += () =>
                                     {
                                         OnPopUpClosedEvent();
                                         UnloadResources();
                                     };

            UIButtonLockable yesButton = (UIButtonLockable)popUp.YesButton;
            // Turns on the child lock for the yes button, whose click leaves for another app.
            yesButton.UseChildLock = true;
            yesButton.Click += (sender, args) =>
                                   {
                                        FlurryAgent.Instance.logEvent("AIO_credit_popup_go_tapped");

                                        // A tap on yes stops all later showings.
                                        SetShowNextTimeForOk();

                                        var nativePlugin = new NativePluginFactory().GetNativePlugin();
                                        nativePlugin.ShowOtherApp(AppData.GetFullVersionId("allInOne"));
                                        ApplicationBase.NavigationController.GoBack();
                                        
                                   };

            popUp.CancelButton.Click += (sender, args) => ApplicationBase.NavigationController.GoBack();
        }

        private void SetShowNextTimeForOk()
        {
             ApplicationBase.Options.CreditPopupShowNextTime = false;
        }

        private void SetShowNextTimeForCloseOrBack()
        {
            // Full version: shown at most twice, because the first show sets the count to 1 and
            // keeps the flag true, and the second sets 2 and clears it. Free version: the flag
            // stays true, so the popup can come back.
            if (ApplicationBase.Current.IsFullVersion)
            {
                ApplicationBase.Options.CreditPopupShowCount++;
                ApplicationBase.Options.CreditPopupShowNextTime =
                    !(ApplicationBase.Options.CreditPopupShowCount >= 2);
            }
            else
            {
                ApplicationBase.Options.CreditPopupShowNextTime = true;
            }
        }
    }
}
