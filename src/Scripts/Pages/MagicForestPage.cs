/*
 * Runs a letter-and-word round game in which rocks carry letters and four pots carry the same word
 * ending. Dropping the rock with the correct letter on a pot fills it; other rocks trigger a
 * cycling "incorrect" sound. Once all four pots are filled, the rocks clear and the pots are
 * dragged one by one into an elliptical region above the cauldron, where they pour and show their
 * word. Once all four have poured and returned, the cauldron spins, fireworks play, and a new
 * round starts with a short intro. Static touch flags on Pot and Rock gate every drag and drop,
 * and hint timers and hand hints are started and stopped around each step.
 */
namespace Assets.Scripts.Pages
{
    #region

    using System;
    using System.Collections;
    using Assets.CyneTec.Unity3D.Animations;
    using Assets.CyneTec.Unity3D.HandHint.Drag;
    using Assets.CyneTec.Unity3D.Timer;
    using Models.MagicForest;
    using UnityEngine;
    using Application = Assets.Scripts.Application;
    using DebugTool = Models.MagicForest.DebugTool;
    #endregion

    public class MagicForestPage : RewardablePageBase
    {
        #region Constants

        /// <summary>
        /// Number of pots in a round, and the count of filled or returned pots that ends each
        /// phase; rock loops also index Rocks and Letters up to this count.
        /// </summary>
        private const int PotsCount = 4;
        /// <summary>
        /// Incorrect-drop sounds are numbered 1 to this value and then wrap back to 1.
        /// </summary>
        private const int IncorrectSoundsCount = 5;
        private const string SoundPrefix = "act5/act5_";
        public const string SoundAllWordPrefix = "shared/act4_5_6_word_";
        public const string SoundSuffixPartPrefix = "act5/act5_family_";

        #endregion


        #region Objects on scene

        public Wizard Tommy;
        public DragHandHint HintHand;
        public Pot[] Pots;
        public Rock[] Rocks;
        public Cauldron Cauldron;
        public DebugTool.EllipseArea PouringRegion;
        public Transform PouringPointLeft;
        public Transform PouringPointRight;
        public AudioClip BackgroundForestSound;

        #endregion

        #region Fields

        private MagicForestDataManager _magicForestDataSource;

        /// <summary>
        /// True until the first full welcome intro finishes, so later visits to the page play the
        /// shorter welcome-back intro.
        /// </summary>
        private bool _runWelcomeScene = true;
        /// <summary>
        /// Cleared after the first correct letter drop so the rock hand hint is not shown again; it
        /// is also passed to the data source when a new family is chosen.
        /// </summary>
        private bool _needShowRockHandHint = true;
        private int _filledPotsCount;
        private int _returnedPotsCount;
        private int _currentVoiceIndex;
        /// <summary>
        /// Time at which the pouring voice prompt queued by MakeReadyToPouring ends; pouring waits
        /// for this moment.
        /// </summary>
        private DateTime _potVoiceHintEnded;

        /// <summary>
        /// Pot or rock currently showing the hand hint, or null once the hint has been stopped or
        /// broken by a drag.
        /// </summary>
        private Pot _tutorialPot;
        private Rock _tutorialRock;
        private RepeatHint _lettersVoiceHint;

        #endregion

        #region Methods

        #region Event handlers

        /// <summary>
        /// Static, so the position in the incorrect-sound cycle is shared across instances of the
        /// page; TurnRocks and InitRocks reset it to 1.
        /// </summary>
        private static int _incorrectSoundNumber = 1;

        /// <summary>
        /// Drag handler for pots during the pouring phase: only a pot in ReadyToPouring moves, and
        /// only if no other pot is already being dragged.
        /// </summary>
        private void OnPotDrag(GameObject go, Vector2 delta)
        {
            var pot = go.GetComponent<Pot>();

            if (!Pot.EnableTouches)
            {
                return;
            }

            if (pot.CurrentState != PotStates.ReadyToPouring ||
                (Pot.DraggingObject != null && Pot.DraggingObject != pot))
            {
                return;
            }

            pot.CallDrag(delta);
            // Claims the shared drag slot so that a second finger on another pot is ignored until
            // FinishHandlingPot releases it.
            Pot.DraggingObject = pot;

            // The pot's local position is tested against the ellipse that Update resizes every
            // frame; entering it commits the pot to pouring and locks touches until the pour
            // animation completes.
            if (PouringRegion.ContainsPoint(pot.gameObject.transform.localPosition))
            {
                pot.CurrentState = PotStates.PouringProcessing;
                Pot.EnableTouches = false;

                // Yellow and pink pots pour from the left point; every other type pours from the
                // right.
                Transform pouringPoint = pot.Type == PotType.Yellow || pot.Type == PotType.Pink
                    ? PouringPointLeft
                    : PouringPointRight;

                pot.AnimateMovingToPoint(TimeSpan.FromMilliseconds(500), TimeSpan.Zero,
                    pouringPoint.localPosition,
                    () => StartCoroutine(AnimatePourToCauldron(pot)));
            }
        }

        /// <summary>
        /// Coroutine that waits for the voice prompt to end, then tips the pot, tints the cauldron
        /// with the pot's colour index, shows and voices the word, and moves the pot back home.
        /// </summary>
        private IEnumerator AnimatePourToCauldron(Pot pot)
        {
            // If the prompt has already ended, the difference is zero or negative, so pouring is
            // not held back any further.
            yield return new WaitForSeconds((float)(_potVoiceHintEnded - DateTime.Now).TotalSeconds);

            pot.StartPouring();
            pot.AnimateHideLabel();

            Cauldron.FillWithColor((int) pot.Type, TimeSpan.FromMilliseconds(600));
            Cauldron.AnimateShowWord(pot.Word, () => Application.MediaPlayer.PlaySound(SoundAllWordPrefix + pot.Word));

            // After a 1500 ms delay the pot returns home over 700 ms; only then is the word
            // hidden, the pot counted and touches restored.
            pot.AnimateMovingToPoint(TimeSpan.FromMilliseconds(700),
                TimeSpan.FromMilliseconds(1500),
                pot.InitialPosition,
                () =>
                {
                    Cauldron.AnimateHideWord(pot.Word);
                    FinishHandlingPot(pot);
                    Pot.EnableTouches = true;
                });
        }

        /// <summary>
        /// Marks a poured pot as done, releases the drag slot and advances the progress bar; the
        /// fourth returned pot starts the cauldron spin, and its stop event drives the rest of the
        /// round.
        /// </summary>
        private void FinishHandlingPot(Pot pot)
        {
            pot.CurrentState = PotStates.Returned;
            Pot.DraggingObject = null;

            _returnedPotsCount++;

            ProgressBar.FillProgress(_returnedPotsCount, true);

            if (_returnedPotsCount == PotsCount)
            {
                ShowMagicalScene();
            }
        }

        private void ShowMagicalScene()
        {

            Cauldron.StartSpin();
        }

        /// <summary>
        /// Fireworks run for 11 s, but the callback waits 14 s so that they can finish before the
        /// next round is set up.
        /// </summary>
        private void ShowFireworks(Action onComplete)
        {
            Cauldron.PlayFireworks(TimeSpan.FromSeconds(11));

            gameObject.PerformAfterDelay(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            },
            TimeSpan.FromSeconds(14));
        }

        /// <summary>
        /// Drop handler for a rock on a pot. It needs both touch flags enabled and ignores anything
        /// that is not a rock.
        /// </summary>
        private void OnPotDrop(GameObject go, GameObject draggedobject)
        {
            if (!Pot.EnableTouches || !Rock.EnableTouches)
            {
                return;
            }

            var rock = draggedobject.GetComponent<Rock>();
            if (rock == null)
            {
                return;
            }

            var pot = go.GetComponent<Pot>();

            Debug.Log("MagicForestPage: Rock was dropped on Pot");

            // A pot that already holds a letter rejects further drops and sends the letter back.
            if (pot.CurrentState == PotStates.HasCorrectLetter)
            {
                rock.AnimateLetterToInitPosition();
                return;
            }

            if (rock.Letter.Equals(_magicForestDataSource.CorrectLetter))
            {
                rock.RemoveLetter();
                rock.SetLetterAndRockToInitPose();
                pot.AttachFirstPartOfWord(_magicForestDataSource.CorrectLetter);

                // Touches stay blocked until the word enlarge animation completes and
                // HandlePotFilling unblocks them.
                BlockAllTouches(true);
                pot.AnimateEnlargeWord(() => HandlePotFilling(pot));
                StopOrBreakRockHintHand(rock);
                StopRockVoiceHint();
                _needShowRockHandHint = false;
            }
            else
            {
                rock.AnimateLetterToInitPosition();
                Application.MediaPlayer.PlaySound(SoundPrefix + "intro_inc" + _incorrectSoundNumber);
                // For example, after sound 5 the counter becomes 6, which exceeds
                // IncorrectSoundsCount and wraps to 1.
                _incorrectSoundNumber++;
                if (_incorrectSoundNumber > IncorrectSoundsCount)
                {
                    _incorrectSoundNumber = 1;
                }
            }
        }

        /// <summary>
        /// Runs after a correct letter lands. It counts the pot and updates the reward, then either
        /// starts the pouring phase (fourth pot) or deals a new letter set onto the rocks.
        /// </summary>
        private void HandlePotFilling(Pot pot)
        {
            pot.StartBubble();
            BlockAllTouches(false);

            pot.CurrentState = PotStates.HasCorrectLetter;
            _filledPotsCount++;

            IncreasePassedLevelCount();
            TryGiveRewardPiece();

            if (NeedShowAchivement)
            {
                MakeNavigationButtonGray();
            }

            // All pots filled: rocks lose their letters, pots become pourable and the first pot
            // gets a hand hint toward the left pouring point.
            if (_filledPotsCount == PotsCount)
            {
                MakeReadyToPouring();

                _tutorialPot = Pots[0];
                _tutorialPot.BringDepthDrag();

                // The first time this hint is shown, its delay is derived from the pouring voice
                // prompt. For example, a 3000 ms clip gives 700 + 1000 = 1700 ms. Later hints wait
                // 15 s.
                if (!Application.AppOptions.MagicalForest_HintHandPotFinished)
                {
                    Application.AppOptions.MagicalForest_HintHandPotFinished = true;
                    // The clip index _currentVoiceIndex % 3 + 1 is always 1 to 3; for example, an
                    // index of 4 selects "A2", matching the clip MakeReadyToPouring plays.
                    TimeSpan voiceTime = TimeSpan.FromMilliseconds(700 + (int)(Application.MediaPlayer.GetSoundDuration(SoundPrefix + "A" + (_currentVoiceIndex % 3 + 1)).TotalMilliseconds / 3));
                    _tutorialPot.ShowHandHint(HintHand, PouringPointLeft.gameObject, voiceTime);
                }
                else
                {
                    _tutorialPot.ShowHandHint(HintHand, PouringPointLeft.gameObject, TimeSpan.FromSeconds(15));
                }
            }
            else
            {
                // The next letter set must be loaded before TurnRocks reads Letters for the
                // rotated rocks.
                ReceiveNextLetterSet();
                TurnRocks(false);
                StartRockVoiceHint(TimeSpan.FromSeconds(7));
            }
        }

        /// <summary>
        /// Switches from letter placement to pouring. Rock touches are disabled and pot touches
        /// enabled, and the pouring prompt is queued 700 ms ahead.
        /// </summary>
        private void MakeReadyToPouring()
        {
            TurnRocks(true);
            foreach (var pot in Pots)
            {
                pot.CurrentState = PotStates.ReadyToPouring;
            }

            Rock.EnableTouches = false;
            Pot.EnableTouches = true;

            Application.MediaPlayer.DeferredSoundPlay(SoundPrefix + "A" + (_currentVoiceIndex % 3 + 1), 700, false);
            // Its end time is recorded as now plus the clip duration plus the same 700 ms delay,
            // so AnimatePourToCauldron can wait for it.
            _potVoiceHintEnded = DateTime.Now + Application.MediaPlayer.GetSoundDuration(SoundPrefix + "A" + (_currentVoiceIndex % 3 + 1)) + TimeSpan.FromMilliseconds(700);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Creates the data source before base.Awake, and wires each rock so that picking it up
        /// silences the hints and releasing it restarts them, the hand hint after 7 s.
        /// </summary>
        protected override void Awake()
        {
            _magicForestDataSource = new MagicForestDataManager();
            _currentVoiceIndex = 0;

            foreach (var rock in Rocks)
            {
                rock.DragBegan += (sender, args) =>
                {
                    StopOrBreakRockHintHand(sender as Rock);
                    StopRockVoiceHint();
                };

                rock.TouchEnded += (sender, args) =>
                {
                    StartRockHandHint(TimeSpan.FromSeconds(7));
                    StartRockVoiceHint();
                };
            }
            base.Awake();
        }

        /// <summary>
        /// Hooks drop and drag on every pot, breaks the pot hand hint on drag, and replays the
        /// family sound when a pot still waiting for a letter is touched. It also chains the
        /// cauldron spin end to the fireworks and the next round.
        /// </summary>
        protected override void Start()
        {
            foreach (var pot in Pots)
            {
                UIEventListener.Get(pot.gameObject).onDrop += OnPotDrop;
                UIEventListener.Get(pot.gameObject).onDrag += OnPotDrag;

                pot.DragBegan += (sender, args) =>
                {
                    StopOrBreakPotHintHand(sender as Pot);
                };

                pot.TouchBegan += (sender, args) =>
                {
                    if ((sender as Pot).CurrentState == PotStates.WaitingForLetter)
                    {
                        Application.MediaPlayer.PlaySound(SoundSuffixPartPrefix + _magicForestDataSource.Family);
                    }
                };
            }

            Cauldron.SpinStopEvent += () =>
            {
                ShowFireworks(() =>
                {
                    if (NeedShowAchivement)
                    {
                        ShowAchievement();
                    }
                    Cauldron.ClearAllFireworks();
                    // The voice index picks among three intro and pouring prompt variants through
                    // % 3; it is reset to 0 at int.MaxValue so the next increment cannot overflow.
                    _currentVoiceIndex++;
                    if (_currentVoiceIndex > int.MaxValue - 1)
                    {
                        _currentVoiceIndex = 0;
                    }
                    ShowNextRound();
                    PlayShortIntro();
                    TurnRocks(false);
                });
            };

            base.Start();
        }

        /// <summary>
        /// The pouring ellipse follows the cauldron's current widget width every frame, before the
        /// base update runs.
        /// </summary>
        protected override void Update()
        {
            SetPouringRegionSize();
            base.Update();
        }

        private void SetPouringRegionSize()
        {
            // For example, a width of 200 gives axes of 430 and 322 and a centre at (-20, cauldron
            // y + 60).
            int cauldronSize = Cauldron.GetComponent<UIWidget>().width;

            PouringRegion.LargeAxis = (int)(cauldronSize * 2.15f);
            PouringRegion.LittleAxis = (int)(cauldronSize * 1.61f);
            
            PouringRegion.CenterPoint = new Vector2(-cauldronSize * 0.1f,Cauldron.transform.localPosition.y) +
                                        new Vector2(0,cauldronSize * 0.3f);
            
        }

        /// <summary>
        /// Logs an analytics event, prepares the voice hint, loads the first family and rock
        /// letters, and plays quiet background music until navigation completes.
        /// </summary>
        public override void OnNavigatedTo(object arg)
        {
            FlurryAgent.Instance.logEvent("Started activity #5");

            InitRockVoiceHint();
            ShowNextRound();
            InitRocks();
            Application.MediaPlayer.PlayBackgroundMusicIfEnabled();
            Application.MediaPlayer.MakeBackgroundMusicQuiet();
            ResetPassedLevels();

            base.OnNavigatedTo(arg);
        }

        /// <summary>
        /// Replaces the background music with the forest ambience and starts the welcome sequence,
        /// which blocks touches until the intro ends.
        /// </summary>
        public override void OnNavigatedToCompleted()
        {
            Application.MediaPlayer.StopBackgroundMusic();
            Application.MediaPlayer.PlaySoundEffect(BackgroundForestSound, false, true);
            RunWelcomeBlock();

            base.OnNavigatedToCompleted();
        }

        /// <summary>
        /// Blocks input and tears down animations before stopping and finalizing all audio for this
        /// page.
        /// </summary>
        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            BlockAllTouches(true);
            CancelAllAnimations();
            Cauldron.Reset();

            Application.MediaPlayer.StopAllSounds();
            Application.MediaPlayer.StopAllSoundEffects();
            Application.MediaPlayer.Finalize();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Destroys every timer and storyboard component on this object, including those that
        /// TurnRocks and ShowWelcomeScene add, so pending ticks cannot fire after leaving the page.
        /// </summary>
        private void CancelAllAnimations()
        {
            DispatcherTimer[] timers = gameObject.GetComponents<DispatcherTimer>();
            Storyboard[] storyboards = gameObject.GetComponents<Storyboard>();

            foreach (DispatcherTimer timer in timers)
            {
                Destroy(timer);
            }

            foreach (Storyboard storyboard in storyboards)
            {
                Destroy(storyboard);
            }

            foreach (var rock in Rocks)
            {
                rock.CancelAllAnimations();
            }

            foreach (var pot in Pots)
            {
                pot.CancelAllAnimations();
            }

            if (_tutorialPot != null)
            {
                _tutorialPot.StopHintHand();
            }

            if (_tutorialRock != null)
            {
                _tutorialRock.StopHandHint();
            }
        }

        #region Settings

        private void RunWelcomeBlock()
        {
            BlockAllTouches(true);
            if (_runWelcomeScene)
            {
                ShowWelcomeScene();
            }
            else
            {
                ShowWelcomeBackScene();
            }
        }

        private void ShowWelcomeBackScene()
        {
            Tommy.Appear(PlayWelcomeBackIntro);
        }

        /// <summary>
        /// One-shot timer: Tommy appears after 1 s, and the timer destroys itself on its first
        /// tick.
        /// </summary>
        private void ShowWelcomeScene()
        {
            var welcomeTimer = gameObject.AddComponent<DispatcherTimer>();
            welcomeTimer.IntervalMilliseconds = 1000;
            welcomeTimer.Tick += (sender, args) =>
            {
                Tommy.Appear(PlayWelcomeIntro);
                Destroy(welcomeTimer);
            };
            welcomeTimer.Begin();
        }

        /// <summary>
        /// Plays the full intro with the current family sound. After Tommy leaves, input is
        /// unblocked, hints are scheduled and later visits switch to the welcome-back intro.
        /// </summary>
        private void PlayWelcomeIntro()
        {
            Application.MediaPlayer.PlaySoundsLine(TimeSpan.Zero, () =>
            {
                Tommy.Disappear(() =>
                {
                    StartRockVoiceHint(TimeSpan.FromSeconds(10));
                    StartRockHandHint(TimeSpan.Zero);
                    BlockAllTouches(false);
                    _runWelcomeScene = false;
                });
            },
                SoundPrefix + "intro1",
                SoundPrefix + "intro2",
                SoundPrefix + "intro3a",
                SoundSuffixPartPrefix + _magicForestDataSource.Family,
                SoundPrefix + "intro3b"
                );

        }

        private void PlayWelcomeBackIntro()
        {
            Application.MediaPlayer.PlaySoundsLine(TimeSpan.Zero,
                () => Tommy.Disappear(() =>
                {
                    StartRockHandHint(TimeSpan.Zero);
                    StartRockVoiceHint(TimeSpan.FromSeconds(10));
                    BlockAllTouches(false);
                }),
                SoundPrefix + "intro5",
                SoundPrefix + "intro3a",
                SoundSuffixPartPrefix + _magicForestDataSource.Family,
                SoundPrefix + "intro3b"
                );
        }

        /// <summary>
        /// Chooses one of three intro lines from _currentVoiceIndex % 3; each ends by starting the
        /// rock voice hint at its default interval.
        /// </summary>
        private void PlayShortIntro()
        {
            if (_currentVoiceIndex % 3 == 0)
            {
                Application.MediaPlayer.PlaySoundsLine(TimeSpan.Zero, StartRockVoiceHint,
                                                       SoundPrefix + "intro3a",
                                                       SoundSuffixPartPrefix + _magicForestDataSource.Family,
                                                       SoundPrefix + "intro3b");
            }
            if (_currentVoiceIndex % 3 == 1)
            {
                Application.MediaPlayer.PlaySoundsLine(TimeSpan.Zero, StartRockVoiceHint,
                                                       SoundPrefix + "intro6",
                                                       SoundPrefix + "intro3a",
                                                       SoundSuffixPartPrefix + _magicForestDataSource.Family,
                                                       SoundPrefix + "intro3b");
            }
            if (_currentVoiceIndex % 3 == 2)
            {
                Application.MediaPlayer.PlaySoundsLine(TimeSpan.Zero, StartRockVoiceHint,
                                                       SoundPrefix + "intro7",
                                                       SoundSuffixPartPrefix + _magicForestDataSource.Family,
                                                       SoundPrefix + "intro3b");
            }
        }

        #endregion

        private void ReceiveNextLetterSet()
        {
            _magicForestDataSource.NextLetterSet();
        }

        /// <summary>
        /// Picks the next family and resets the cauldron and pots for a new round; _filledPotsCount
        /// and _returnedPotsCount are zeroed in InitPots.
        /// </summary>
        private void ShowNextRound()
        {
            _magicForestDataSource.NextFamily(_needShowRockHandHint);
            BlockAllTouches(false);
            Cauldron.Reset();
            InitPots();
            MakeNavigationButtonColorful();
        }

        private void InitPots()
        {
            _returnedPotsCount = _filledPotsCount = 0;

            Pot.EnableTouches = true;

            foreach (var pot in Pots)
            {
                pot.CurrentState = PotStates.WaitingForLetter;
                pot.SetSuffixPartOfWord(_magicForestDataSource.Family);
            }
        }

        /// <summary>
        /// Rotates each of the four rocks after its own 1 s timer, either clearing its letter or
        /// showing the letter from the current set. Rock touches stay off until a rotation
        /// completes.
        /// </summary>
        private void TurnRocks(bool removeLetters)
        {
            Rock.EnableTouches = false;
            for (int i = 0; i < PotsCount; i++)
            {
                // The loop variable is copied so that each timer's closure keeps its own rock
                // index rather than the final value of i.
                int rockIndex = i;
                var dispTimer = gameObject.AddComponent<DispatcherTimer>();
                dispTimer.IntervalMilliseconds = 1000;
                dispTimer.Tick += (sender, args) =>
                {
                    if (removeLetters)
                    {
                        Rocks[rockIndex].RotateAndRemoveLetter(null);
                    }
                    else
                    {
                        Rocks[rockIndex].RotateAndSetLetter(_magicForestDataSource.Letters[rockIndex],
                            () =>
                            {
                                Rocks[rockIndex].SetLetterAndRockToInitPose();
                                // Every rock that finishes re-enables rock touches, so input
                                // returns as soon as the first rotation completes.
                                Rock.EnableTouches = true;
                            });
                    }
                    Destroy(dispTimer);
                };
                dispTimer.Begin();
            }
            _incorrectSoundNumber = 1;
        }

        private void InitRocks()
        {
            for (int i = 0; i < PotsCount; i++)
            {
                Rocks[i].Letter = _magicForestDataSource.Letters[i];
                Rocks[i].SetLetterAndRockToInitPose();
            }
            _incorrectSoundNumber = 1;
        }

        #region Touches

        /// <summary>
        /// Passing true disables both pots and rocks; passing false enables both together.
        /// </summary>
        private void BlockAllTouches(bool value)
        {
            Rock.EnableTouches = Pot.EnableTouches = !value;
        }

        #endregion

        #region Hints

        #region Voice

        private void InitRockVoiceHint()
        {
            // Voice hint with a 5 s and 7 s timing pair and a count of 3; each time it fires it
            // plays one of two random letter-prompt clips.
            _lettersVoiceHint = new RepeatHint(gameObject,
                TimeSpan.FromSeconds(5),
                TimeSpan.FromSeconds(7),
                3,
                () => Application.MediaPlayer.PlaySoundRandomly("act5/act5_intro_L", 2));
        }

        private void StartRockVoiceHint()
        {
            _lettersVoiceHint.Start();
        }

        private void StartRockVoiceHint(TimeSpan firstInterval)
        {
            _lettersVoiceHint.StartWithFirstInterval(firstInterval);
        }

        private void StopRockVoiceHint()
        {
            _lettersVoiceHint.Stop();
        }
        
        #endregion

        #region HandHint

        /// <summary>
        /// Ends the pot hand hint on any pot drag; if a different pot is dragged, the tutorial pot
        /// snaps home first so that two pots are not left out of place.
        /// </summary>
        private void StopOrBreakPotHintHand(Pot pot)
        {
            if (_tutorialPot != null)
            {
                if (pot != _tutorialPot && _tutorialPot != null)
                {
                    _tutorialPot.ReturnToInitPositionImmediately(null);
                }
                _tutorialPot.StopHintHand();
                _tutorialPot = null;
            }
        }

        /// <summary>
        /// Shows the hand moving the first rock to the first pot's label, but only until a correct
        /// letter has been placed once.
        /// </summary>
        private void StartRockHandHint(TimeSpan firstInerval)
        {
            if (!_needShowRockHandHint)
            {
                return;
            }
            _tutorialRock = Rocks[0];
            _tutorialRock.ShowHandHint(HintHand, Pots[0].LabelContainer.gameObject, firstInerval);
            
        }

        /// <summary>
        /// Rock counterpart of StopOrBreakPotHintHand: the tutorial rock is reset to its starting
        /// pose when another rock is picked up.
        /// </summary>
        private void StopOrBreakRockHintHand(Rock rock)
        {
            if (_tutorialRock != null)
            {
                if (rock != _tutorialRock && _tutorialRock != null)
                {
                    _tutorialRock.SetLetterAndRockToInitPose();
                }
                _tutorialRock.StopHandHint();
                _tutorialRock = null;
            }
        }

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
