using System;
using System.Collections.Generic;
using Assets.CyneTec.Unity3D.CheckForFull;
using Assets.CyneTec.Unity3D.CreditMessage;
using Assets.CyneTec.Unity3D.FullVersionHelper;
using Assets.CyneTec.Unity3D.LocalStorage;
using Assets.CyneTec.Unity3D.MoreGames;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;
using Assets.CyneTec.Unity3D.PromoCode;
using Assets.CyneTec.Unity3D.Promotions;
using Assets.CyneTec.Unity3D.RateApplication;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Application
{
    /// <summary>
    /// The application object of the scene. A subclass sets Current and Options in its Awake before
    /// it calls this Awake. At start every page of the scene but StartPage is hidden and StartPage is
    /// shown as the first page of the stack.
    /// </summary>
    public class ApplicationBase : MonoBehaviour
    {
        /// <summary>
        /// How a navigation switches pages.
        /// </summary>
        public enum LoadPage
        {
            /// <summary>
            /// The new page is shown in the same frame.
            /// </summary>
            Immediately,

            /// <summary>
            /// One loading frame passes, with no page shown, before the new page appears.
            /// </summary>
            LoadingPage
        }

        public static ApplicationBase Current;
        public static OptionsProviderBase Options;
        public static NavigationController NavigationController = new NavigationController();

        #region Inspector

        /// <summary>
        /// The app's name in the AppsData resource, and its store build there, e.g.
        /// "googlePlayFree".
        /// </summary>
        public string ShortName;
        public string BuildName;

        public PageBase StartPage;
        public LoadPage LoadTypeBase;
        public bool LoadBytes;
        public bool ShowExternalLinks = true;
        public bool ShowGetFullVersionAllInOnePopup;
        public bool BackNavigationByEscape = true;

        /// <summary>
        /// Short names of the apps that Escape on the start page promotes before the application
        /// quits.
        /// </summary>
        public List<string> Promos = new List<string>();

        public GameObject TextPopUpPrefab;
        public GameObject ImagePopUpPrefab;
        public GameObject AllInOnePopUpPrefab;
        public GameObject CreditPopupPrefab;
        public GameObject RateUsPrefab;
        public GameObject MoreGamesPrefab;
        public GameObject ChildLockBannerPrefab;

        #endregion

        private Action _returnFromStoreAction;

        public FullVersionHelperBase FullVersionHelper { get; set; }

        public PromoNotifyManager PromoNotifyManager { get; private set; }

        /// <summary>
        /// True only when BuildName is the full build of its pair in the AppsData build relations.
        /// A free build stays free: the full version is another app in the store.
        /// </summary>
        public bool IsFullVersion
        {
            get
            {
                // The relations are filled while the catalogue is read.
                if (BuildsRelation.AllBuilds.Count == 0)
                    AppData.GetAllApps();

                BuildsRelation relation;
                return !string.IsNullOrEmpty(BuildName)
                       && BuildsRelation.AllBuilds.TryGetValue(BuildName, out relation)
                       && relation.Full == BuildName;
            }
        }

        /// <summary>
        /// Runs once, the next time the player comes back to the application (from the store).
        /// </summary>
        public void SetReturnFromStoreAction(Action action)
        {
            _returnFromStoreAction = action;
        }

        protected virtual void Awake()
        {
            NavigationController.Pages.Clear();
            NavigationController.CurrentPageIndex = 0;

            Options.LaunchCount++;
            if (Options.LaunchCount == 1)
            {
                Options.FirstLaunch = DateTime.Now;
            }
        }

        protected virtual void Start()
        {
            CreatePromoNotifyManager();

            foreach (var page in FindObjectsOfType<PageBase>())
            {
                if (page != StartPage)
                {
                    page.gameObject.SetActive(false);
                }
            }

            NavigationController.NavitageTo(StartPage, null, LoadPage.Immediately);
        }

        protected virtual void Update()
        {
            if (BackNavigationByEscape && UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                GoBackByEscape();
            }
        }

        /// <summary>
        /// On the start page, with nothing open on it, the promotions get their turn before the
        /// application quits; elsewhere Escape goes back.
        /// </summary>
        private void GoBackByEscape()
        {
            PageBase page = NavigationController.ActivPage();
            if (NavigationController.CurrentPageIndex == 0 && page.PopUps.Count == 0 && Promos.Count > 0)
            {
                new PromotionsHelper().PreparePromotion(page);
            }
            else
            {
                NavigationController.GoBack(LoadTypeBase);
            }
        }

        /// <summary>
        /// The helpers whose pop-ups the game menu shows, highest priority first. The activation
        /// dialog goes last, as nothing reports when the native dialog closes.
        /// </summary>
        private void CreatePromoNotifyManager()
        {
            PromoNotifyManager = new PromoNotifyManager();
            if (!IsFullVersion)
                PromoNotifyManager.Add(new CheckForFullHelper { Priority = 3 });
            if (RateUsPrefab != null)
                PromoNotifyManager.Add(new RateThisAppHelper { Priority = 5 });
            if (CreditPopupPrefab != null)
                PromoNotifyManager.Add(new CreditPopupHelper { Priority = 4 });
            PromoNotifyManager.Add(new SubscriptionHelper { Priority = 2 });
            if (!Options.IsActivated)
                PromoNotifyManager.Add(new ActivationHelper { Priority = 1 });
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus || _returnFromStoreAction == null) return;

            var action = _returnFromStoreAction;
            _returnFromStoreAction = null;
            action();
        }
    }
}
