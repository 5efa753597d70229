/*
 * Drives the full-version purchase flow and the all-in-one popup. Buy asks the native plugin to
 * open the full-version purchase and registers a callback for the return from the store. That
 * callback may go back one page, and then shows the popup over a chosen page if
 * ShowGetFullVersionAllInOnePopup is set. Cancel either shows the same popup, with GoBack as its
 * close action, or goes back at once. Both popup buttons log a Flurry event and end with GoBack
 * followed by the optional onClose; for the OK button this waits for the return from the store.
 */
using System;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.MoreGames;
using Assets.CyneTec.Unity3D.NativePlugins;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;

namespace Assets.CyneTec.Unity3D.FullVersionHelper
{
    public class FullVersionHelperBase
    {
        /// <summary>
        /// Chooses which page Buy puts the popup on: the page active after the optional GoBack, or
        /// the page one index below the current one, read before GoBack.
        /// </summary>
        public enum PageForAioPopup
        {
            CurrentPage,

            PreviousPage
        }

        /// <summary>
        /// Creates the popup on targetPage, wires its buttons and returns at once. A null onClose
        /// is skipped. When Cancel passes GoBack as onClose, closing the popup calls GoBack twice
        /// in a row.
        /// </summary>
        protected void ShowAllInOneBanner(Action onClose, bool useChildLockOkButton, PageBase targetPage)
        {
            FlurryAgent.Instance.logEvent("aio_popup_shown");
            var aioPopup =
                targetPage.CreateSimpleImagePopUp(
                    ApplicationBase.Current.AllInOnePopUpPrefab);

            var aioPanel = aioPopup.GetComponent<UIPanel>();
            aioPanel.depth = UIPanel.nextUnusedDepth;

            var okButton = aioPopup.YesButton as UIButtonLockable;
            // Buy passes false here and Cancel passes true.
            okButton.UseChildLock = useChildLockOkButton;
            okButton.Click += (o, eventArgs) =>
            {
                FlurryAgent.Instance.logEvent("aio_popup_aio_clicked");
                INativePlugin nativePlugin = (new NativePluginFactory()).GetNativePlugin();
                // The popup stays open while the store is shown; GoBack and onClose run only in
                // the return-from-store callback below.
                nativePlugin.ShowOtherApp(AppData.GetFullVersionId("allInOne"));

                ApplicationBase.Current.SetReturnFromStoreAction(() =>
                {
                    ApplicationBase.NavigationController.GoBack();
                    if (onClose != null)
                        onClose();
                });
            };

            UIButtonSimple closeButton = aioPopup.CancelButton;
            closeButton.Click += (o, eventArgs) =>
            {
                FlurryAgent.Instance.logEvent("aio_popup_closed_clicked");
                ApplicationBase.NavigationController.GoBack();
                if (onClose != null)
                    onClose();
            };
        }

        public void Buy()
        {
            Buy(true, PageForAioPopup.CurrentPage);
        }

        /// <summary>
        /// The store opens first, and all page handling waits for the registered return callback.
        /// Default from Buy(): needGoBack true with CurrentPage.
        /// </summary>
        public virtual void Buy(bool needGoBack, PageForAioPopup pageForAioPopup)
        {
            INativePlugin nativePlugin = (new NativePluginFactory()).GetNativePlugin();
            nativePlugin.BuyFullVersion();
            ApplicationBase.Current.SetReturnFromStoreAction(
                () =>
                {
                    PageBase pageBase = null;
                    // PreviousPage is resolved before GoBack can change the current page.
                    if (pageForAioPopup == PageForAioPopup.PreviousPage)
                        pageBase = GetPreviousPage();
                    // GoBack runs before the current page is read, so the popup appears on top of
                    // whatever page is active afterwards.
                    if (needGoBack)
                        ApplicationBase.NavigationController.GoBack();
                    if (pageForAioPopup == PageForAioPopup.CurrentPage)
                        pageBase = ApplicationBase.NavigationController.ActivPage();
                    if (ApplicationBase.Current.ShowGetFullVersionAllInOnePopup)
                        ShowAllInOneBanner(null, false, pageBase);
                }
            );
        }

        /// <summary>
        /// Returns the page one index below the current one, or the current page when the index is
        /// 0. Example: index 2 gives Pages[1], and index 0 gives Pages[0].
        /// </summary>
        protected PageBase GetPreviousPage()
        {
            PageBase pageBase =
                NavigationController.Pages[NavigationController.CurrentPageIndex];
            if (NavigationController.CurrentPageIndex > 0)
            {
                pageBase =
                    NavigationController.Pages[NavigationController.CurrentPageIndex - 1];
            }
            return pageBase;
        }

        /// <summary>
        /// With the popup flag set, the popup opens on the active page and going back is deferred
        /// until it is closed. Otherwise the method goes back immediately.
        /// </summary>
        public virtual void Cancel()
        {

            if (ApplicationBase.Current.ShowGetFullVersionAllInOnePopup)
            {
                ShowAllInOneBanner(ApplicationBase.NavigationController.GoBack,
                    true, ApplicationBase.NavigationController.ActivPage());
            }
            else
            {
                ApplicationBase.NavigationController.GoBack();
            }
        }
    }
}
