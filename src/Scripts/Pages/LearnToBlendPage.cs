/*
 * Runs a word-blending activity: the letters of a word from ListWords.LearnToBlendWordList are
 * shown on the Letter objects, and tapping the Turtle makes it cross a bridge and say the word in
 * the selected mode (cane, sneakers or skateboard), each with its own speed, sound and hint. A
 * tutorial unlocks the modes in order, keeping its progress in the local ModesPassedCount and in
 * Application.AppOptions (ModesPassedCount, TutorialIsFinished). While it runs, the tutorial
 * refuses taps and mode changes that don't match _tutorialWaitingMode and answers them with hints.
 * Hints are a hand animation (HandHint) plus optional voice, either repeated through RepeatHint or
 * shown once through a DispatcherTimer added to this GameObject. Awake builds Mode.Modes, Start
 * subscribes to Turtle.Pressed, OnNavigatedTo loads progress and draws the word,
 * OnNavigatedToCompleted starts the tutorial or the hints, and OnNavigatedFrom saves the word
 * index and resets the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.CyneTec.Unity3D.Timer;
using Action = System.Action;
using Assets.Scripts.Models;
using Assets.Scripts.Models.LearnToBlend;
using Assets.CyneTec.Unity3D.HandHint.Tap;
using Application = Assets.CyneTec.Unity3D.Application;
using Object = UnityEngine.Object;
using Timer = Assets.CyneTec.Unity3D.Timer;

namespace Assets.Scripts.Pages
{
    public class LearnToBlendPage : RewardablePageBase
    {
        /// <summary>
        /// Sound names passed to Application.MediaPlayer; TapOnTommySoundName is also the sound
        /// whose duration is returned on each repeat of the tap-on-Tommy hint.
        /// </summary>
        private const string TapOnTommySoundName = "act1/hint_tapOnTommy";

        private const string TapOnSkateboardSoundName = "act1/hint_tapOnSkateboard";

        private const string TapOnSneakersSoundName = "act1/Hint_tapOnTheSneakers";

        /// <summary>
        /// Used as the hint voice of the first (cane) entry in Mode.Modes.
        /// </summary>
        private const string TapOnWalkingStick = "act1/hint_tapOnWalkingStick";

        /// <summary>
        /// Index into ListWords.LearnToBlendWordList; NextTask wraps it to 0, OnNavigatedFrom saves
        /// it to AppOptions.CurrentWordIndex and OnNavigatedTo reads it back.
        /// </summary>
        private int _currentTaskIndex;

        public GameObject NavigationControls;

        public GameObject NextTaskButton;

        public Turtle Turtle;

        public Airplane Airplane;

        /// <summary>
        /// Slots for one word's letters, filled in order by DrawCurrentTask and shared with the
        /// Turtle in Start; a word must not have more characters than there are slots.
        /// </summary>
        public Letter[] Letters;

        /// <summary>
        /// Treated as unlock order: OnNavigatedTo and SetModesControlToState compare a button's
        /// index with ModesPassedCount.
        /// </summary>
        public UIModeButton[] ModeButtons;

        public AudioClip WalkWithoutShoesSound;

        public AudioClip WalkInShoesSound;

        public AudioClip ScateboardingSound;

        /// <summary>
        /// True while Tommy is crossing; OnPressTurtle ignores taps until CompletePass clears it.
        /// </summary>
        public bool IsAnimate;

        /// <summary>
        /// Set after a crossing made during the tutorial; the modes' AfterTommyPressedAction read
        /// it to move the tutorial to the next mode, and OnNavigatedTo resets it.
        /// </summary>
        public bool TutorialBridgeCrossed;

        /// <summary>
        /// How many tutorial modes are unlocked past the first (0 to 2), kept in step with
        /// AppOptions.ModesPassedCount.
        /// </summary>
        public int ModesPassedCount = 0;

        public TapHandHint HandHint;

        /// <summary>
        /// Repeating hints; StopAllHints stops both, and StopAllModeHints stops only the mode one.
        /// </summary>
        private RepeatHint _tapOnTommyCombineHint;

        private RepeatHint _tapOnModeCombineHint;

        /// <summary>
        /// The mode the tutorial expects the child to pick next; it is only assigned while the
        /// tutorial is unfinished, and both Block...IfNeed methods compare against it.
        /// </summary>
        private Mode _tutorialWaitingMode;

        /// <summary>
        /// One-shot timers for delayed hand hints; each is a component added to this GameObject and
        /// is destroyed when it fires or when a newer one replaces it.
        /// </summary>
        private DispatcherTimer _tapOnModeHintTimer;

        private DispatcherTimer _tapOnTommyHintTimer;

        private string ItemName()
        {
            // Joins each Letter's LetterName in array order, e.g. "c", "a", "t" gives "cat"; used
            // as the item name the Airplane carries.
            return Letters.Aggregate<Letter, string>(string.Empty, (current, letter) => current + letter.LetterName);
        }

        public UIModeButton ModeButtonByType(ModeType modeType)
        {
            // First throws if no button has the given type.
            return ModeButtons.First(b => b.ModeType == modeType);
        }

        private void DrawCurrentTask()
        {
            // ElementAt needs the index in range; the word is split into one-character strings,
            // e.g. "dog" sets Letters[0..2] to "d", "o", "g", and slots past the word's length
            // keep their earlier letters.
            var word = ListWords.LearnToBlendWordList.ElementAt(_currentTaskIndex);
            var letterNames = word.ToCharArray().Select(c => c.ToString()).ToArray();
            for (var i = 0; i < letterNames.Length; i++)
            {
                Letters[i].LetterName = letterNames[i];
            }
            // Puts Tommy back before the bridge, so each new word starts with an uncrossed bridge.
            Turtle.MoveToInitialPosition();
            MakeNavigationButtonColorful();
        }

        public void NextTask()
        {
            _currentTaskIndex++;
            // Wraps around, e.g. with 10 words index 9 becomes 10 and is reset to 0.
            if (_currentTaskIndex >= ListWords.LearnToBlendWordList.Count)
            {
                _currentTaskIndex = 0;
            }
            DrawCurrentTask();
        }

        public override void OnNavigatedTo(object arg)
        {
            // Logs an analytics event for starting this activity.
            FlurryAgent.Instance.logEvent("Started activity #1");
            base.OnNavigatedTo(arg);
            StopAllHintHands();
            ModesPassedCount = Application.AppOptions.ModesPassedCount;
            var enableControls = !Application.AppOptions.TutorialIsFinished;
            // Starts at 1, so the first button is never changed here; during the tutorial button i
            // is enabled only when ModesPassedCount >= i (with 1, button 1 on and button 2 off),
            // and after it every button is enabled.
            for (var i = 1; i < ModeButtons.Length; i++)
            {
                ModeButtons[i].IsEnabled = !enableControls || !(ModesPassedCount < i);
            }
            // After the tutorial the cane mode is preselected; otherwise the tutorial waits for
            // the mode at the saved progress step.
            if (Application.AppOptions.TutorialIsFinished)
            {
                NextTaskButton.SetActive(true);
                ModeButtonByType(ModeType.Cane).OnButtonPress();
                Turtle.PrepareForCane();
            }
            else
            {
                NextTaskButton.SetActive(false);
                Turtle.PrepareForTutorial();
                // ModesPassedCount must index Mode.Modes (0 to 2), otherwise this throws.
                _tutorialWaitingMode = Mode.Modes[ModesPassedCount];
            }
            // Awake resets AppOptions.CurrentWordIndex to 0, so this only restores the word across
            // navigations made while this page object exists.
            _currentTaskIndex = Application.AppOptions.CurrentWordIndex;
            TutorialBridgeCrossed = false;
            DrawCurrentTask();
            Application.MediaPlayer.PlayBackgroundMusicIfEnabled();
            Application.MediaPlayer.MakeBackgroundMusicQuiet();
        }

        /// <summary>
        /// Runs once navigation has finished: moves the progress bar if needed, resets the Airplane
        /// and Turtle, then either repeats the tap-on-Tommy hint after one second or starts the
        /// tutorial step.
        /// </summary>
        public override void OnNavigatedToCompleted()
        {
            base.OnNavigatedToCompleted();
            MoveProgressBarIfNeed();
            Airplane.MoveToStartPosition();
            Turtle.MoveToInitialPosition();
            if (Application.AppOptions.TutorialIsFinished)
            {
                ShowRepeatTapOnTommyHint(TimeSpan.FromSeconds(1));
            }
            else
            {
                PlayTutorial();
            }
        }

        /// <summary>
        /// Plays the intro for the mode at the saved tutorial step and starts that mode's repeating
        /// hint after a delay; steps past cane also write ModesPassedCount back.
        /// </summary>
        private void PlayTutorial()
        {
            Mode.CurrentModeType = Mode.Modes[Application.AppOptions.ModesPassedCount].ModeType;
            if (Mode.CurrentModeType == ModeType.Cane)
            {
                Debug.Log("Tutorial mode = 0 ");
                // The cane step plays two phrases in sequence and starts its silent mode hint 9.4
                // s later.
                Application.MediaPlayer.PlaySoundsLine(TimeSpan.FromSeconds(0.5), new[] { "phrase1", "phrase19" });
                ShowRepeatModeHint(Mode.CurrentMode, TimeSpan.FromSeconds(9.4), true);
            }
            if (Mode.CurrentModeType == ModeType.Sneakers)
            {
                Debug.Log("Tutorial mode = 1 ");
                Application.MediaPlayer.PlaySound("act1/Intro_sneakers");
                ShowRepeatModeHint(Mode.CurrentMode, TimeSpan.FromSeconds(10), true);
                ModesPassedCount = 1;
                // Keeps a saved 2 from being lowered back to 1.
                if (Application.AppOptions.ModesPassedCount != 2)
                {
                    Application.AppOptions.ModesPassedCount = ModesPassedCount;
                }
            }
            if (Mode.CurrentModeType == ModeType.Skateboard)
            {
                Debug.Log("Tutorial mode = 2 ");
                Application.MediaPlayer.PlaySound("act1/Intro_skateboard");
                ShowRepeatModeHint(Mode.CurrentMode, TimeSpan.FromSeconds(10.5), true);
                ModesPassedCount = 2;
                Application.AppOptions.ModesPassedCount = ModesPassedCount;
                // The skateboard step is the last one, so the next-task button is shown here.
                NextTaskButton.SetActive(true);
            }
        }

        /// <summary>
        /// The callback counts its calls; voice plays only on the first call and only when silent
        /// is false, so with silent true every repeat is hand-only. The two seconds it returns is
        /// handed back to RepeatHint on each call.
        /// </summary>
        private void ShowRepeatModeHint(Mode currentMode, TimeSpan firstDelay, bool silent = false)
        {
            // Local to each call, so every new repeating hint starts counting from zero.
            var repeatsCount = 0;
            _tapOnModeCombineHint = new RepeatHint(gameObject, firstDelay, TimeSpan.FromSeconds(5), int.MaxValue, () =>
            {
                repeatsCount++;
                ShowModeHint(TimeSpan.Zero, currentMode, repeatsCount == 1 && !silent);
                return TimeSpan.FromSeconds(2);
            });
            _tapOnModeCombineHint.Start();
        }

        private void MoveProgressBarIfNeed()
        {
            if (ProgressBarIntersectsModeButton)
            {
                ProgressBar.Layout = CyneTec.Unity3D.ProgressTools.ProgressBarLayout.BottomOfScreen;
                ProgressBar.DrawProgressItems();
            }
        }

        private bool ProgressBarIntersectsModeButton
        {
            get
            {
                // Counts as overlap when the mode buttons' parent and the bar are under 170 local
                // units apart vertically, e.g. y 100 vs 200 gives 100 < 170, so the bar moves to
                // the bottom of the screen.
                return Math.Abs(ModeButtons[0].transform.parent.localPosition.y - ProgressBar.transform.localPosition.y) < 170;
            }
        }

        /// <summary>
        /// Saves the word index, stops Turtle and Airplane animations, parks the Airplane, unlocks
        /// controls through CompletePass, frees letter textures, shows navigation again (it is
        /// hidden during a skateboard crossing) and stops all audio.
        /// </summary>
        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            Application.AppOptions.CurrentWordIndex = _currentTaskIndex;
            Airplane.MoveToStartPosition();
            Airplane.IsUserInteractionEnabled = false;
            Turtle.IsUserInteractionEnabled = true;
            Turtle.StopAllAnimations();
            Airplane.StopAllAnimations();
            Airplane.MoveToEndPosition();
            CompletePass();
            UnloadLetters();
            NavigationControls.SetActive(true);
            Application.MediaPlayer.StopAllSounds();
            Application.MediaPlayer.StopAllSoundEffects();
            Application.MediaPlayer.Finalize();
        }

        private void UnloadLetters()
        {
            for (var i = 0; i < Letters.Length; i++)
            {
                Letters[i].UnloadTextures();
            }
        }

        /// <summary>
        /// Locks or unlocks the first three letters and mode buttons and the next-task collider;
        /// even with state true, a button whose index is above ModesPassedCount stays locked (with
        /// 1, buttons 0 and 1 unlock and 2 stays locked). Needs at least three of each.
        /// </summary>
        private void SetModesControlToState(bool state)
        {
            NextTaskButton.GetComponent<BoxCollider>().enabled = state;
            for (var i = 0; i < 3; i++)
            {
                Letters[i].IsUserInteractionEnabled = state;
                ModeButtons[i].IsUserInteractionEnabled = state && !(i > ModesPassedCount);
            }
        }

        private void CompletePass()
        {
            IsAnimate = false;
            SetModesControlToState(true);
        }

        /// <summary>
        /// Callback passed to Turtle.AnimateMovingAndSayWord. In skateboard mode the level is
        /// counted and the Airplane flies in with the word; controls stay locked until the
        /// progress-bar animation that follows the Airplane hiding calls CompletePass. In the other
        /// modes the pass completes at once, then either a repeat hint or the mode's
        /// BridgeCrossedAction follows.
        /// </summary>
        private void AfterTommyCrossedBridge()
        {
            if (Mode.CurrentModeType == ModeType.Skateboard)
            {
                NavigationControls.SetActive(false);
                // Assigned before FlyToCenter, so the handler is already in place when the
                // Airplane hides.
                Airplane.HideCompleted = () =>
                                             {
                                                 AnimateUpdateProgressBar(() =>
                                                                              {
                                                                                  ShowRepeatTapOnTommyHint(
                                                                                      TimeSpan.FromSeconds(2));
                                                                                  CompletePass();
                                                                                  Mode.CurrentMode
                                                                                      .BridgeCrossedAction
                                                                                      .Invoke();
                                                                                  NavigationControls.SetActive(true);
                                                                                  if (NeedShowAchivement)
                                                                                  {
                                                                                      ShowAchievement();
                                                                                  }
                                                                              });
                                             };
                IncreasePassedLevelCount();
                TryGiveRewardPiece();
                if (NeedShowAchivement)
                {
                    // Grays the navigation button while an achievement is still to be shown.
                    MakeNavigationButtonGray();
                }
                Airplane.CurrentItemName = ItemName();
                Airplane.MoveToStartPosition();
                Airplane.FlyToCenter();
            }
            else
            {
                CompletePass();
                // Outside the tutorial, or on a second crossing in the same tutorial step, only
                // the tap hint repeats; the first tutorial crossing runs the mode's own
                // BridgeCrossedAction.
                if (Application.AppOptions.TutorialIsFinished || TutorialBridgeCrossed)
                {
                    ShowRepeatTapOnTommyHint(TimeSpan.FromSeconds(2));
                }
                else
                {
                    Mode.CurrentMode.BridgeCrossedAction();
                }
            }
            // Set after the branches above have read it, so the first tutorial crossing still sees
            // false.
            if (!Application.AppOptions.TutorialIsFinished)
            {
                TutorialBridgeCrossed = true;
            }
        }

        /// <summary>
        /// Handles every tap on Tommy; hints stop even when the tap is then ignored during a
        /// crossing. A tap at the start triggers a crossing unless the tutorial blocks it. A tap
        /// after crossing sends Tommy back and then runs the tutorial step's action, moves to the
        /// next word (skateboard, after the tutorial), or hints at the next mode.
        /// </summary>
        private void OnPressTurtle()
        {
            StopAllHints();
            StopAllHintHands();
            if (IsAnimate)
            {
                return;
            }

            
            Application.MediaPlayer.StopAllSounds();
            if (Turtle.IsTurtleAtInitialPosition)
            {
                if (!Application.AppOptions.TutorialIsFinished && BlockTapOnTommyIfNeed())
                {
                    return;
                }
                SetModesControlToState(false);
                IsAnimate = true;
                // Duration comes from the mode in milliseconds, e.g. cane 6000 gives a 6 s
                // crossing.
                Turtle.AnimateMovingAndSayWord(TimeSpan.FromMilliseconds(Mode.CurrentMode.AnimationDuration), Mode.CurrentMode.SayLettersSeparated,
                                               AfterTommyCrossedBridge);
            }
            else
            {
                Turtle.MoveToInitialPosition();
                if (!Application.AppOptions.TutorialIsFinished)
                {
                    Mode.CurrentMode.AfterTommyPressedAction();
                }
                else if (Mode.CurrentModeType == ModeType.Skateboard)
                {
                    // After a skateboard round the activity moves to the next word and returns to
                    // cane mode.
                    NextTask();
                    Turtle.PrepareForCane();
                    SlowModeChecked();
                }
                else
                {
                    // The hint points at the button of the mode Mode.NextMode(true) returns,
                    // without voice.
                    ShowRepeatModeHint(Mode.NextMode(true), TimeSpan.FromSeconds(1), true);
                }
            }
        }

        private void StopAllHints()
        {
            if (_tapOnModeCombineHint != null)
            {
                _tapOnModeCombineHint.Stop();
            }
            if (_tapOnTommyCombineHint != null)
            {
                _tapOnTommyCombineHint.Stop();
            }
            if (_tapOnModeHintTimer != null)
            {
                _tapOnModeHintTimer.Stop();
            }
            if (_tapOnTommyHintTimer != null)
            {
                _tapOnTommyHintTimer.Stop();
            }
        }

        /// <summary>
        /// During the tutorial a tap is refused when the current mode is not the awaited one or no
        /// mode button is pressed (UIModeButton.Current is null); the awaited mode's hint then
        /// repeats with voice on its first show.
        /// </summary>
        private bool BlockTapOnTommyIfNeed()
        {
            if (_tutorialWaitingMode != null)
            {
                if (_tutorialWaitingMode != Mode.CurrentMode || UIModeButton.Current == null)
                {
                    ShowRepeatModeHint(_tutorialWaitingMode, TimeSpan.Zero);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Also called from OnPressTurtle after a skateboard round; if the tutorial refuses the
        /// change, nothing else happens.
        /// </summary>
        public void SlowModeChecked()
        {
            if (BlockModeChangingIfNeed(ModeType.Cane))
            {
                return;
            }
            ModeButtonByType(ModeType.Cane).OnButtonPress();
            Turtle.PrepareForCane();
            StopAllModeHints();
            if (Application.AppOptions.TutorialIsFinished)
            {
                ShowRepeatTapOnTommyHint(TimeSpan.FromSeconds(2));
            }
            else
            {
                Application.MediaPlayer.PlaySound("act1/Hint_LetsGo", true);
                // A one-shot hint with voice at 3 s, then hand-only repeats starting at 9 s.
                ShowTapOnTommyHint(TimeSpan.FromSeconds(3), true, TapOnTommySoundName);
                ShowRepeatTapOnTommyHint(TimeSpan.FromSeconds(9));
            }
        }

        public void NormalModeChecked()
        {
            if (BlockModeChangingIfNeed(ModeType.Sneakers))
            {
                return;
            }
            // Stops pending mode hints once the change is allowed, since the awaited mode has now
            // been picked.
            StopAllModeHints();
            ModeButtonByType(ModeType.Sneakers).OnButtonPress();
            Turtle.PrepareForSneakers();
            if (Application.AppOptions.TutorialIsFinished)
            {
                ShowRepeatTapOnTommyHint(TimeSpan.FromSeconds(2));
            }
            else
            {
                Application.MediaPlayer.PlaySound("act1/Hint_LetsGo", true);
                ShowRepeatTapOnTommyHint(TimeSpan.FromSeconds(4));
            }
        }

        public void FastModeChecked()
        {
            if (BlockModeChangingIfNeed(ModeType.Skateboard))
            {
                return;
            }
            StopAllModeHints();
            ModeButtonByType(ModeType.Skateboard).OnButtonPress();
            Turtle.PrepareForScate();
            if (Application.AppOptions.TutorialIsFinished)
            {
                ShowRepeatTapOnTommyHint(TimeSpan.FromSeconds(2));
            }
            else
            {
                // Picking skateboard in the tutorial reveals the next-task button.
                NextTaskButton.SetActive(true);
                Application.MediaPlayer.PlaySound("act1/Hint_LetsGo", true);
                ShowRepeatTapOnTommyHint(TimeSpan.FromSeconds(4));
            }
        }

        /// <summary>
        /// Leaves the tap-on-Tommy hints running.
        /// </summary>
        private void StopAllModeHints()
        {
            if (_tapOnModeCombineHint != null)
            {
                _tapOnModeCombineHint.Stop();
            }
            if (_tapOnModeHintTimer != null)
            {
                _tapOnModeHintTimer.Stop();
            }
        }

        /// <summary>
        /// Returns true to refuse a mode change, always clearing the hand first. Only while the
        /// tutorial runs with an awaited mode: picking the awaited mode when it is already current
        /// hints at Tommy; picking any other mode hints at the awaited button, or at Tommy if the
        /// awaited mode is already current. Picking the awaited mode when it isn't current is
        /// allowed.
        /// </summary>
        private bool BlockModeChangingIfNeed(ModeType modeType)
        {
            StopAllHintHands();
            if (!Application.AppOptions.TutorialIsFinished && _tutorialWaitingMode != null)
            {
                var tutorialModeButton = ModeButtonByType(_tutorialWaitingMode.ModeType);
                var checkedButton = ModeButtonByType(modeType);
                if (tutorialModeButton == checkedButton && UIModeButton.Current == tutorialModeButton)
                {
                    ShowTapOnTommyHint(TimeSpan.Zero, true, TapOnTommySoundName);
                    return true;
                }
                if (tutorialModeButton != checkedButton)
                {
                    if (UIModeButton.Current != tutorialModeButton)
                    {
                        ShowModeHint(TimeSpan.Zero, _tutorialWaitingMode, true);
                    }
                    else
                    {
                        ShowTapOnTommyHint(TimeSpan.Zero, true, TapOnTommySoundName);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resets the word index, builds the modes, starts in cane mode and routes the reward
        /// counter to AppOptions; the delegates are set before base.Awake runs, so they are in
        /// place for it.
        /// </summary>
        protected override void Awake()
        {
            Application.AppOptions.CurrentWordIndex = 0;
            InitializeModes();
            Mode.CurrentModeType = ModeType.Cane;
            foreach (var modeButton in ModeButtons)
            {
                modeButton.StatePressedWhiteName = "white";
            }
            GetPassedLevelsCount = () => Application.AppOptions.LearnToBlend_PassedLevelsCountToReward;
            SavePassedLevelsCount = (passedLevels) =>
                                    {
                                        Application.AppOptions.LearnToBlend_PassedLevelsCountToReward = passedLevels;
                                    };
            base.Awake();
        }

        /// <summary>
        /// Three modes in tutorial order, so ModesPassedCount 0, 1 and 2 index cane, sneakers and
        /// skateboard; crossing durations are 6000, 3250 and 1800 ms, and only the first two say
        /// letters separately.
        /// </summary>
        private void InitializeModes()
        {
            Mode.Modes = new List<Mode>
                             {
                                 new Mode
                                     {
                                         SoundEffectOnMoving = WalkWithoutShoesSound, IsAudioClipLooped = true,
                                         HintVoiceName = TapOnWalkingStick, AnimationDuration = 6000,
                                         AnimationName = "PlaySlow", SayLettersSeparated = true,
                                         BridgeCrossedAction = () =>
                                                                   {
                                                                       Application.MediaPlayer.PlaySound("phrase11_great");
                                                                       // After praise, a whispered tap hint at 1.5 s and
                                                                       // hand-only repeats from 10 s.
                                                                       ShowTapOnTommyHintWhispers(TimeSpan.FromSeconds(1.5));
                                                                       ShowRepeatTapOnTommyHint(
                                                                           TimeSpan.FromSeconds(10));
                                                                   },
                                         AfterTommyPressedAction = () =>
                                             {
                                                 // Acts only after a tutorial crossing in cane mode:
                                                 // the awaited mode moves on, the sneakers intro
                                                 // plays, its hint starts after 10 s and the sneakers
                                                 // button is enabled.
                                                 if (TutorialBridgeCrossed && ModesPassedCount >= 0)
                                                 {
                                                     _tutorialWaitingMode = Mode.NextMode(false);
                                                     Application.MediaPlayer.PlaySound("act1/Intro_sneakers");
                                                     ShowRepeatModeHint(_tutorialWaitingMode,
                                                                        TimeSpan.FromSeconds(10), true);
                                                     TutorialBridgeCrossed = false;
                                                     ModesPassedCount = 1;
                                                     // Keeps a saved 2 from being lowered to 1.
                                                     if (Application.AppOptions.ModesPassedCount != 2)
                                                     {
                                                         Application.AppOptions.ModesPassedCount = ModesPassedCount;
                                                     }
                                                     ModeButtonByType(ModeType.Sneakers).IsEnabled = true;
                                                 }
                                             }
                                     },
                                     //step 2
                                 new Mode
                                     {
                                         ModeType = ModeType.Sneakers, SoundEffectOnMoving = WalkInShoesSound,
                                         IsAudioClipLooped = true, HintVoiceName = TapOnSneakersSoundName,
                                         AnimationDuration = 3250, AnimationName = "PlayNormal",
                                         SayLettersSeparated = true,
                                         BridgeCrossedAction = () =>
                                                                   {
                                                                       Application.MediaPlayer.PlaySound("phrase11_great");
                                                                       ShowRepeatTapOnTommyHint(TimeSpan.FromSeconds(3));
                                                                   },
                                         AfterTommyPressedAction = () =>
                                             {
                                                 // Moves the tutorial to skateboard once sneakers is
                                                 // crossed; if sneakers isn't unlocked yet, only the
                                                 // crossing flag is cleared.
                                                 if (TutorialBridgeCrossed && ModesPassedCount >= 1)
                                                 {
                                                     _tutorialWaitingMode = Mode.NextMode(false);
                                                     Application.MediaPlayer.PlaySound("act1/Intro_skateboard");
                                                     ShowRepeatModeHint(_tutorialWaitingMode, TimeSpan.FromSeconds(10.5), true);
                                                     TutorialBridgeCrossed = false;
                                                     // Writes 2 both locally and to the saved options.
                                                     Application.AppOptions.ModesPassedCount = ModesPassedCount = 2;
                                                     ModeButtonByType(ModeType.Skateboard).IsEnabled = true;
                                                     NextTaskButton.SetActive(true);
                                                 }
                                                 else if (ModesPassedCount < 1)
                                                 {
                                                     TutorialBridgeCrossed = false;
                                                 }
                                             }
                                     },
                                     //step 3
                                 new Mode
                                     {
                                         ModeType = ModeType.Skateboard, SoundEffectOnMoving = ScateboardingSound,
                                         HintVoiceName = TapOnSkateboardSoundName, AnimationDuration = 1800,
                                         AnimationName = "PlayFast",
                                         BridgeCrossedAction = () =>
                                                                   {
                                                                       // Crossing on the skateboard ends the tutorial and
                                                                       // saves that fact.
                                                                       Application.AppOptions.TutorialIsFinished = true;
                                                                       ShowRepeatTapOnTommyHint(TimeSpan.FromSeconds(3));
                                                                   }
                                     }
                             };
        }

        /// <summary>
        /// Does nothing while the hand is already animating. Zero delay shows the hand and voice at
        /// once; any other delay replaces the earlier pending timer with a one-shot one that
        /// destroys itself when it fires or when disabled.
        /// </summary>
        private void ShowModeHint(TimeSpan delay, Mode targetMode, bool playVoice)
        {
            if (HandHint.IsAnimating)
            {
                return;
            }
            if (delay == TimeSpan.Zero)
            {
                ShowModeHintHand(targetMode);
                if (playVoice)
                {
                    Application.MediaPlayer.PlaySound(targetMode.HintVoiceName);
                }
            }
            else
            {
                if (_tapOnModeHintTimer != null)
                {
                    Destroy(_tapOnModeHintTimer);
                }
                _tapOnModeHintTimer = gameObject.AddComponent<DispatcherTimer>();
                _tapOnModeHintTimer.Interval = delay;
                _tapOnModeHintTimer.DestroyOnDisable = true;
                _tapOnModeHintTimer.Tick += (sender, args) =>
                {
                    Destroy(_tapOnModeHintTimer);
                    ShowModeHintHand(targetMode);
                    if (playVoice)
                    {
                        Application.MediaPlayer.PlaySound(targetMode.HintVoiceName);
                    }
                };
                _tapOnModeHintTimer.Begin();
            }
        }

        private void ShowModeHintHand(Mode targetMode)
        {
            var targetPoint = ModeButtonByType(targetMode.ModeType).gameObject.transform.position;
            // The hand starts 0.15 world units left of and below the button and moves onto it over
            // 0.3 s.
            var startPoint = targetPoint - new Vector3(0.15f, 0.15f);
            HandHint.Init(startPoint, targetPoint, TimeSpan.FromSeconds(0.3));
            HandHint.Play();
        }

        private void ShowTapOnTommyHintHand()
        {
            if (HandHint.IsAnimating)
            {
                return;
            }
            // Aims 0.4 world units above the Turtle's origin.
            var targetPoint = new Vector3(Turtle.transform.position.x, Turtle.transform.position.y + 0.4f);
            var startPoint = targetPoint - new Vector3(0.15f, 0.15f);
            HandHint.Init(startPoint, targetPoint, TimeSpan.FromSeconds(0.3));
            HandHint.Play();
        }

        /// <summary>
        /// Works like ShowModeHint, but the busy-hand check sits in ShowTapOnTommyHintHand, so when
        /// the hand is already animating the voice can still play.
        /// </summary>
        private void ShowTapOnTommyHint(TimeSpan delay, bool playVoice, string voiceName = TapOnTommySoundName)
        {
            if (delay == TimeSpan.Zero)
            {
                ShowTapOnTommyHintHand();
                if (playVoice)
                {
                    Application.MediaPlayer.PlaySound(voiceName);
                }
            }
            else
            {
                if (_tapOnTommyHintTimer != null)
                {
                    Destroy(_tapOnTommyHintTimer);
                }
                _tapOnTommyHintTimer = gameObject.AddComponent<DispatcherTimer>();
                _tapOnTommyHintTimer.Interval = delay;
                _tapOnTommyHintTimer.DestroyOnDisable = true;
                _tapOnTommyHintTimer.Tick += (sender, args) =>
                {
                    Destroy(_tapOnTommyHintTimer);
                    ShowTapOnTommyHintHand();
                    if (playVoice)
                    {
                        Application.MediaPlayer.PlaySound(voiceName);
                    }
                };
                _tapOnTommyHintTimer.Begin();
            }
        }

        private void ShowTapOnTommyHintWhispers(TimeSpan delay)
        {
            // Same hint with a quieter voice clip.
            ShowTapOnTommyHint(delay, true, "act1/hint_tapOnTommySilent");
        }

        /// <summary>
        /// Replaces any running tap hint; each repeat shows the hand without voice and returns the
        /// length of TapOnTommySoundName to RepeatHint.
        /// </summary>
        private void ShowRepeatTapOnTommyHint(TimeSpan delay)
        {
            if (_tapOnTommyCombineHint != null)
            {
                _tapOnTommyCombineHint.Stop();
            }
            _tapOnTommyCombineHint = new RepeatHint(gameObject, delay, TimeSpan.FromSeconds(5), int.MaxValue,
                                          () =>
                                          {
                                              ShowTapOnTommyHint(TimeSpan.Zero, false, TapOnTommySoundName);
                                              return Application.MediaPlayer.GetSoundDuration(TapOnTommySoundName);
                                          }
                                          );
            _tapOnTommyCombineHint.Start();
        }

        private void StopAllHintHands()
        {
            HandHint.Stop();
        }

        /// <summary>
        /// Subscribes to Tommy's taps and gives the Turtle the same Letter array, so the word it
        /// says matches the letters drawn.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            Turtle.Pressed += OnPressTurtle;
            Turtle.Letters = Letters;
            Turtle.MoveToInitialPosition();
        }
    }
}
