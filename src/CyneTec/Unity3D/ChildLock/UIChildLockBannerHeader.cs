/*
 * Shows a header banner anchored to a button's panel, scales its content to fit, and fades it out
 * and destroys it after Finish. Awake caches the UIPanel, creates the hide timer, stretches the
 * background and builds the fade storyboard. Start keeps both panels transparent for 100 ms.
 * Finish starts the timer, whose tick starts the storyboard. When the storyboard completes, the
 * whole game object is deactivated and destroyed. Restart rebuilds the storyboard, which cancels
 * any fade in progress.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.ChildLock
{
    public class UIChildLockBannerHeader : UIChildLockBannerBase
    {
        /// <summary>
        /// This is read only in Awake to set the timer interval, so later changes have no effect.
        /// </summary>
        public int MillisecondsBeforeHide = 500;
        public UIPanel ContentPanel;
        public UIWidget BackgroundWidget;

        private Storyboard _storyboard;
        private DispatcherTimer _timerForHide;
        private UIPanel _myPanel;

        /// <summary>
        /// Reference size whose aspect ratio, 800/72 ≈ 11.1, Update compares with the live
        /// background.
        /// </summary>
        public Vector2 BackgroundWidgetSizeInStdScreen = new Vector2(800, 72);

        private void Awake()
        {
            _myPanel = gameObject.GetComponent<UIPanel>();
            if (_myPanel == null)
            {
                Debug.LogError("UIChildLockBanner: UIPanel must be on the prefab!");
                // Returning here leaves the timer and storyboard uncreated.
                return;
            }
            
            _timerForHide = gameObject.GetComponent<DispatcherTimer>() ?? gameObject.AddComponent<DispatcherTimer>();
            _timerForHide.Interval = new TimeSpan(0, 0, 0, 0, MillisecondsBeforeHide);
            // The tick fires once: it starts the fade and stops its own timer.
            _timerForHide.Tick += delegate(object sender, EventArgs e)
            {
                _storyboard.Begin();
                _timerForHide.Stop();
            };

            // установим размеры background
            UIStretch backgroundStretch =
                               BackgroundWidget.GetComponent<UIStretch>() ?? BackgroundWidget.gameObject.AddComponent<UIStretch>();

            backgroundStretch.style = UIStretch.Style.Both;
            // The background is stretched to full width, with a height of 15% of the screen in
            // landscape or 25% in portrait.
            backgroundStretch.relativeSize = new Vector2(1, Screen.width > Screen.height ? 0.15f : 0.25f);
            ReNewHideAnimation();
        }

        void Start()
        {
            // Both panels stay invisible until the one-shot 100 ms timer restores alpha and
            // destroys its own component.
            _myPanel.alpha = ContentPanel.alpha = 0;
            DispatcherTimer dt = gameObject.AddComponent<DispatcherTimer>();
            dt.Interval = new TimeSpan(0, 0, 0, 0, 100);
            dt.Tick += (sender, args) =>
            {
                _myPanel.alpha = ContentPanel.alpha = 1;
                dt.Stop();
                Destroy(dt);
            };
            dt.Begin();
        }

        private void Update()
        {

            //масштабируем контент из расчёта с какой стороны меньше
            float proportionStdScreen = BackgroundWidgetSizeInStdScreen.x / BackgroundWidgetSizeInStdScreen.y;
            float proportionCurScreen = (float)BackgroundWidget.width / BackgroundWidget.height;
            float scale;

            // Scales by the limiting side. Example: a 1600x100 background (ratio 16) is wider than
            // standard, so scale = 100/72 ≈ 1.39. An 800x144 background (ratio 5.6) gives scale =
            // 800/800 = 1.
            if (proportionCurScreen > proportionStdScreen)
            { 
              scale = (float)BackgroundWidget.height / BackgroundWidgetSizeInStdScreen.y;
            }
            else
            {
              scale = (float)BackgroundWidget.width / BackgroundWidgetSizeInStdScreen.x;
            }
             
             // The two-argument Vector3 constructor sets z to 0.
             ContentPanel.transform.localScale = new Vector3(scale, scale);
        }

        public override void Show(UIButtonLockable button)
        {
            SetSizeAndVisible();
            // Requires a UIAnchor on this object; the banner is anchored to the button's
            // ChildLockParentPanel.
            GetComponent<UIAnchor>().container = button.ChildLockParentPanel.gameObject;
            Restart(button);
        }

        public override void Reattach(UIButtonLockable button)
        {
            Restart(button);
        }

        public override void Restart(UIButtonLockable button)
        {
            // Brings the banner to the front, reactivates it and rebuilds the fade, which cancels
            // any pending hide.
            SetSizeAndVisible();
            NGUITools.SetActive(gameObject, true);
            ReNewHideAnimation();
        }

        public override void Finish()
        {
            _timerForHide.Begin();
        }

        private void SetSizeAndVisible()
        {
            // Fetches the panel if Awake has not cached it yet.
            if (_myPanel == null)
            {
                _myPanel = gameObject.GetComponent<UIPanel>();
            }
            // Depths come from UIPanel.nextUnusedDepth so the banner draws above the panels
            // already present.
            _myPanel.depth = UIPanel.nextUnusedDepth;
            ContentPanel.depth = UIPanel.nextUnusedDepth;
            _myPanel.alpha = 1;
            ContentPanel.alpha = 1;
        }

        private void ReNewHideAnimation()
        {
            // Unity's bool conversion is false for a null or destroyed component, so a first call
            // skips Stop.
            if (_storyboard)
            {
                _storyboard.Stop();
            }
            _myPanel.alpha = 1;
            ContentPanel.alpha = 1;
            _timerForHide.Stop();

            // The fade starts at alpha 1 and lasts one second; each Tick writes the value to both
            // panels.
            DoubleAnimation hideAnimation = new DoubleAnimation { From = 1, Duration = TimeSpan.FromSeconds(1) };
            hideAnimation.Tick += delegate(object value)
            {
                float newAlpha = (float)value;
                ContentPanel.alpha = newAlpha;
                _myPanel.alpha = newAlpha;
            };
            // A new Storyboard component is added on each call and becomes the one the hide timer
            // starts.
            _storyboard = gameObject.AddComponent<Storyboard>();
            _storyboard.Children.Add(hideAnimation);
            _storyboard.Completed += delegate(object sender, EventArgs e)
            {
                _storyboard.Stop();
                NGUITools.SetActive(gameObject, false);
                // The banner object is destroyed, so it cannot be shown again after fading.
                Destroy(gameObject);
            };
        }
    }
}
