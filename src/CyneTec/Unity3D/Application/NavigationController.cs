using System.Collections;
using System.Collections.Generic;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Application
{
    /// <summary>
    /// The page stack. Pages[0] is the start page and Pages[CurrentPageIndex] the active one;
    /// navigating forward puts a page on top, GoBack takes the top one off. Pop-ups open on the active
    /// page stand above it: GoBack closes the last of them before it leaves the page. Every step is
    /// written to the log, e.g. "navigate: MainMenuPage -> GaragePage".
    /// </summary>
    public class NavigationController
    {
        /// <summary>
        /// Callers may edit the stack directly; they keep CurrentPageIndex on the page they mean to be
        /// active.
        /// </summary>
        public static List<PageBase> Pages = new List<PageBase>();
        public static int CurrentPageIndex;

        /// <summary>
        /// The page on top, or null before the start page is shown.
        /// </summary>
        public PageBase ActivPage()
        {
            return Pages.Count == 0 ? null : Pages[CurrentPageIndex];
        }

        public void NavitageTo(PageBase page)
        {
            NavitageTo(page, null, ApplicationBase.Current.LoadTypeBase);
        }

        public void NavitageTo(PageBase page, ApplicationBase.LoadPage loadPage)
        {
            NavitageTo(page, null, loadPage);
        }

        public void NavitageTo(PageBase page, object arg)
        {
            NavitageTo(page, arg, ApplicationBase.Current.LoadTypeBase);
        }

        /// <summary>
        /// Puts the page on top of the active one; pages above the active one, if a caller left any,
        /// are dropped. The page gets arg in OnNavigatedTo.
        /// </summary>
        public void NavitageTo(PageBase page, object arg, ApplicationBase.LoadPage loadPage)
        {
            PageBase from = ActivPage();
            if (Pages.Count > 0)
            {
                Pages.RemoveRange(CurrentPageIndex + 1, Pages.Count - CurrentPageIndex - 1);
            }

            Pages.Add(page);
            CurrentPageIndex = Pages.Count - 1;
            SwitchPages(from, page, arg, loadPage);
        }

        public void GoBack()
        {
            GoBack(ApplicationBase.Current.LoadTypeBase);
        }

        /// <summary>
        /// Closes the last pop-up of the active page; without one, goes back to the page below, which
        /// gets a null argument. Back from the start page quits the application.
        /// </summary>
        public void GoBack(ApplicationBase.LoadPage loadPage)
        {
            PageBase from = ActivPage();
            if (from == null) return;

            if (from.PopUps.Count > 0)
            {
                // Taken off the list at once, so a second GoBack in a row reaches the next pop-up or
                // page while this one still plays its close animation.
                PopUpBase popUp = from.PopUps[from.PopUps.Count - 1];
                from.PopUps.RemoveAt(from.PopUps.Count - 1);
                Debug.Log("navigate: " + popUp.name + " -> " + from.name);
                popUp.Close(() => UnityEngine.Object.Destroy(popUp.gameObject));
                return;
            }

            if (CurrentPageIndex == 0)
            {
                Debug.Log("navigate: " + from.name + " -> quit");
                UnityEngine.Application.Quit();
                return;
            }

            CurrentPageIndex--;
            Pages.RemoveRange(CurrentPageIndex + 1, Pages.Count - CurrentPageIndex - 1);
            SwitchPages(from, Pages[CurrentPageIndex], null, loadPage);
        }

        /// <summary>
        /// Takes every page but the start page off the stack and shows the start page.
        /// </summary>
        public void GoToStartPage(ApplicationBase.LoadPage loadPage)
        {
            PageBase from = ActivPage();
            if (from == null) return;

            CurrentPageIndex = 0;
            Pages.RemoveRange(1, Pages.Count - 1);
            if (from != Pages[0])
            {
                SwitchPages(from, Pages[0], null, loadPage);
            }
        }

        /// <summary>
        /// The page left gets OnNavigatedFrom and is hidden. The new page is shown and gets
        /// OnNavigatedTo, then both get their Completed calls. With LoadingPage one frame passes, with
        /// no page shown, before the new page appears.
        /// </summary>
        private void SwitchPages(PageBase from, PageBase to, object arg, ApplicationBase.LoadPage loadPage)
        {
            Debug.Log("navigate: " + (from == null ? "-" : from.name) + " -> " + to.name);
            if (from != null)
            {
                from.OnNavigatedFrom();
                from.gameObject.SetActive(false);
            }

            if (loadPage == ApplicationBase.LoadPage.LoadingPage)
            {
                ApplicationBase.Current.StartCoroutine(ShowPageAfterLoading(from, to, arg));
            }
            else
            {
                ShowPage(from, to, arg);
            }
        }

        private IEnumerator ShowPageAfterLoading(PageBase from, PageBase to, object arg)
        {
            yield return null;
            ShowPage(from, to, arg);
        }

        private static void ShowPage(PageBase from, PageBase to, object arg)
        {
            to.gameObject.SetActive(true);
            to.OnNavigatedTo(arg);
            if (from != null)
            {
                from.OnNavigatedFromCompleted();
            }

            to.OnNavigatedToCompleted();
        }
    }
}
