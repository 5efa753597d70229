/*
 * An airplane that flies in with a picture of the current item and flies away when pressed.
 * FlyToCenter loads the item's picture, starts the looping flying sound and moves the plane from
 * its position to the center point. On arrival it says the word, schedules a repeating tap hint
 * and enables interaction. A press then stops the hint and sounds and flies the plane to the end
 * point. There it releases the picture, calls HideCompleted and returns the plane to its start
 * point. Interaction is disabled during both flights.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.HandHint.Tap;
using Assets.CyneTec.Unity3D.ResourcesHelpers;
using UnityEngine;

namespace Assets.Scripts.Models.LearnToBlend
{
    public class Airplane : PlayableMonoBehaviour
    {
        private const int PlaneAnimationDuration = 1500;

        private const string ImagePath = "Images/Things/";

        public GameObject InitialPoint;
        public GameObject EndPoint;
        public GameObject CenterPoint;

        public UITexture AnswerTexture;

        public AudioClip FlyingSound;
        public AudioClip FlyingAwaySound;

        public string CurrentItemName;

        public TapHandHint TapHandHint;

        private RepeatHint _repeatHandHint;

        /// <summary>
        /// Must be assigned before the first fly-away finishes, since it is called without a null
        /// check.
        /// </summary>
        public Action HideCompleted { private get; set; }

        private void OnEnable()
        {
            // Each time the object is enabled, the plane starts again from the initial point.
            MoveToStartPosition();
        }

        public override void Awake()
        {
            base.Awake();

            _repeatHandHint = new RepeatHint(gameObject, TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(7), 3,
                                             () =>
                                             {
                                                 // The hand moves from 0.2 units down and left of the
                                                 // picture onto it, and the callback returns 1.5 s to
                                                 // RepeatHint.
                                                 TapHandHint.Init(AnswerTexture.transform.position -
                                                                  new Vector3(0.2f, 0.2f),
                                                                  AnswerTexture.transform.position,
                                                                  TimeSpan.FromSeconds(0.5), false);
                                                 TapHandHint.Play();
                                                 return TimeSpan.FromSeconds(1.5);
                                             });
        }

        private void OnPress(bool isPressed)
        {
            if (!isPressed) return;
            FlyAway();
        }

        public void MoveToStartPosition()
        {
            transform.localPosition = InitialPoint.transform.localPosition;
        }

        public void MoveToEndPosition()
        {
            transform.localPosition = EndPoint.transform.localPosition;
        }

        private void AnimateFlying(float from, float to, Action completeAction)
        {
            // Auto-resizing is turned off, and the collider is fixed to the widget's current size
            // before the plane moves.
            GetComponent<UIWidget>().autoResizeBoxCollider = false;
            GetComponent<BoxCollider>().size = new Vector3(GetComponent<UIWidget>().width, GetComponent<UIWidget>().height);

            var animation = new DoubleAnimation
                {
                    Duration = TimeSpan.FromMilliseconds(PlaneAnimationDuration),
                    From = from,
                    To = to
                };

            // Only x is animated; y and z keep their values.
            animation.Tick += value =>
                {
                    var pos = transform.localPosition;
                    pos.x = (float) value;
                    transform.localPosition = pos;
                };

            // One storyboard component is reused across flights and is added only the first time.
            var storyboard = gameObject.GetComponent<Storyboard>();
            if (!storyboard)
                storyboard = gameObject.AddComponent<Storyboard>();

            storyboard.Completed += (sender, args) => completeAction();

            storyboard.Children.Add(animation);

            storyboard.Begin();
        }

        public void FlyToCenter()
        {
            Application.MediaPlayer.PlaySoundEffect(FlyingSound, true, isLooped: true);

            // Simple cleanup memory
            if (AnswerTexture.mainTexture != null)
            {
                // The previous item's picture is released before the next one is loaded.
                ResourcesWrapper.UnloadAsset(AnswerTexture.mainTexture);
            }
            Resources.UnloadUnusedAssets();

            AnswerTexture.mainTexture = ResourcesWrapper.Load(ImagePath + CurrentItemName,
                                                       TextureFormat.ARGB32, FilterMode.Bilinear) as Texture2D;

            AnimateFlying(transform.localPosition.x, CenterPoint.transform.localPosition.x, () =>
                {
                    Application.MediaPlayer.PlaySound("shared/act4_5_6_word_" + CurrentItemName);
                    // The first hint comes after 5 s once the tutorial is finished, and after 1.5
                    // s before that.
                    StartHandHintFlyAway(Application.AppOptions.TutorialIsFinished
                        ? TimeSpan.FromSeconds(5)
                        : TimeSpan.FromSeconds(1.5));
                    IsUserInteractionEnabled = true;
                });

            // Runs right after the flight starts, so interaction stays off until the completion
            // callback turns it back on.
            IsUserInteractionEnabled = false;
        }

        private void FlyAway()
        {
            // Hints are stopped first so the hand does not reappear during the flight.
            StopHandHintFlyAway();
            Application.MediaPlayer.StopSoundEffect(FlyingSound);
            Application.MediaPlayer.PlaySoundEffect(FlyingAwaySound);
            AnimateFlying(transform.localPosition.x, EndPoint.transform.localPosition.x, () =>
                {
                    // The picture is released only once the plane has reached the end point.
                    ResourcesWrapper.UnloadAsset(AnswerTexture.mainTexture);
                    HideCompleted();
                    MoveToStartPosition();
                    IsUserInteractionEnabled = true;

                    Application.MediaPlayer.StopSoundEffect(FlyingAwaySound);
                });
            
            IsUserInteractionEnabled = false;
        }

        private void StartHandHintFlyAway(TimeSpan firstInterval)
        {
            _repeatHandHint.StartWithFirstInterval(firstInterval);
        }

        private void StopHandHintFlyAway()
        {
            _repeatHandHint.Stop();
            TapHandHint.Stop();
        }
    }
}
