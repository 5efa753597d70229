/*
 * Drives an on-screen character that slides horizontally toward a target point while lighting up
 * the letters it passes, then reports back through a callback. The Prepare methods set flags on
 * its own animator and on the eaves animator. They also put it back at the initial point and size
 * its widget for one of three looks. AnimateMovingAndSayWord builds a storyboard whose ticks move
 * the object and update the letters, and whose completion clears the speed flags and stops the
 * moving sound. Awake must fetch the animator and widget before Start or any Prepare call uses
 * them.
 */
using System;
using System.Linq;
using Assets.CyneTec.Unity3D.Animations;
using UnityEngine;

namespace Assets.Scripts.Models.LearnToBlend
{
    public class Turtle : PlayableMonoBehaviour
    {
        public const string TurtleSlowAnimationName = "PlaySlow";
        public const string TurtleNormalAnimationName = "PlayNormal";
        public const string TurtleFastAnimationName = "PlayFast";

        private const string TurtleTutorialModeName = "TutorialModeFinished";

        public const int TurtleSlowAnimationDuration = 6000;
        public const int TurtleNormalAnimationDuration = 3250;
        public const int TurtleFastAnimationDuration = 1800;

        private const string TurtlePrepareNormalName = "PreparedNormal";
        private const string TurtlePrepareFastName = "PreparedFast";

        public GameObject InitialPositionPoint;
        public GameObject TargetPositionPoint;

        public Letter[] Letters;

        private UIWidget _widget;
        private Animator _animator;

        public Animator EavesAnimator;

        public event Action Pressed;

        /// <summary>
        /// Set true by MoveToInitialPosition and cleared only when a movement storyboard completes.
        /// </summary>
        public bool IsTurtleAtInitialPosition { get; private set; }

        /// <summary>
        /// Index of the next letter waiting to be highlighted; reset to 0 at the start of each
        /// movement and never advanced past 3.
        /// </summary>
        private int _currentCheckButton;

        /// <summary>
        /// The skate look uses the larger size; cane, sneakers and tutorial all use the cane size.
        /// </summary>
        private readonly Vector2 _sizeWithCane = new Vector2(354, 511);
        private readonly Vector2 _sizeOnSkate = new Vector2(368, 568);

        public override void Awake()
        {
            base.Awake();

            _animator = gameObject.GetComponent<Animator>();
            _widget = gameObject.GetComponent<UIWidget>();
        }

        public override void Start()
        {
            base.Start();

            // Taken from app options here; PrepareForCane later forces it true regardless.
            _animator.SetBool(TurtleTutorialModeName, Application.AppOptions.TutorialIsFinished);
        }

        private void OnPress(bool isDown)
        {
            // Only the press-down edge raises Pressed; release is ignored.
            if (!isDown)
            {
                return;
            }

            if (Pressed != null)
            {
                Pressed();
            }
        }

        public void PrepareForCane()
        {
            EavesAnimator.SetBool("BlinkCaneSneakers", true);
            EavesAnimator.SetBool("BlinkSkate", false);
            // Cane clears both prepared flags, so the animator gets neither the normal nor the
            // fast preparation.
            _animator.SetBool(TurtlePrepareNormalName, false);
            _animator.SetBool(TurtlePrepareFastName, false);
            _animator.SetBool(TurtleTutorialModeName, true);
            MoveToInitialPosition();
            SetSize(false);
        }

        public void PrepareForSneakers()
        {
            EavesAnimator.SetBool("BlinkCaneSneakers", true);
            EavesAnimator.SetBool("BlinkSkate", false);
            _animator.SetBool(TurtlePrepareNormalName, true);
            _animator.SetBool(TurtlePrepareFastName, false);
            MoveToInitialPosition();
            SetSize(false);
        }

        public void PrepareForScate()
        {
            EavesAnimator.SetBool("BlinkCaneSneakers", false);
            EavesAnimator.SetBool("BlinkSkate", true);
            _animator.SetBool(TurtlePrepareNormalName, false);
            _animator.SetBool(TurtlePrepareFastName, true);
            MoveToInitialPosition();
            SetSize(true);
        }

        /// <summary>
        /// Leaves every animator flag as it was and only resets position and size.
        /// </summary>
        public void PrepareForTutorial()
        {
            MoveToInitialPosition();
            SetSize(false);
        }

        private void SetSize(bool onSkate)
        {
            // For example, onSkate true gives 368 by 568 and false gives 354 by 511; the int casts
            // lose nothing because the vectors hold whole numbers.
            _widget.width  = onSkate ? (int)_sizeOnSkate.x : (int)_sizeWithCane.x;
            _widget.height = onSkate ? (int)_sizeOnSkate.y : (int)_sizeWithCane.y;
        }

        public void MoveToInitialPosition()
        {
           // Copies only the position; rotation and scale are left unchanged.
           gameObject.transform.localPosition = InitialPositionPoint.transform.localPosition;
           IsTurtleAtInitialPosition = true;
        }

        public void AnimateMovingAndSayWord(TimeSpan duration, bool sayLetterSeparated, Action completion)
        {
            _currentCheckButton = 0;
            Application.MediaPlayer.PlaySoundEffect(Mode.CurrentMode.SoundEffectOnMoving, false, Mode.CurrentMode.IsAudioClipLooped);

            var storyboard = gameObject.AddComponent<Storyboard>();

            // Only x is animated, starting from the current x, so the move starts wherever the
            // object is and not necessarily at the initial point.
            var animation = new DoubleAnimation()
            {
                Duration = duration,
                From = gameObject.transform.localPosition.x,
                To = TargetPositionPoint.transform.localPosition.x
            };

            animation.Tick += value =>
                {
                    var position = gameObject.transform.localPosition;
                    position.x = (float)value;
                    gameObject.transform.localPosition = position;

                    // Only the first three letters are checked, so Letters needs at least three
                    // entries.
                    if (_currentCheckButton < 3)
                    {
                        var letter = Letters[_currentCheckButton];

                        // A letter lights up once the scaled x passes its left edge. For example,
                        // a letter centred at 100 with width 40 has its left edge at 80, so it
                        // lights up once x exceeds about 72.7.
                        if ((44 / 40.0f) * position.x  >
                            letter.transform.localPosition.x - letter.LetterWidget.width / 2.0f)
                        {
                            letter.HightlightLetterAndSay(sayLetterSeparated);
                            // Advancing the index means each letter is highlighted at most once
                            // per movement and at most one per tick.
                            _currentCheckButton++;
                        }
                    }

                    // The last highlighted letter is dehighlighted once x passes its centre plus a
                    // quarter of Letter.Frame.x; this is rechecked on every later tick.
                    if (_currentCheckButton > 0)
                    {
                        var letter = Letters[_currentCheckButton - 1];
                        if(position.x > letter.transform.localPosition.x + Letter.Frame.x / 4.0f)
                        {
                            Letters[_currentCheckButton - 1].Dehightlight();
                        }
                    }
                };

            storyboard.Children.Add(animation);
            // The completion callback is invoked unconditionally, so callers must pass a non-null
            // one.
            storyboard.Completed += (o, args) => {
                IsTurtleAtInitialPosition = false;
                _animator.SetBool(TurtleSlowAnimationName, false);
                _animator.SetBool(TurtleNormalAnimationName, false);
                _animator.SetBool(TurtleFastAnimationName, false);
                Application.MediaPlayer.StopSoundEffect(Mode.CurrentMode.SoundEffectOnMoving);
                completion();
                
            };

            if (!sayLetterSeparated)
            {
                // The sound path is built from the concatenated letter names, and the call passes
                // 200 as its deferral argument.
                Application.MediaPlayer.DeferredSoundPlay("act1/" + ItemName() + "_scate_audio",200);
            }

            storyboard.Begin();
            // This flag is cleared at completion only if the mode's animation name is one of the
            // three speed names.
            _animator.SetBool(Mode.CurrentMode.AnimationName, true);
        }

        private string ItemName()
        {
             // For example, letters named "c", "a" and "t" give "cat"; an empty array gives an
             // empty string.
             return Letters.Aggregate(string.Empty, (current, letter) => current + letter.LetterName);
        }
    }
}
