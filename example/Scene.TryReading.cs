// The try-reading page's scene part: the heads layout (the skateboard with three letters, four head corners)
// and the helmets layout (the skateboard that rolls, four helmet corners), each corner fading on its
// manager's widget and showing its picture on its first child, and the tap hand hint in a holder it moves.
using System.Reflection;
using Assets.CyneTec.Unity3D.HandHint.Tap;
using Assets.Models;
using Assets.Scripts.Models.TryReading;
using Assets.Scripts.Pages;
using UnityEngine;

namespace Example
{
    public static partial class Scene
    {
        static partial void BuildTryReading(GameObject root)
        {
            var page = Get<TryReadingPage>();
            Counts["HeadsLayout.Letters"] = 3;
            page.HeadsLayout = Child(page.gameObject, "HeadsLayout").AddComponent<HeadsLayout>();
            page.HeadsLayout.CornersManager = TryReadingCorners(page.HeadsLayout.gameObject, "head");
            var helmets = Child(page.gameObject, "HelmetsLayout");
            helmets.SetActive(false);
            page.HelmetsLayout = helmets.AddComponent<Assets.Scripts.Models.TryReading.HelmetsLayout>();
            page.HelmetsLayout.CornersManager = TryReadingCorners(helmets, "helmet");
            page.TapHandHint = Hand<TapHandHint>(page.gameObject, "TapHandHint");
        }

        /// <summary>Four corner buttons in the screen's corners, each with its picture on its first child.</summary>
        private static CornersManager TryReadingCorners(GameObject layout, string picture)
        {
            var manager = Child(layout, "CornersManager").AddComponent<CornersManager>();
            manager.gameObject.AddComponent<UIWidget>();
            manager.CornerButtons = new UICornerAnswer[4];
            for (int i = 0; i < manager.CornerButtons.Length; i++)
            {
                var corner = Child(manager.gameObject, "CornerButtons" + i);
                corner.transform.localPosition = new Vector3(i % 2 == 0 ? -500 : 500, i < 2 ? 250 : -250);
                corner.AddComponent<BoxCollider>();
                Child(corner, "Image").AddComponent<UISprite>().spriteName = picture;
                manager.CornerButtons[i] = corner.AddComponent<UICornerAnswer>();
            }
            return manager;
        }

        static partial void ArrangeTryReading(GameObject root)
        {
            var page = Get<TryReadingPage>();
            typeof(RewardablePageBase).GetField("PassedLevelsForReward", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, 3);
            page.HeadsLayout.SkateTexture.transform.localPosition = new Vector3(0, -100);
            page.HeadsLayout.SkateTexture.mainTexture = Resources.Load<Texture2D>("Images/_TryReading/skateboard");
            page.HelmetsLayout.SkateTexture.width = 400;
        }
    }
}
