/*
 * Shows a full-screen image advertising another app, or navigates back when there is none to show.
 * PreparePromotion takes the current build's full and free build names and uses GetIds to keep
 * only promos that have store data for one of them. It then asks the native plugin which of those
 * apps are installed. ShowPromotion builds the popup, and every button on it quits the
 * application. Yes and Cancel first record the promo as shown in the options so it is not offered
 * again, while Later leaves it eligible for the next launch.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.MoreGames;
using Assets.CyneTec.Unity3D.NativePlugins;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Popup;

using UnityEngine;

namespace Assets.CyneTec.Unity3D.Promotions
{
    public class PromotionsHelper
    {
        private const string PromosImagesPath = "Promotion/";

        public void PreparePromotion(PageBase pageBase)
        {
            List<string> promoList = ApplicationBase.Current.Promos;
            // The full and free build names for the running build come from this one relation, so
            // both lookups below describe the same product line.
            var buildsRelation = BuildsRelation.AllBuilds[ApplicationBase.Current.BuildName];
            var fullBuildName = buildsRelation.Full;
            var liteBuildName = buildsRelation.Free;

            // Each map goes from promo short name to the store id for that build. A promo with no
            // store data for the build is absent from that map.
            var fullPromos = GetIds(promoList, fullBuildName);
            var litePromos = GetIds(promoList, liteBuildName);

            var allCorrectPromos = new List<string>(fullPromos.Values);
            allCorrectPromos.AddRange(litePromos.Values);

            var nativePlugin = new NativePluginFactory().GetNativePlugin();
            // Promos without store data for either build are left out. A promo counts as installed
            // when either its full or its free version is on the device, so both ids are checked
            // together.
            var notInstalled = promoList.Where(promo => fullPromos.ContainsKey(promo) || litePromos.ContainsKey(promo)).Where(promo =>
            {
                var fullPromoId = AppData.GetFullVersionId(promo);
                var litePromoId = AppData.GetFreeVersionId(promo);
                return nativePlugin.CountInstalledApps(new List<string> { litePromoId, fullPromoId }) == 0;
            }).ToList();


            // The promos are walked in their configured order, and only the first one not yet
            // shown is displayed.
            foreach (string promo in notInstalled)
            {
                if (!ApplicationBase.Options.IsPromoShown(promo))
                {
                    ShowPromotion(pageBase, promo, fullBuildName, liteBuildName);
                    return;
                }
            }

            // This runs only when every candidate is installed or already shown.
            ApplicationBase.NavigationController.GoBack();
        }

        private void ShowPromotion(PageBase pageBase, string promo, string fullBuildName, string liteBuildName)
        {
            // The free build's data is preferred, and the full build's data is used only when the
            // free build has none.
            AppBuildData buildData = AppData.GetAppBuildData(promo, liteBuildName)
                                     ?? AppData.GetAppBuildData(promo, fullBuildName);

            // A non-empty RedirectId takes precedence over Id as the store target that
            // ShowOtherApp opens.
            var promoId = string.IsNullOrEmpty(buildData.RedirectId) ? buildData.Id : buildData.RedirectId;

            var popUp = pageBase.CreateImagePopUp();
            popUp.MarginPercent = 5;

            // The image is a Resources asset named after the promo short name inside the
            // "Promotion/" folder.
            var imageResPath = PromosImagesPath + promo;
            var textureResource = (Texture2D)Resources.Load(imageResPath);
            popUp.Init(textureResource, 3);

            var yesButton = popUp.YesButton.AddComponent<UIButtonLockable>();
            yesButton.UseChildLock = true;
            yesButton.ShowBanner = true;
            yesButton.Click += delegate
                {
                    ApplicationBase.Options.MarkPromoAsShown(promo);
                    new NativePluginFactory().GetNativePlugin().ShowOtherApp(promoId);
                    Debug.Log("quit");
                    UnityEngine.Application.Quit();
                };

            var laterButton = popUp.LaterButton.AddComponent<UIButtonSimple>();
            laterButton.Click += delegate
                {
                    Debug.Log("quit");
                    UnityEngine.Application.Quit();
                };

            var cancelButton = popUp.CancelButton.AddComponent<UIButtonSimple>();
            cancelButton.Click += delegate
                {
                    ApplicationBase.Options.MarkPromoAsShown(promo);
                    Debug.Log("quit");
                    UnityEngine.Application.Quit();
                };
        }

        /// <summary>
        /// Looks up each short name against the first AppData whose ShortName matches and keeps the
        /// store id for buildName. Because Dictionary.Add throws on a repeated key, short names in
        /// the input must be unique.
        /// </summary>
        private static Dictionary<string, string> GetIds(IEnumerable<string> shortNames, string buildName)
        {
            List<AppData> appDatas = AppData.GetAllApps();


            var ids = new Dictionary<string, string>();
            foreach (string shortName in shortNames)
            {
                var appData = appDatas.FirstOrDefault(a=>a.ShortName == shortName);
                if (appData != null && appData.StoreDatas.ContainsKey(buildName))
                {
                    ids.Add(shortName, appData.StoreDatas[buildName].Id);
                }
            }

            return ids;
        }
    }
}
