/*
 * Runs the baseball word game. A target word is chosen and spoken as a prompt, then balls carrying
 * words are pushed until the child hits the ball with the target word. _playNewRoundOnEnter links
 * the navigation callbacks: when set, entering generates a new word task, walks Tommy in and plays
 * the full intro; when clear, a return visit keeps the current word and only repeats the prompt.
 * Each pushed ball reports back through OnBallHit or OnBallOut, and both lead to another PushBall.
 * A correct hit raises the saved Baseball counter, may give a reward piece, and ends in NextStep,
 * which either prompts again or shows the achievement.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Animations.EasingFunction;
using Assets.CyneTec.Unity3D.HandHint.Tap;
using Assets.CyneTec.Unity3D.Timer;
using Assets.Scripts.Models.Baseball;
using UnityEngine;

namespace Assets.Scripts.Pages
{
    public class BaseballPage : RewardablePageBase
    {
        public BallsGenerator BallsGenerator;
        public BaseballTommy Tommy;
        public UILabel ScoreboardLabel;
        public TapHandHint HandHint;

        private const string SoundsPrefix = "act4/act4_";
        private const string WordSoundPrefix = "shared/act4_5_6_word_";
        private const string ReminderSoundToFind = "intro2";
        private static readonly string[] IntroSoundsToFind = new string[] {"intro2", "intro4"};

        /// <summary>
        /// This field is static, so the alternation between intro prompts carries across visits and
        /// across page instances instead of restarting at 0.
        /// </summary>
        private static int _voiceToFindIndex = 0;

        private BaseballDataManager _dataSource;
        private bool _playHandHint = true;
        private bool _playNewRoundOnEnter = true;

        #region <<< PUBLIC METHODS >>>

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);

            FlurryAgent.Instance.logEvent("Started activity #4");
            MakeNavigationButtonColorful();

            // A new word task is made only when a fresh round is due. After a visit left
            // mid-round, the previous target word is kept.
            if (_playNewRoundOnEnter)
            {
                _dataSource.GenerateWordTask();
            }

            Application.MediaPlayer.PlayBackgroundMusicIfEnabled();
            Application.MediaPlayer.MakeBackgroundMusicQuiet();

            ScoreboardLabel.fontSize = ScoreboardLabel.height;
            ScoreboardLabel.text = PassedLevelsCount.ToString();
        }

        public override void OnNavigatedToCompleted()
        {
            if (_playNewRoundOnEnter)
            {
                Tommy.SetToInitPlace();
                var targetLocation = new Vector2(Tommy.TommyGameLocalPositionX, Tommy.gameObject.transform.localPosition.y);

                Tommy.AnimateGoToPoint(targetLocation, TimeSpan.FromSeconds(2.5), () => Tommy.StartBlink());

                // Tommy's 2.5-second walk and the intro run at the same time. The flag is cleared
                // only after intro1 (deferred by 1000) and the find prompt finish, so leaving
                // before then makes the next visit start a new round again.
                Application.MediaPlayer.DeferredSoundPlay(SoundsPrefix + "intro1", 1000, () =>
                {
                    VoiceIntroductionToFind(TimeSpan.FromSeconds(.5), () =>
                    {
                        _playNewRoundOnEnter = false;
                        Tommy.RotateToField();
                        PushBall();
                    });
                });
                return;
            }
            else
            {
                // A return mid-round skips the walk and the opening intro, and repeats the find
                // prompt with no delay.
                Tommy.StartBlink();
                VoiceIntroductionToFind(TimeSpan.Zero, () =>
                {
                    Tommy.RotateToField();
                    PushBall();
                });
            }

            base.OnNavigatedToCompleted();
        }

        public override void OnNavigatedFrom()
        {
            base.OnNavigatedFrom();
            Tommy.CancelAllAnimations();
            BallsGenerator.RemoveAllBalls();
            Application.MediaPlayer.StopAllSounds();
            Application.MediaPlayer.StopAllSoundEffects();
            Application.MediaPlayer.Finalize();

            // Destroys every DispatcherTimer component attached to this page's game object, so
            // none of them keeps running after the page is left.
            var timers = gameObject.GetComponents<DispatcherTimer>();
            foreach (var timer in timers)
            {
                Destroy(timer);    
            }
        }

        public override void OnNavigatedFromCompleted()
        {
            // Tommy is reset only when a new round is due, because the next entry walks him in
            // from his initial place.
            if (_playNewRoundOnEnter)
            {
                Tommy.SetToInitPlace();    
            }
            base.OnNavigatedFromCompleted();
        }

        #endregion

        protected override void Awake()
        {
            _dataSource = new BaseballDataManager();
            // Both delegates are assigned before base.Awake runs. They bind the base page's
            // passed-levels count to the Baseball_PassedLevelsCountToReward option.
            GetPassedLevelsCount = () => Application.AppOptions.Baseball_PassedLevelsCountToReward;
            SavePassedLevelsCount = delegate(int passedLevels) { Application.AppOptions.Baseball_PassedLevelsCountToReward = passedLevels; };
            base.Awake();
        }

        #region <<< PRIVATE METHODS >>>

        #region <<< Events handlers >>>

        private void OnBallOut()
        {
            PushBall();
        }

        private void OnBallHit(Ball2D ball)
        {
            // Any hit, right or wrong, turns the hand hint off for the rest of this page
            // instance's life.
            _playHandHint = false;
            // A correct hit scores and regenerates the word immediately, then defers NextStep
            // until the cheering and the progress-bar animation finish. A wrong hit plays the
            // reminder after 1.6 seconds and then pushes another ball.
            if (ball.Word.Equals(_dataSource.RightWord))
            {
                Tommy.BeatBall(ball);
                Tommy.RotateToUsAndBlink(Tommy.Smile);
                IncreasePassedLevelCount();
                TryGiveRewardPiece();

                if (NeedShowAchivement)
                {
                    MakeNavigationButtonGray();
                }

                ScoreboardLabel.text = PassedLevelsCount.ToString();
                _dataSource.GenerateWordTask();
                PlayCheering(() => AnimateUpdateProgressBar(NextStep));
            }
            else
            {
                Tommy.BeatBall(ball, true);
                Application.MediaPlayer.PlayIncorrectSound();
                VoiceReminderToFind(TimeSpan.FromSeconds(1.6), PushBall);
            }
        }

        #endregion

        private void PushBall()
        {
            // GetWord may return any word, not only the target, so the hint plays only when this
            // ball carries RightWord.
            var ball = BallsGenerator.PushBall(_dataSource.GetWord());
            if (_playHandHint && ball.Word.Equals(_dataSource.RightWord))
            {
                HandHint.Play();
            }

            // Handlers are attached to each new ball, and each hit or out leads to another
            // PushBall, which keeps a ball in play.
            ball.HitEvent += OnBallHit;
            ball.OutEvent += OnBallOut;
        }

        private void NextStep()
        {
            if (NeedShowAchivement)
            {
                _playNewRoundOnEnter = true;
                // ShowAchievement() runs while the arguments are evaluated, before PlaySound
                // starts, and PlaySound receives its return value as the second argument. Setting
                // the flag first makes the next entry open a new round.
                Application.MediaPlayer.PlaySound(SoundsPrefix + "intro_finish_round", ShowAchievement());
                return;
            }
            VoiceIntroductionToFind(TimeSpan.FromSeconds(1), () =>
            {
                PushBall();
                Tommy.RotateToField();
            });
        }

        #region <<< Voices >>>

        private void VoiceIntroductionToFind(TimeSpan delay, Action onComplete)
        {
            Debug.Log("Word To Find: " + _dataSource.RightWord);
            Application.MediaPlayer.PlaySoundsLine(delay, onComplete,
                SoundsPrefix + IntroSoundsToFind[_voiceToFindIndex],
                WordSoundPrefix + _dataSource.RightWord);
            // Example: at index 0 the call plays intro2 and then the word. The index becomes 1, so
            // the next call uses intro4. After that the index reaches 2 and wraps back to 0.
            _voiceToFindIndex++;

            if (_voiceToFindIndex >= IntroSoundsToFind.Length)
            {
                _voiceToFindIndex = 0;
            }
        }

        private void VoiceReminderToFind(TimeSpan delay, Action onComplete)
        {
            Application.MediaPlayer.PlaySoundsLine(delay, () =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            },
                SoundsPrefix + ReminderSoundToFind,
                WordSoundPrefix + _dataSource.RightWord);
        }

        private void PlayCheering(Action onComplete)
        {
            Application.MediaPlayer.DeferredSoundPlay("SoundEffects/act4/kids_cheering", 300, () =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            }, false);
        }

        #endregion

        #endregion
    }
}
