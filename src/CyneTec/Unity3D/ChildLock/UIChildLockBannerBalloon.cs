/*
 * Shows a child-lock balloon next to a lockable button. The balloon is parented to the button,
 * scaled to the screen width, and turned to one of four corner layouts, and it counts down 3-2-1
 * while the button zooms to 1.15. Show, which Reattach and Restart also reach, draws the balloon,
 * starts the countdown and the zoom-in, and builds a fade without starting it. Finish must come
 * after a Show: it stops the countdown, zooms the button back to 1 and starts a delay timer whose
 * tick begins the fade. When the fade completes, the balloon destroys its own game object, and
 * OnDestroy gives the button back the scale captured in Show.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Timer;
using Assets.CyneTec.Unity3D.Pages;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.ChildLock
{
    public class UIChildLockBannerBalloon : UIChildLockBannerBase
    {
        public Transform Background;
        public Transform Text;
        public UISprite Seconds;
        public UISprite Suffix;

        /// <summary>
        /// Delay between Finish and the start of the fade; Awake reads it once into the timer
        /// interval, so a change after Awake has no effect.
        /// </summary>
        public int MillisecondsBeforeHide = 2000;
        /// <summary>
        /// Reference values for sizing: on a 960-pixel-wide screen the balloon gets scale 0.7, and
        /// the scale grows in proportion to Screen.width (see DrawBanner).
        /// </summary>
        public Vector2 DefaultScreenSize = new Vector2(960, 540);
        public Vector2 DefaultLocalScale = new Vector3(0.7f, 0.7f);

        private UIPanel _panel;
        private DispatcherTimer _timerBeforeHide;
        private Storyboard _scalingStoryboard;
        private Storyboard _hideStoryboard;
        private UIButtonLockable _currentButton;
        private Vector3 _initScaleOfButton;
        private DispatcherTimer _countdownTimer;
        /// <summary>
        /// Set by the corner layout: returns the button edge the balloon is pinned to vertically,
        /// the bottom edge for buttons in the upper half and the top edge for the lower half.
        /// </summary>
        private Func<UIWidget, float> _getYPosition;

        private void Awake()
        {
            _panel = GetComponent<UIPanel>();
            // Without a panel the method returns before the hide timer is created, and later
            // methods use both.
            if (_panel == null)
            {
                Debug.LogError("UIChildLockBannerBalloon.Awake() - No panel attached");
                return;
            }
            _panel.alpha = 1f;

            _timerBeforeHide = gameObject.GetComponent<DispatcherTimer>() ?? gameObject.AddComponent<DispatcherTimer>();
            _timerBeforeHide.Interval = new TimeSpan(0, 0, 0, 0, MillisecondsBeforeHide);
            _timerBeforeHide.DestroyOnDisable = false;
            // One-shot behaviour: the tick starts the fade built by the latest CreateHideAnimation
            // and then stops the timer.
            _timerBeforeHide.Tick += (sender, e) =>
                                         {
                                             _hideStoryboard.Begin();
                                             _timerBeforeHide.Stop();
                                         };
        }

        /// <summary>
        /// Runs when Kill destroys the balloon; this replaces the 1.0 scale that the zoom-out
        /// leaves with the scale captured in Show.
        /// </summary>
        public void OnDestroy()
        {
            if (_currentButton != null)
            {
                _currentButton.transform.localScale = _initScaleOfButton;
            }
        }

        public override void Show(UIButtonLockable button)
        {
            // This is captured before the first zoom-in changes the button scale, and OnDestroy
            // restores it; a repeated Show on the same button keeps the scale captured first, and a
            // move to another button gives the one left its scale back.
            if (button != _currentButton)
            {
                if (_currentButton != null)
                {
                    _currentButton.transform.localScale = _initScaleOfButton;
                }
                _initScaleOfButton = button.transform.localScale;
            }
            _currentButton = button;
            DrawBanner(button);
            StartCountdownSeconds();
            AnimateScaling(button.gameObject.transform, zoomIn: true);
            // The fade is only built here; it starts when the hide timer fires after Finish.
            CreateHideAnimation();
        }

        /// <summary>
        /// Reattach and Restart both rerun the full Show, so the countdown restarts at 3 and any
        /// pending fade is cancelled.
        /// </summary>
        public override void Reattach(UIButtonLockable button)
        {
            Show(button);
        }

        public override void Restart(UIButtonLockable button)
        {
            Show(button);
        }

        private void DrawBanner(UIButtonLockable button)
        {
            // Parenting comes first because the scale below divides by the new parent's
            // lossyScale, and the balloon then moves with the button.
            gameObject.transform.parent = button.gameObject.transform;

            // Cancels the parent's world scale and applies the NGUI root's scale, so the balloon's
            // size depends only on screen width. With Screen.width 1920 and parent lossyScale.x
            // equal to the root localScale.x, the scale is 1920 × 0.7 / 960 = 1.4; at 960 pixels
            // it is 0.7.
            float widthToRootRation = (1 / DefaultScreenSize.x * DefaultLocalScale.x / transform.parent.transform.lossyScale.x) * NGUITools.GetRoot(gameObject).transform.localScale.x ;
            gameObject.transform.localScale = Vector2.one * (float) Screen.width * widthToRootRation;

            // Taking the next unused depth draws the balloon above the panels that already exist;
            // alpha is reset in case an earlier fade lowered it.
            _panel.depth = UIPanel.nextUnusedDepth;
            _panel.alpha = 1f;

            // The corner is chosen from the sign of the button's world position, with 0 counted as
            // right or top; a button at (−0.8, −0.3) selects MakeLeftBottom.
            if (button.transform.position.x >= 0)
            {
                if (button.transform.position.y >= 0)
                {
                    MakeRightTop();
                }
                else
                {
                    MakeRightBottom();
                }
            }
            else
            {
                if (button.transform.position.y >= 0)
                {
                    MakeLeftTop();
                }
                else
                {
                    MakeLeftBottom();
                }
            }

            UIWidget buttonWidget = button.GetComponent<UIWidget>();
            // Uses NGUI world corners 0 (bottom-left), 1 (top-left) and 3 (bottom-right) to get
            // the button's world width and height.
            Vector2 widgetSize = new Vector2(buttonWidget.worldCorners[3].x - buttonWidget.worldCorners[0].x, buttonWidget.worldCorners[1].y - buttonWidget.worldCorners[0].y);
            // Button centre plus a shift measured in button widths: corner 0 at x −1 with width
            // 0.4 gives a centre of −0.8, and a shift.x of 0.5 moves it to −0.6.
            float xPosition = widgetSize.x/2 + buttonWidget.worldCorners[0].x + button.ChildLockBannerShift.x*widgetSize.x;
            // The vertical edge comes from the layout's _getYPosition and is shifted in button
            // heights; z becomes 0.
            float yPosition = _getYPosition(buttonWidget) + button.ChildLockBannerShift.y*widgetSize.y;
            transform.position = new Vector3(xPosition, yPosition);
            
        }

        /// <summary>
        /// Needs an earlier Show, because it uses _currentButton and the countdown timer that Show
        /// creates.
        /// </summary>
        public override void Finish()
        {
            StopCountdownSeconds();
            AnimateScaling(_currentButton.transform, zoomIn: false);
            _timerBeforeHide.Begin();
        }

        private void StartCountdownSeconds()
        {
            SetSeconds(3);
            SetSuffix(3);
            // Captured by the tick lambda, so each call gets its own counter starting at 3.
            uint ticksCount = 3;
            // A repeated Show before Finish replaces the running countdown.
            if (_countdownTimer != null)
            {
                _countdownTimer.Stop();
                Destroy(_countdownTimer);
            }
            _countdownTimer = gameObject.AddComponent<DispatcherTimer>();
            // The looping timer shows 2 after 700 ms and 1 after 1400 ms, then stops on 1, so the
            // display never reaches 0.
            _countdownTimer.Interval = TimeSpan.FromMilliseconds(700);
            _countdownTimer.IsLooped = true;
            _countdownTimer.Tick += (sender, args) =>
                                        {
                                            ticksCount--;
                                            SetSeconds(ticksCount);
                                            SetSuffix(ticksCount);
                                              if (ticksCount == 1) _countdownTimer.Stop(); 
                                        };
            _countdownTimer.Begin();
        }

        private void StopCountdownSeconds()
        {
            _countdownTimer.Stop();
            Destroy(_countdownTimer);
            // Resets the display to 3 so the next Show starts from a full count.
            SetSeconds(3);
            SetSuffix(3);
        }

        private void SetSeconds(uint seconds)
        {
            Seconds.spriteName = seconds.ToString();
            // MakePixelPerfect resizes the widget to the chosen sprite's native size.
            Seconds.MakePixelPerfect();
        }

        private void SetSuffix(uint seconds)
        {
            // Only 1 uses the singular sprite; 3 and 2 use the plural one.
            Suffix.spriteName = seconds == 1 ? "singular_suffix" : "plural_suffix";
            Suffix.MakePixelPerfect();
        }

        private void AnimateScaling(Transform ownerButton, bool zoomIn)
        {
            // The scale values 1 and 1.15 are absolute, not relative to the scale captured in
            // Show.
            DoubleAnimation animation = new DoubleAnimation
                                            {
                                                From = zoomIn ? 1 : 1.15f,
                                                To = zoomIn ? 1.15f : 1,
                                                Duration = TimeSpan.FromSeconds(0.1)
                                            };
            animation.Tick += (value) =>
                                  {
                                      ownerButton.localScale = new Vector3((float) value, (float) value, (float) value);
                                  };
            // Each call adds a new Storyboard component; the field keeps only the latest one,
            // which Kill and the fade's completion stop.
            _scalingStoryboard = gameObject.AddComponent<Storyboard>();
            _scalingStoryboard.Children.Add(animation);
            _scalingStoryboard.Begin();
        }

        private void MakeRightBottom()
        {
            // Rotating 180° about z gives the lower-right layout; the text turns another 180° so
            // the two rotations cancel and it stays upright, while the background follows the
            // balloon.
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
            Background.localEulerAngles = Vector3.zero;
            Text.localEulerAngles = new Vector3(0, 0, 180);
                
            _getYPosition = (buttonWidget) => buttonWidget.worldCorners[1].y;
        }

        private void MakeLeftBottom()
        {
            // Mirroring about x gives the lower-left layout; the text is mirrored back so it reads
            // normally.
            gameObject.transform.localEulerAngles = new Vector3(180, 0, 0);
            Background.transform.localEulerAngles = Vector3.zero;
            Text.localEulerAngles = new Vector3(180, 0, 0);

            _getYPosition = delegate(UIWidget buttonWidget) { return buttonWidget.worldCorners[1].y; };
        }

        private void MakeLeftTop()
        {
            // The unrotated layout; the other three layouts rotate or mirror away from it.
            gameObject.transform.localEulerAngles = Vector3.zero;
            Background.transform.localEulerAngles = Vector3.zero;
            Text.localEulerAngles = Vector3.zero;

            _getYPosition =  (buttonWidget) => buttonWidget.worldCorners[0].y;
        }

        private void MakeRightTop()
        {
            // Mirroring about y gives the upper-right layout; the text is mirrored back so it
            // reads normally.
            gameObject.transform.localEulerAngles = new Vector3(0, 180, 0);
            Background.transform.localEulerAngles = Vector3.zero;
            Text.localEulerAngles = new Vector3(0, 180, 0);

            _getYPosition = delegate(UIWidget buttonWidget) { return buttonWidget.worldCorners[0].y; };
        }

        private void Kill()
        {
            if (_scalingStoryboard)
            {
                _scalingStoryboard.Stop();
            }
            Destroy(_scalingStoryboard);
            // Destroying the object also removes its timers and storyboards and triggers
            // OnDestroy.
            Destroy(gameObject);
        }

        private void CreateHideAnimation()
        {
            // A Show during a running fade stops it, restores full alpha and stops a pending hide
            // timer, so the balloon stays until a new Finish.
            if (_hideStoryboard)
            {
                _hideStoryboard.Stop();
            }
            _panel.alpha = 1f;
            _timerBeforeHide.Stop();
            DoubleAnimation animation = new DoubleAnimation
                                             {
                                                 From = 1,
                                                 Duration = TimeSpan.FromSeconds(0.7)
                                             };
            animation.Tick += (value) =>
                                  {
                                      _panel.alpha = (float) value;
                                  };

            _hideStoryboard = gameObject.AddComponent<Storyboard>();
            _hideStoryboard.Children.Add(animation);
            // When the fade completes, the latest zoom storyboard stops and the balloon destroys
            // itself.
            _hideStoryboard.Completed += (sender, e) =>
                                             {
                                                 _scalingStoryboard.Stop();
                                                 Kill();
                                             };
        }
    }
}
