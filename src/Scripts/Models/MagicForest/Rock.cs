/*
 * Runs a rock that carries a letter label. The letter can be dragged off the rock and glides back
 * on release, and the rock can play a nine-frame rotation that swaps or clears the letter halfway
 * through. Frame data comes from RocksAnimationData, chosen by Id in Awake. A static touch flag
 * and a static drag slot, shared by every rock, let only one letter be dragged at a time while
 * touches are on. A repeating hand hint, created on each enable, shows the drag from the rock to a
 * target.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.HandHint.Drag;
using Assets.CyneTec.Unity3D.Layout;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;

namespace Assets.Scripts.Models.MagicForest
{
    [ExecuteInEditMode]
    public class Rock : DraggableObject
    {
        private const string SoundFirstPartPrefix = "shared/act4_5_6_sound_";
        /// <summary>
        /// One-based: Awake reads entry Id - 1, so only 1 to 4 match the four entries and any other
        /// value makes the List indexer throw.
        /// </summary>
        public int Id = 1;
        public UILabel LetterLabel;
        private UISprite _stoneImage;
        private string _letter = string.Empty;
        private int _usualDepth;
        private int _dragDepth = 30;
        /// <summary>
        /// The running rotation timer; starting a new rotation destroys the previous one.
        /// </summary>
        private DispatcherTimer _rotateAnimation;
        private RocksAnimationData _animationData;
        private DragHandHint _hintHand;
        private RepeatHint _repeatHandHint;

        public string Letter
        {
            get { return _letter; }
            set
            {
                _letter = value;
                LetterLabel.text = _letter;
                UpdateFontSize();
            }
        }

        private static bool _enableTouches;
        /// <summary>
        /// Holds the rock whose letter is being dragged, and OnDrag ignores every other rock.
        /// </summary>
        private static DraggableObject _draggingObject = null;

        public static bool EnableTouches
        {
            get { return _enableTouches; }
            set
            {
                if (!value)
                {
                    _draggingObject = null;
                }
                _enableTouches = value;
            }
        }

        private void Awake()
        {
            _animationData = RocksAnimationData.GetData(Id - 1);
            _stoneImage = GetComponent<UISprite>();
            // The label depth read in Awake is the normal depth restored after a drag or a hint.
            _usualDepth = LetterLabel.depth;
        }

        private void OnEnable()
        {
            // The callback recentres the letter, raises it above other widgets, plays the hand and
            // returns 5 seconds; the other arguments go to RepeatHint as they stand.
            _repeatHandHint = new RepeatHint(gameObject, TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(7), 3,
                () =>
                {
                    LetterLabel.transform.localPosition = Vector3.zero;
                    BringDepthDrag();
                    _hintHand.Play();
                    return TimeSpan.FromSeconds(5);
                });
        }

        private bool _firstUpdate = true;
        protected override void Update()
        {
            // Font size is set once on the first frame and again whenever Letter is assigned.
            if (_firstUpdate)
            {
                UpdateFontSize();
                _firstUpdate = false;
            }
        }

        private void UpdateFontSize()
        {
            // For example, a parent scaler x of 0.4 gives scale 0.6 and size 75. The label's local
            // scale of 1/0.6 offsets the scaler, and 75 lies in the 62 to 130 band, so the outline
            // offset is 2.
            var scale = 1.5f * GetComponentInParent<SmartScaler>().transform.localScale.x;
            var size = (int)(125 * scale);
            LetterLabel.fontSize = size;
            LetterLabel.transform.localScale = Vector3.one / scale;
            LetterLabel.effectDistance = Vector2.one * (size < 62 ? 1 : size > 130 ? 3 : 2);
        }

        protected override void OnDrag(Vector2 delta)
        {
            // Only the rock that won the press moves its letter, and the label follows the pointer
            // rather than the rock.
            if (this != _draggingObject || !EnableTouches)
                return;
            base.OnDrag(delta);
            LetterLabel.gameObject.transform.position = CorrectedPositionWithBorderControl(delta, LetterLabel.gameObject);

        }

        protected override void OnPress(bool isDown)
        {
            if (!EnableTouches) return;

            // Base handling runs before the single-drag check, so a second rock still gets it even
            // when the rest of its press is ignored.
            base.OnPress(isDown);
            if (isDown)
            {
                // Another rock already holds the drag slot, so this press neither raises depth nor
                // plays the letter sound.
                if (_draggingObject != null)
                    return;
                BringDepthDrag();
                _draggingObject = this;
                Application.MediaPlayer.PlaySound(SoundFirstPartPrefix + Letter);
            }
            else
            {
                // Release clears the slot whichever rock held it and sends this rock's letter
                // home.
                _draggingObject = null;
                AnimateLetterToInitPosition();
            }
        }

        private void BringDepthNormal()
        {
            LetterLabel.gameObject.BringDepthToLevel(_usualDepth, true);
        }

        private void BringDepthDrag()
        {
            LetterLabel.gameObject.BringDepthToLevel(_dragDepth, true);
        }

        public void RemoveLetter()
        {
            Letter = string.Empty;
        }
        
        public void ShowHandHint(DragHandHint hand, GameObject destinationOfHand, TimeSpan beginTime)
        {
            TuneHandHint(hand, destinationOfHand);

            _repeatHandHint.StartWithFirstInterval(beginTime);
        }

        private void TuneHandHint(DragHandHint hand, GameObject destinationOfHand)
        {
            _hintHand = hand;
            // The hand starts at the rock's origin in world space, ends at the target, and moves
            // the letter label rather than the rock.
            var from = transform.TransformPoint(Vector3.zero);
            var to = destinationOfHand.transform.position;
            _hintHand.Init(from, to,
                TimeSpan.FromSeconds(2.7d), LetterLabel.transform,
                needMoveBack: false,
                movingBackTime: TimeSpan.Zero);
            // Releasing the hand hint glides the letter back just as a released drag does.
            _hintHand.Unpressed = AnimateLetterToInitPosition;
        }
        public void StopHandHint()
        {
            if (_hintHand != null)
            {
                _hintHand.Stop();
            }
            if (_repeatHandHint != null)
            {
                _repeatHandHint.Stop();
            }
        }

        public void CancelAllAnimations()
        {
            var timers = gameObject.GetComponents<DispatcherTimer>();
            var storyboards = gameObject.GetComponents<Storyboard>();
            foreach (var timer in timers)
            {
                Destroy(timer);
            }
            foreach (var board in storyboards)
            {
                Destroy(board);
            }
        }

        /// <summary>
        /// Tweens the label from its current local position back to the rock's centre over 500 ms,
        /// then restores normal depth.
        /// </summary>
        public void AnimateLetterToInitPosition()
        {
            var animation = new Vector3Animation
            {
                Duration = TimeSpan.FromMilliseconds(500),
                From = LetterLabel.transform.localPosition,
                To = Vector3.zero
            };
            animation.Tick +=
                value => { LetterLabel.transform.localPosition = (Vector3) value; };
            var storyboard = gameObject.AddComponent<Storyboard>();
            storyboard.Children.Add(animation);
            storyboard.Completed += (sender, args) => BringDepthNormal();
            storyboard.Begin();
        }

        /// <summary>
        /// Centres and unrotates the label and shows the first sprite frame at once, with no
        /// animation.
        /// </summary>
        public void SetLetterAndRockToInitPose()
        {
            LetterLabel.transform.localPosition = Vector3.zero;
            LetterLabel.transform.localEulerAngles = Vector3.zero;
            _stoneImage.spriteName = _animationData.Sprites[0];
            BringDepthNormal();
        }

        private void InvokeAction(Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public void RotateAndSetLetter(string letter, Action onComplete)
        {
            RotatePerformingAction(() => Letter = letter, onComplete);
        }

        public void RotateAndRemoveLetter(Action onComplete)
        {
            RotatePerformingAction(RemoveLetter, onComplete);
        }

        /// <summary>
        /// Plays nine frames at 150 ms each, about 1.35 s. Each tick shows index frameNumber - 1,
        /// so indexes 0 to 8. onMiddle runs on frame 5, index 4, where the label angle is 90
        /// degrees, so the letter changes while the label is edge-on.
        /// </summary>
        private void RotatePerformingAction(Action onMiddle, Action onComplete)
        {
            var frameNumber = 1;

            // Destroying a running rotation first keeps two timers from writing the label at once.
            if (_rotateAnimation != null)
            {
                Destroy(_rotateAnimation);
            }

            _rotateAnimation = gameObject.AddComponent<DispatcherTimer>();
            _rotateAnimation.Interval = TimeSpan.FromMilliseconds(150);
            _rotateAnimation.IsLooped = true;
            _rotateAnimation.Tick += (sender, args) =>
            {
                LetterLabel.transform.localPosition =
                    new Vector3(_animationData.LabelPositons[frameNumber - 1], 0);
                LetterLabel.transform.localEulerAngles = new Vector3(0, _animationData.LabelAngles[frameNumber - 1]);
                _stoneImage.spriteName = _animationData.Sprites[frameNumber - 1];

                if (frameNumber == 5)
                {
                    InvokeAction(onMiddle);
                }

                frameNumber++;
                // After the ninth tick frameNumber reaches 10; the timer stops and removes itself,
                // then onComplete runs.
                if (frameNumber == 10)
                {
                    _rotateAnimation.Stop();
                    Destroy(_rotateAnimation);
                    if (onComplete != null)
                    {
                        onComplete();
                        Application.MediaPlayer.StopSound("SoundEffects/act5/stones_with_letters_rotating");
                    }
                }
            };
            // The rotating sound is deferred by 500 ms.
            Application.MediaPlayer.DeferredSoundPlay("SoundEffects/act5/stones_with_letters_rotating", 500, false);
            _rotateAnimation.Begin();
        }
    }

    /// <summary>
    /// Per-rock frame tables: three parallel nine-entry arrays giving the sprite name, label y
    /// angle and label x position for each rotation frame.
    /// </summary>
    public class RocksAnimationData
    {
        public string[] Sprites;
        public int[] LabelAngles;
        public float[] LabelPositons;

        /// <summary>
        /// Indexed by Id - 1; the four entries share the same angles and differ in sprite names and
        /// label x offsets.
        /// </summary>
        private static readonly System.Collections.Generic.List<RocksAnimationData> Data = new System.Collections.Generic.List<RocksAnimationData>
        {
            new RocksAnimationData
            {
                Sprites = new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9" },
                LabelAngles = new[] { 0, 45, 75, 90, 90, 90, 75, 45, 0 },
                LabelPositons = new[] { -28f, -35, -56, -56, -56, -56, -56, -35, -28 }
            },
            new RocksAnimationData
            {
                Sprites = new[] { "11", "12", "13", "14", "15", "16", "17", "18", "19" },
                LabelAngles = new[] { 0, 45, 75, 90, 90, 90, 75, 45, 0 },
                LabelPositons = new[] { 0f, -45, -54, -54, -54, -54, -54, -45, 0 }
            },
            new RocksAnimationData
            {
                Sprites = new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9" },
                LabelAngles = new[] { 0, 45, 75, 90, 90, 90, 75, 45, 0 },
                LabelPositons = new[] { 0f, -35, -65, -65, -65, -65, -65, -35, 0 }
            },
            new RocksAnimationData
            {
                Sprites = new[] { "11", "12", "13", "14", "15", "16", "17", "18", "19" },
                LabelAngles = new[] { 0, 45, 75, 90, 90, 90, 75, 45, 0 },
                LabelPositons = new[] { 0f, -35, -53, -53, -53, -53, -53, -35, 0 }
            }
        };

        /// <summary>
        /// There is no range check, so an id outside 0 to 3 throws from the List indexer.
        /// </summary>
        public static RocksAnimationData GetData(int id)
        {
            return Data[id];
        }
    }
}
