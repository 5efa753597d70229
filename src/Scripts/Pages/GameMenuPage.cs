/*
 * Drives the activity menu. On Awake the button block is scaled to the screen aspect, and on each
 * entry it is placed centred when the garage button is hidden and higher when it is shown.
 * Entering stops all sounds and restarts background music at full volume. After entry completes,
 * the garage button may appear, which zooms it and lifts the block, and the checkmarks are
 * redrawn. Two seconds later a tap hint points at the first activity without a checkmark, and the
 * promo pop-ups are requested last.
 */
using System.Collections;
using System.Linq;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Animations.EasingFunction;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.HandHint.Tap;
using Assets.Scripts.Models.Rewards;
using UnityEngine;

namespace Assets.Scripts.Pages
{
    public class GameMenuPage : RewardablePageBase
    {
        public GameObject GameButtonsBlock;
        public GameButton[] GameButtons;
        public GameObject GarageButton;

        public TapHandHint TapHandHint;

        protected override void Awake()
        {
            // Scaling runs before base.Awake and reads Camera.main.aspect, so it uses the aspect
            // at the moment the page wakes.
            SetButtonsScaleCoefficient();
            base.Awake();
        }

        #region <<< PAGE LIFE CYCLE >>>

        public override void OnNavigatedTo(object args)
        {
            Application.MediaPlayer.StopAllSounds();
            Application.MediaPlayer.StopAllSoundEffects();
            Application.MediaPlayer.Finalize();

            Application.MediaPlayer.PlayBackgroundMusicIfEnabled();
            Application.MediaPlayer.MakeBackgroundMusicLoud();

            MakeNavigationButtonColorful();

            // The block is placed to match the garage button's state from the previous visit. If
            // the garage becomes visible only now, MakeGarageButtonVisibleIfNeed lifts the block
            // later.
            if (GarageButton.activeSelf)
            {
                MoveButtonsTop(true);
            }
            else
            {
                MoveButtonsCenter();
            }

            base.OnNavigatedTo(args);
        }

        public override void OnNavigatedToCompleted()
        {
            MakeGarageButtonVisibleIfNeed();
            RedrawButtonsAndCheckmarks();
            StartCoroutine(PlayActivityHintHand());
            base.OnNavigatedToCompleted();
            ApplicationBase.Current.PromoNotifyManager.ShowPopUps();
        }

        private IEnumerator PlayActivityHintHand()
        {
            yield return new WaitForSeconds(2);
            // Buttons are checked in array order. If every checkmark is active, the coroutine ends
            // and no hint plays.
            var targetButton = GameButtons.FirstOrDefault(b => !b.Checkmark.activeSelf);
            if (targetButton == null)
            {
                yield break;
            }
			// The hint is initialised with a point 0.2 units left of and below the button, and
			// with the button's own position.
			TapHandHint.Init(targetButton.gameObject.transform.position - new Vector3(0.2f, 0.2f), targetButton.gameObject.transform.position);
            TapHandHint.Play();
        }

        #endregion

        #region <<< PRIVATE METHODS >>>

        private void MoveButtonsCenter()
        {
            GameButtonsBlock.transform.localPosition = new Vector3(GameButtonsBlock.transform.localPosition.x, -80f);
        }

        private void MoveButtonsTop(bool animate)
        {
            var expectedOffset = GetButtonsContainerOffset();

            if (!animate)
            {
                GameButtonsBlock.transform.localPosition = new Vector3(GameButtonsBlock.transform.localPosition.x,
                    expectedOffset);
                return;
            }

            // Each call adds a new Storyboard component to the page's game object to run the
            // 0.2-second move.
            var buttonsAnimation = new DoubleAnimation
            {
                From = GameButtonsBlock.transform.localPosition.y,
                To = expectedOffset,
                Duration = System.TimeSpan.FromSeconds(0.2),
                EasingFunction = new QuarticEase {EasingMode = EasingMode.EaseIn}
            };
            buttonsAnimation.Tick += value =>
            {
                GameButtonsBlock.transform.localPosition = new Vector3(GameButtonsBlock.transform.localPosition.x,
                    (float) value);
            };
            var buttonsStoryboard = gameObject.AddComponent<Storyboard>();
            buttonsStoryboard.Children.Add(buttonsAnimation);
            buttonsStoryboard.Begin();
        }

        private float GetButtonsContainerOffset()
        {
            double minContainerOffsetAtStandardResolution = -30;
            double standardAspectRatio = 1.333333333333333;

            int maxContainerOffset = 22;
            double maxAspectRatio = 1.888888888888889;

            // The offset lies on a straight line through (aspect 4:3, -30) and (aspect 1.889, 22),
            // giving k about 93.6 and b about -154.8. A 16:9 screen (aspect 1.778) therefore gets
            // about 11.6. Aspects outside that range are extrapolated, not clamped.
            double k =
                (minContainerOffsetAtStandardResolution -
                 maxContainerOffset)/
                (standardAspectRatio - maxAspectRatio);
            double b = minContainerOffsetAtStandardResolution -
                       k*standardAspectRatio;
            return (float) (k*Camera.main.aspect + b);
        }

        private void MakeGarageButtonVisibleIfNeed()
        {
            var wasGarageShowed = GarageButton.activeSelf;
            // The garage is shown when it holds anything, or when rewards were reset even if it is
            // now empty.
            var garageCanBeShowed = !RewardsDataManager.Instance.IsGarageEmpty || Application.AppOptions.RewardsWasResetted;
            GarageButton.SetActive(garageCanBeShowed);
            // Only a change from hidden to visible animates. If the button is hidden again, the
            // block stays where it is until the next entry centres it.
            if (!wasGarageShowed && GarageButton.activeSelf)
            {
                AnimateZoomInZoomOut(GarageButton.gameObject);
                MoveButtonsTop(true);
            }
        }

        private void RedrawButtonsAndCheckmarks()
        {
            foreach (var b in GameButtons)
            {
                b.DrawCheckmark();
            }
        }

        private void AnimateZoomInZoomOut(GameObject objectToAnimate)
        {
            // Scales from 1 to 1.4 and, with AutoReverse, back to 1. Each call adds another
            // Storyboard component to the page.
            var animation = new Vector3Animation
            {
                From = Vector3.one,
                To = new Vector3(1.4f, 1.4f, 1.4f),
                AutoReverse = true,
                Duration = System.TimeSpan.FromSeconds(0.5),
                EasingFunction = new QuarticEase {EasingMode = EasingMode.EaseIn}
            };

            animation.Tick += value => { objectToAnimate.transform.localScale = (Vector3) value; };

            var storyboard = gameObject.AddComponent<Storyboard>();
            storyboard.Children.Add(animation);
            storyboard.Begin();
        }

        /// <summary>
        ///     Scale coefficient set dynamical from 1,00 (~1,333) to 0,78 (~1,888).
        /// </summary>
        private void SetButtonsScaleCoefficient()
        {
            double minSizeCoeffAtStandardResolution = 1.00;
            double standardAspectRatio = 1.333333333333333;

            double maxSizeCoeffAtStandardResolution = 0.78;
            double maxAspectRatio = 1.888888888888889;

            // Uses the same straight-line form as the container offset, with k about -0.396 and b
            // about 1.528. A 16:9 screen (aspect 1.778) gets a scale of about 0.82. Aspects beyond
            // either end are extrapolated.
            double k =
                (minSizeCoeffAtStandardResolution - maxSizeCoeffAtStandardResolution)/
                (standardAspectRatio - maxAspectRatio);
            double b = minSizeCoeffAtStandardResolution - k*standardAspectRatio;
            double realScaleCoefficient = k*Camera.main.aspect + b;
            GameButtonsBlock.transform.localScale = (float) realScaleCoefficient*Vector3.one;
        }

        #endregion
    }
}
