/*
 * Runs one pot that shows a word as two labels, a first part and a suffix, and resizes and centres
 * them every frame. It also animates moving, enlarging and hiding those labels. Setting
 * CurrentState to WaitingForLetter resets the labels, the animator and the position, then turns
 * the collider on. AttachFirstPartOfWord then completes Word, and AnimateEnlargeWord uses Word to
 * pick the spoken sound. A static flag shared by every pot gates touches, and a press in
 * ReadyToPouring raises the sprite depth until release. Animations and timers are added as
 * components on the game object, so CancelAllAnimations can remove them in one pass.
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
    public class Pot : DraggableObject
    {
        public UIWidget LabelContainer;
        public UILabel FirstPartOfWord;
        public UILabel SuffixPartOfWord;
        /// <summary>
        /// Set only by SetSuffixPartOfWord; Reset restores the suffix text from it and
        /// AttachFirstPartOfWord appends it to build Word.
        /// </summary>
        private string _suffixPart;
        private readonly Color32 _letterBlueColor = new Color32(15, 15, 255, 255);
        private readonly Color32 _letterBlackColor = Color.black;
        public PotType Type;
        public Vector2 InitialPosition;
        public AudioClip BubbleSound;
        public AudioClip PouringSound;
        private PotStates _currentState;
        /// <summary>
        /// Static, so one value gates touches for every Pot instance at once.
        /// </summary>
        private static bool _enableTouches;
        private SmartScaler _scaler;
        private short _labelFontSize;
        /// <summary>
        /// True while the whole-word storyboard runs, so UpdateFontSizes leaves the container scale
        /// to the animation.
        /// </summary>
        private bool _wordAnimationRun;
        /// <summary>
        /// Null until a first part is attached and null again after Reset; its value names the word
        /// sound clip.
        /// </summary>
        public string Word { get; private set; }
        private Animator _animator;
        /// <summary>
        /// Read in Awake from the first UISprite found on this object or its children;
        /// BringDepthNormal restores it after a press raises the pot to _dragDepth.
        /// </summary>
        private int _usualDepth;
        private int _dragDepth = 30;

        public static bool EnableTouches
        {
            get { return _enableTouches; }
            set
            {
                // Turning touches off also drops the current drag target, so a pot held at that
                // moment stops being treated as dragged.
                if (!value)
                {
                    DraggingObject = null;
                }
                _enableTouches = value;
            }
        }

        /// <summary>
        /// Shared by all pots; it is cleared on release in ReadyToPouring or when touches are
        /// turned off.
        /// </summary>
        public static DraggableObject DraggingObject = null;

        public PotStates CurrentState
        {
            get { return _currentState; }
            set
            {
                _currentState = value;
                // Only these two states have side effects; any other state is just stored.
                switch (value)
                {
                    case PotStates.WaitingForLetter:
                        // Reset also snaps the pot to InitialPosition and returns the animator to
                        // idle before the collider is enabled again.
                        Reset();
                        SwitchBoxColliderOn();
                        break;
                    case PotStates.Returned:
                        // With the collider disabled, this pot no longer receives presses or
                        // drags.
                        SwitchBoxColliderOff();
                        break;
                }
            }
        }

        private void SwitchBoxColliderOff()
        {
            GetComponent<BoxCollider>().enabled = false;
        }

        private void SwitchBoxColliderOn()
        {
            GetComponent<BoxCollider>().enabled = true;
        }

        private void Awake()
        {
            Word = null;
            _animator = GetComponent<Animator>();
            _usualDepth = GetComponentInChildren<UISprite>().depth;
            _scaler = GetComponentInParent<SmartScaler>();
        }

        protected override void Start()
        {
            base.Start();
            // The local position at Start becomes home; Reset and ReturnToInitPositionImmediately
            // move the pot back here.
            InitialPosition = transform.localPosition;
        }

        protected override void Update()
        {
            base.Update();
            UpdateFontSizes();
        }

        private void UpdateFontSizes()
        {
            // Font size follows the container width scaled by the SmartScaler: a width of 300
            // gives 99, and a scaler x of 0.5 gives scale 0.75 and a font size of 74.
            var phraseLabelHeight = (short) (LabelContainer.width * 0.33f);
            var scale = _scaler.transform.localScale.x * 1.5f;
            _labelFontSize = (short) (phraseLabelHeight * scale);

            // While the word grows and shrinks, its animation sets the container's scale.
            if (!_wordAnimationRun)
                LabelContainer.transform.localScale = Vector3.one / scale;
            // An attached first part of two or more letters keeps both labels 20 % smaller.
            SuffixPartOfWord.fontSize = FirstPartOfWord.fontSize = Word != null && FirstPartOfWord.text.Length >= 2
                ? _labelFontSize - (int) (0.2f*_labelFontSize)
                : _labelFontSize;

            // Centres the pair by making indent half the free width. With a container of 300, a
            // first part of 60 and a suffix of 120, indent is 60 and both labels get x = 60 + 60 -
            // 150 = -30, the point where the first part ends relative to the container centre.
            var containerWidth = LabelContainer.width;
            var firstWordWidth = FirstPartOfWord.width;
            var suffixWordWidth = SuffixPartOfWord.width;
            var indent = (int) (0.5f * (containerWidth - firstWordWidth - suffixWordWidth));

            FirstPartOfWord.cachedTransform.localPosition =
                new Vector3(indent + firstWordWidth - containerWidth*0.5f,
                    FirstPartOfWord.cachedTransform.transform.localPosition.y, 0);

            // The suffix reuses the first label's y, so both parts stay on one line.
            SuffixPartOfWord.cachedTransform.localPosition =
                new Vector3(indent + firstWordWidth - containerWidth*0.5f,
                    FirstPartOfWord.cachedTransform.localPosition.y, 0);
        }

        /// <summary>
        /// Tweens the local position from where the pot is now to point, with timeOffset negated as
        /// the begin time. When the storyboard completes, depth is restored before onComplete runs.
        /// </summary>
        public void AnimateMovingToPoint(TimeSpan duration, TimeSpan timeOffset, Vector3 point, Action onComplete)
        {
            var animation = new Vector3Animation
            {
                BeginTime = -timeOffset,
                Duration = duration,
                From = transform.localPosition,
                To = point
            };
            animation.Tick +=
                value => { transform.localPosition = (Vector3) value; };
            // Each call adds a new Storyboard component to this object, and CancelAllAnimations
            // finds and destroys these.
            var storyboard = gameObject.AddComponent<Storyboard>();
            storyboard.Children.Add(animation);
            storyboard.Begin();

            storyboard.Completed += (sender, args) =>
            {
                BringDepthNormal();
                InvokeAction(onComplete);
            };
        }

        /// <summary>
        /// The pot jumps home with no animation, drops back to its normal depth, and onComplete
        /// runs synchronously.
        /// </summary>
        public void ReturnToInitPositionImmediately(Action onComplete)
        {
            transform.localPosition = InitialPosition;
            BringDepthNormal();
            InvokeAction(onComplete);
        }

        private void InvokeAction(Action onComplete)
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Both storyboards start in the same call: the suffix pulse with its sound, and the
        /// whole-word grow and shrink with the word sound.
        /// </summary>
        public void AnimateEnlargeWord(Action onComplete)
        {
            RunSuffixAnimation();
            RunWholeWordAnimation(onComplete);
        }

        private void RunWholeWordAnimation(Action onComplete)
        {
            // The base scale is whatever UpdateFontSizes last set, about 1/scale; the word grows
            // to 1.5 times that and back.
            var startScale = LabelContainer.transform.localScale.x;

            // The begin times of 1200 and 1700 ms differ by the 500 ms duration, so the shrink
            // follows the grow, lined up with the word sound deferred by 1700 ms.
            var firstAnimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(500),
                From = startScale,
                To = 1.5f*startScale,
                BeginTime = TimeSpan.FromMilliseconds(-1200)
            };
            firstAnimation.Tick += value => { LabelContainer.transform.localScale = Vector3.one*(float) value; };

            var secondAnimation = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(500),
                From = 1.5f*startScale,
                To = startScale,
                BeginTime = TimeSpan.FromMilliseconds(-1700)
            };

            secondAnimation.Tick +=
                value => { LabelContainer.transform.localScale = Vector3.one*(float) value; };
            var storyboard = gameObject.AddComponent<Storyboard>();
            storyboard.Children.Add(firstAnimation);
            storyboard.Children.Add(secondAnimation);

            storyboard.Completed += (sender, args) =>
            {
                _wordAnimationRun = false;
                if (onComplete != null) onComplete();
            };

            // Set before Begin so the next UpdateFontSizes does not overwrite the animated scale;
            // the Completed handler and CancelAllAnimations clear it.
            _wordAnimationRun = true;
            // The clip path is built from Word, so a first part must already be attached when this
            // runs.
            Application.MediaPlayer.DeferredSoundPlay("shared/act4_5_6_word_" + Word, 1700, false);
            storyboard.Begin();
        }

        private void RunSuffixAnimation()
        {
            // Scales the suffix label from 1 to 1.5 and, with AutoReverse, back again.
            var animation = new DoubleAnimation
            {
                AutoReverse = true,
                Duration = TimeSpan.FromMilliseconds(500),
                From = 1,
                To = 1.5f
            };

            animation.Tick +=
                (value) =>
                {
                    var scale = (float) value;
                    SuffixPartOfWord.transform.localScale = new Vector3(scale, scale);
                };
            var storyboard = gameObject.AddComponent<Storyboard>();
            storyboard.Children.Add(animation);
            // Once the pulse ends, both parts turn the same blue.
            storyboard.Completed += (sender, args) => UnificateColorOfWord();

            // The suffix sound path is built from _suffixPart and is deferred by 400 ms.
            Application.MediaPlayer.DeferredSoundPlay("act5/act5_family_" + _suffixPart, 400, false);

            storyboard.Begin();
        }

        /// <summary>
        /// Fades both labels together by writing the animated value into their alpha; Reset
        /// restores alpha 1.
        /// </summary>
        public void AnimateHideLabel()
        {
            var storyboard = gameObject.AddComponent<Storyboard>();
            var animation = new DoubleAnimation
            {
                BeginTime = -TimeSpan.FromMilliseconds(200),
                Duration = TimeSpan.FromMilliseconds(1000),
                From = 1
            };

            animation.Tick += (value) =>
            {
                SuffixPartOfWord.alpha = FirstPartOfWord.alpha = (float) value;
            };
            storyboard.Children.Add(animation);
            storyboard.Begin();
        }

        protected override void OnPress(bool isDown)
        {
            // With touches disabled the press is dropped entirely, including the base handling.
            if (!EnableTouches) return;
                
            if (isDown)
            {
                // Depth changes happen only in ReadyToPouring, but in every state the press still
                // reaches the base class.
                if (CurrentState == PotStates.ReadyToPouring)
                    BringDepthDrag();
            }
            else
            {
                if (CurrentState == PotStates.ReadyToPouring)
                {
                    DraggingObject = null;
                    BringDepthNormal();
                }
            }
            base.OnPress(isDown);
        }

        /// <summary>
        /// Forwards delta to OnDrag, then replaces the world position with the result of
        /// CorrectedPositionWithBorderControl for this object.
        /// </summary>
        public void CallDrag(Vector2 delta)
        {
            OnDrag(delta);
            gameObject.transform.position = CorrectedPositionWithBorderControl(delta, gameObject);
        }

        public void BringDepthNormal()
        {
            Widget.gameObject.BringDepthToLevel(_usualDepth, true);
        }

        public void BringDepthDrag()
        {
            Widget.gameObject.BringDepthToLevel(_dragDepth, true);
        }

        private void UnificateColorOfWord()
        {
            // AttachFirstPartOfWord colours only the first part blue and SetSuffixPartOfWord sets
            // the suffix black; this brings both to blue.
            FirstPartOfWord.color = SuffixPartOfWord.color = _letterBlueColor;
        }
        
        public void AttachFirstPartOfWord(string firstPartOfWord)
        {
            // If no suffix has been set, _suffixPart is null and Word is just the first part,
            // since string concatenation treats null as empty.
            Word = firstPartOfWord + _suffixPart;
            FirstPartOfWord.text = firstPartOfWord;
            FirstPartOfWord.color = _letterBlueColor;
            // Two or more letters shrink both labels by 20 %, so a size of 74 becomes 74 - 14 =
            // 60; UpdateFontSizes applies the same rule every frame.
            if (firstPartOfWord.Length >= 2)
            {
                FirstPartOfWord.fontSize = _labelFontSize - (int) (0.2f*_labelFontSize);
                SuffixPartOfWord.fontSize = _labelFontSize - (int) (0.2f * _labelFontSize);
            }
        }

        public void SetSuffixPartOfWord(string suffixPartOfWord)
        {
            _suffixPart = suffixPartOfWord;
            SuffixPartOfWord.text = _suffixPart;
            SuffixPartOfWord.color = _letterBlackColor;
        }

        private void Reset()
        {
            // The first part shows a space and an underscore in black as a blank waiting for a
            // letter.
            const string space = " ";
            FirstPartOfWord.text = space + "_";
            FirstPartOfWord.color = _letterBlackColor;
            Word = null;
            FirstPartOfWord.fontSize = _labelFontSize;
            SuffixPartOfWord.fontSize = _labelFontSize;
            LabelContainer.gameObject.SetActive(true);
            FirstPartOfWord.alpha = SuffixPartOfWord.alpha = 1;

            SuffixPartOfWord.text = _suffixPart;
            SuffixPartOfWord.color = _letterBlackColor;
            // StartIdle resets the animator; with a null callback, ReturnToInitPositionImmediately
            // only moves the pot and restores depth.
            StartIdle();
            ReturnToInitPositionImmediately(null);
        }
        
        /// <summary>
        /// After the beginTime delay the hint turns touches on and moves the hand 60 % of the
        /// way toward the other object. Releasing the hand snaps the pot home.
        /// </summary>
        public void ShowHandHint(DragHandHint hand, GameObject other, TimeSpan beginTime)
        {
            _handHint = hand;
            var from = transform.position;
            // For example, a pot at (0, 0) and another object at (10, 0) give a hand target of (6,
            // 0).
            var to = transform.position + (other.transform.position - transform.position)*0.6f;
            // A new timer component is added on each call and kept in _hintHandDt so StopHintHand
            // can stop and destroy it.
            _hintHandDt = gameObject.AddComponent<DispatcherTimer>();
            _hintHandDt.Interval = beginTime;
            _hintHandDt.Tick += (sender, args) =>
            {
                EnableTouches = true;
                _handHint.Init(from, to,
                    TimeSpan.FromSeconds(4), transform, needMoveBack: false,
                    movingBackTime: TimeSpan.Zero);
                _handHint.Unpressed = () => ReturnToInitPositionImmediately(null);
                _handHint.Play();
            };
            _hintHandDt.Begin();
        }

        public void StopHintHand()
        {
            // Either field may be null if ShowHandHint was never called, so each is checked
            // separately.
            if (_handHint != null)
            {
                _handHint.Stop();
            }
            if (_hintHandDt != null)
            {
                _hintHandDt.Stop();
                Destroy(_hintHandDt);
            }
        }

        private DragHandHint _handHint;
        private DispatcherTimer _hintHandDt;

        public void CancelAllAnimations()
        {
            // Removes every DispatcherTimer and Storyboard on this object, including a pending
            // hint timer and the pouring-sound delay.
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
            // Cleared here as well as in the storyboard's Completed handler, so UpdateFontSizes
            // takes back control of the container scale.
            _wordAnimationRun = false;
        }

        #region animator states

        /// <summary>
        /// Each of the three animator methods sets exactly one of StartBubble, StartPouring and
        /// BackToIdle to true and the other two to false.
        /// </summary>
        public void StartIdle()
        {
            _animator.SetBool("StartBubble", false);
            _animator.SetBool("StartPouring", false);
            _animator.SetBool("BackToIdle", true);
        }

        public void StartBubble()
        {
            // The looping bubble sound starts here and is stopped by StartPouring.
            Application.MediaPlayer.PlaySoundEffect(BubbleSound, false, true);
            _animator.SetBool("StartBubble", true);
            _animator.SetBool("StartPouring", false);
            _animator.SetBool("BackToIdle", false);
        }

        public void StartPouring()
        {
            Application.MediaPlayer.StopSoundEffect(BubbleSound);
            // The pouring sound starts 500 ms later; this one-shot timer destroys itself in its
            // own tick.
            var delayDt = gameObject.AddComponent<DispatcherTimer>();
            delayDt.IntervalMilliseconds = 500;
            delayDt.Tick += (sender, args) =>
            {
                Application.MediaPlayer.PlaySoundEffect(PouringSound, false);
                Destroy(delayDt);
            };
            delayDt.Begin();
            _animator.SetBool("StartBubble", false);
            _animator.SetBool("StartPouring", true);
            _animator.SetBool("BackToIdle", false);
        }

        #endregion
    }
}
