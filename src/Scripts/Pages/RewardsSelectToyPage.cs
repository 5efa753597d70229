/*
 * Drives the rewards toy-selection screen, where each SelectToyBlueprint in Toys is drawn locked
 * or unlocked and as assembled or ready, based on RewardsDataManager.Instance.RewardsToSelect.
 * Clicking an unlocked toy records its reward id and reveals PlayButton, which hands that id to
 * the shared data manager and navigates to GameMenuPage. When the garage is full, entering the
 * page slips GameMenuPage into the navigation stack just below this page, and a reset takes that
 * entry out again. Two RepeatHint instances, a swipe-hand hint and a Storyboard that nudges the
 * strip give voice and visual prompts, started and stopped from navigation callbacks and toy
 * clicks.
 */
namespace Assets.Scripts.Pages {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;

    using Assets.CyneTec.Unity3D.Animations;
    using Assets.CyneTec.Unity3D.Application;
    using Assets.CyneTec.Unity3D.HandHint.Swipe;
    using Assets.CyneTec.Unity3D.HandHint.Tap;
    using Assets.CyneTec.Unity3D.Pages;
    using Assets.CyneTec.Unity3D.Strip;
    using Assets.Scripts.Models.Rewards;

    using Application = Assets.Scripts.Application;
    using Scrollbar = UnityEngine.UI.Scrollbar;

    public class RewardsSelectToyPage : RewardablePageBase {
        /// <summary>
        /// Intro voice variants are numbered from 1 up to this count; the rotating intro cycles
        /// only through the upper two.
        /// </summary>
        private const int IntroVoicesCount = 3;

        /// <summary>
        /// Cleared on the first OnNavigatedToCompleted, so the scroll hint plays once per lifetime
        /// of this page object.
        /// </summary>
        private bool _firstLaunch = true;

        /// <summary>
        /// Starts at 2, so the first rotating intro plays variant 2.
        /// </summary>
        private int _introVoiceIndex = IntroVoicesCount - 1;

        public SelectToyBlueprint[] Toys;

        public UIButtonSimple PlayButton;

        public UIButtonSimple ResetButton;

        public GameObject Board;

        public PageBase GameMenuPage;

        public StripManager StripManager;

        /// <summary>
        /// Set only by clicking an unlocked toy, and consumed by PlayButton, which only becomes
        /// active after such a click.
        /// </summary>
        private string _selectedRewardId;

        private RepeatHint _repeatButtonPlayHint;

        public TapHandHint TapButtonHintHand;

        public SwipeHandHint SwipeHintHand;

        public UIButtonSimple CheatButton2;

        private RepeatHint _repeatSelectVoiceHint;

        private Storyboard _stripHintStoryboard;

        protected override void Awake() {
            base.Awake();

            // Repeats the select-toy voice prompt while the player has not chosen a toy; started
            // on navigation completion and stopped by any toy click.
            _repeatSelectVoiceHint = new RepeatHint(
                gameObject,
                TimeSpan.FromSeconds(7),
                TimeSpan.FromSeconds(7),
                4,
                () => {
                    Application.MediaPlayer.PlaySound("rewards/Intro_selectToys_before_v1");
                    // The returned span is handed back to RepeatHint after each play.
                    return TimeSpan.FromSeconds(1);
                });

            CheatButton2.Click += (sender, args) => {
                MakeGarageAlmostFull();
            };

            // Points the tap hand at PlayButton; started once a toy is checked and stopped when
            // leaving the page.
            _repeatButtonPlayHint = new RepeatHint(
                TapButtonHintHand.gameObject,
                TimeSpan.FromSeconds(2),
                TimeSpan.FromSeconds(5),
                1,
                () => {
                    TapButtonHintHand.Init(new Vector2(0.5f, 0.5f), PlayButton.transform.position);
                    TapButtonHintHand.Play();
                    return TimeSpan.FromSeconds(1.5);
                });

            PlayButton.Click += (sender, args) => {
                // The chosen id and the cleared assemble state go onto the shared singleton before
                // navigating, so they are in place when the game menu page becomes current.
                RewardsDataManager.Instance.CurrentRewardId = _selectedRewardId;
                RewardsDataManager.Instance.ClearCurrentRewardsAssemble();
                ApplicationBase.NavigationController.NavitageTo(GameMenuPage);
                // When the garage was full, this drops the GameMenuPage entry that OnNavigatedTo
                // inserted below this page.
                RemovePreviousPage();
            };

            ResetButton.Click += (sender, args) => {
                ResetToys();
                // Raises a flag in the shared app options, which outlives this page.
                Assets.Scripts.Application.AppOptions.RewardsWasResetted = true;
            };
        }

        protected override void Start() {
            base.Start();
            // The gallery is built only here in Start, so click and drag handlers are attached
            // once per toy; later visits only refresh state through UpdateCheckAndAssembleInfo.
            DrawToysGallery();
            UpdateCheckAndAssembleInfo();
        }

        private void MakeGarageAlmostFull() {
            RewardsDataManager.Instance.MakeGarageAlmostFull();
            UpdateCheckAndAssembleInfo();
            // Stops one short of the end, so the last toy is not redrawn as assembled here.
            for (int i = 0; i < Toys.Length - 1; i++) {
                Toys[i].DrawAsAssembled();
            }
        }

        public override void OnNavigatedTo(object arg) {
            base.OnNavigatedTo(arg);
            Application.MediaPlayer.StopAllSounds();
            Application.MediaPlayer.StopAllSoundEffects();
            Application.MediaPlayer.Finalize();
            Application.MediaPlayer.PlayBackgroundMusicIfEnabled();
            Application.MediaPlayer.MakeBackgroundMusicQuiet();
            UpdateCheckAndAssembleInfo();
            StripManager.Redraw();
            // Snaps the strip back to the origin on every visit, discarding any scroll position
            // left from before.
            StripManager.transform.position = Vector3.zero;

            // Play stays hidden until a toy is checked again.
            PlayButton.gameObject.SetActive(false);

            bool garageIsFull = RewardsDataManager.Instance.IsGarageFull;
            ResetButton.gameObject.SetActive(garageIsFull);
            HomeButton.gameObject.SetActive(garageIsFull);

            if (garageIsFull) {
                // Inserting at Count - 1 places GameMenuPage just below the top entry, and the
                // increment keeps CurrentPageIndex on that same top entry; for example Pages [A,
                // this] with index 1 becomes [A, GameMenuPage, this] with index 2.
                NavigationController.Pages.Insert(NavigationController.Pages.Count - 1, GameMenuPage);
                NavigationController.CurrentPageIndex++;
            }
        }

        private void RemovePreviousPage() {
            // Drops the entry just below the top of the stack and points CurrentPageIndex at the
            // new top, e.g. [A, GameMenuPage, this] becomes [A, this] with index 1.
            NavigationController.Pages.RemoveAt(NavigationController.Pages.Count - 2);
            NavigationController.CurrentPageIndex = NavigationController.Pages.Count - 1;
        }

        private void ResetToys() {
            RewardsDataManager.Instance.ResetAllRewards();
            ResetButton.gameObject.SetActive(false);
            HomeButton.gameObject.SetActive(false);

            UpdateCheckAndAssembleInfo();

            // ResetButton is visible only while the garage is full, so the entry removed here is
            // the GameMenuPage inserted on entry.
            RemovePreviousPage();
            RemoveChecks();
        }

        public override void OnNavigatedToCompleted() {
            base.OnNavigatedToCompleted();

            // Only one voice line plays per visit: full garage first, then the one-off intro while
            // the options flag is set, otherwise the rotating intro.
            if (RewardsDataManager.Instance.IsGarageFull) {
                Application.MediaPlayer.DeferredSoundPlay("rewards/SelectToysAgain", 700);
            }
            else if (Assets.Scripts.Application.AppOptions.BlueprintsPlayIntro) {
                Application.MediaPlayer.DeferredSoundPlay("rewards/Intro_selectToys_before_t1", 700);
                // Clearing the flag makes the one-off intro play only once; later visits fall
                // through to the rotating intro.
                Assets.Scripts.Application.AppOptions.BlueprintsPlayIntro = false;
            }
            else {
                PlaySelectToysIntro();
            }

            if (_firstLaunch) {
                _firstLaunch = false;
                ShowScrollHint();
            }

            _repeatSelectVoiceHint.Start();
        }

        private void PlaySelectToysIntro() {
            Application.MediaPlayer.DeferredSoundPlay("rewards/Intro_selectToys_before_v" + _introVoiceIndex, 1000);
            // Alternates variants 2 and 3: index 2 plays v2 and becomes 3, then v3 plays, the
            // index reaches 4, exceeds the count of 3 and wraps back to 2.
            _introVoiceIndex++;
            if (_introVoiceIndex > IntroVoicesCount) {
                _introVoiceIndex = IntroVoicesCount - 1;
            }
        }

        private void UpdateCheckAndAssembleInfo() {
            var rewards = RewardsDataManager.Instance.RewardsToSelect;
            for (int i = 0; i < Toys.Length; i++) {
                SelectToyBlueprint toy = Toys[i];
                // First throws InvalidOperationException if no reward in RewardsToSelect has this
                // toy's RewardId, so every toy in Toys must have a matching reward.
                RewardModel reward = rewards.First(t => t.Id == toy.RewardId);
                if (reward.Assembled) {
                    toy.DrawAsAssembled();
                }
                else {
                    toy.DrawAsReadyToSelect();
                }
            }
        }

        private void DrawToysGallery() {
            // Clears any checkmarks before the toys are drawn.
            RemoveChecks();

            var rewards = RewardsDataManager.Instance.RewardsToSelect;

            for (int i = 0; i < Toys.Length; i++) {
                var toy = Toys[i];
                var rewardsModel = rewards.First(t => t.Id == toy.RewardId);
                // The lock state is captured once per toy when the gallery is drawn and the click
                // handler closes over it; a later switch to the full version will not unlock toys
                // already drawn. A toy that the inspector does not lock follows the rewards data.
                bool isToyLocked = (toy.LockedInLite || !rewardsModel.AvailableInLite) && !ApplicationBase.Current.IsFullVersion;

                if (isToyLocked) {
                    toy.DrawLocked();
                }
                else {
                    toy.DrawUnlocked();
                }

                toy.Clicked += () => {
                    if (isToyLocked) {
                        ((Application)ApplicationBase.Current).ShowFullVersionPromo(this);
                        // The voice hint is paused while the promo is up and restarted by the
                        // coroutine once every popup has closed.
                        _repeatSelectVoiceHint.Stop();
                        StartCoroutine(RenewHintWhenPopupsClosed());
                    }
                    else {
                        _selectedRewardId = rewardsModel.Id;
                        // Unchecking every toy first leaves at most one toy checked.
                        RemoveChecks();
                        toy.Check();
                        PlayButton.gameObject.SetActive(true);
                        _repeatButtonPlayHint.Start();
                        _repeatSelectVoiceHint.Stop();
                        // Cuts off any intro or hint voice still playing as soon as a choice is
                        // made.
                        Application.MediaPlayer.StopAllSounds();

                        // Reset and Home are hidden once a toy is picked, so the player moves on
                        // through PlayButton.
                        ResetButton.gameObject.SetActive(false);
                        HomeButton.gameObject.SetActive(false);
                    }
                };
                // Any drag on a toy ends the swipe hint and the strip nudge.
                toy.DragEvent += (sender, args) => {
                    StopScrollHint();
                };
            }
        }

        /// <summary>
        /// Polls once per frame until PopUps is empty, then restarts the select voice hint with a 3
        /// second first interval and ends.
        /// </summary>
        private IEnumerator RenewHintWhenPopupsClosed() {
            while (true) {
                if (PopUps.Count == 0) {
                    _repeatSelectVoiceHint.StartWithFirstInterval(TimeSpan.FromSeconds(3));
                    yield break;
                }
                yield return null;
            }
        }

        public override void OnNavigatedFrom() {
            base.OnNavigatedFrom();
            // Keeps the tap hand from pointing at PlayButton after the page is left.
            _repeatButtonPlayHint.Stop();
            Application.MediaPlayer.StopAllSounds();
            Application.MediaPlayer.StopAllSoundEffects();
            Application.MediaPlayer.Finalize();
        }

        private void RemoveChecks() {
            foreach (SelectToyBlueprint toy in Toys) {
                toy.Uncheck();
            }
        }

        private void ShowScrollHint() {
            // The hand is set up to swipe right to left, the same way the strip is nudged.
            SwipeHintHand.Init(new Vector2(0.75f, 0), Scrollbar.Direction.RightToLeft);
            SwipeHintHand.Play();
            MoveStripForHint();
        }

        private void StopScrollHint() {
            SwipeHintHand.Stop();
            StopStripScrolling();
        }

        private void MoveStripForHint() {
            // Only one hint storyboard may drive the strip at a time, so any earlier one is
            // destroyed before a new one is added.
            if (_stripHintStoryboard != null) {
                Destroy(_stripHintStoryboard);
            }
            _stripHintStoryboard = gameObject.AddComponent<Storyboard>();

            // The strip moves 0.5 units to the left over 0.9 seconds and then back over 0.3
            // seconds; both animations take their endpoints from the strip position at the moment
            // this runs.
            var offsetToLeft = new Vector3(0.5f, 0);
            var animation = new Vector3Animation {
                Duration = TimeSpan.FromSeconds(0.9),
                From = StripManager.Strip.transform.position,
                To = StripManager.Strip.transform.position - offsetToLeft,
                BeginTime = TimeSpan.FromSeconds(-0.6666667f)
            };
            animation.Tick += value => StripManager.Strip.transform.position = (Vector3)value;
            _stripHintStoryboard.Children.Add(animation);

            animation = new Vector3Animation {
                Duration = TimeSpan.FromSeconds(0.3),
                From = StripManager.Strip.transform.position - offsetToLeft,
                To = StripManager.Strip.transform.position,
                BeginTime = TimeSpan.FromSeconds(-1.6666667f)
            };
            animation.Tick += value => StripManager.Strip.transform.position = (Vector3)value;
            _stripHintStoryboard.Children.Add(animation);

            _stripHintStoryboard.Begin();
        }

        /// <summary>
        /// Destroying the storyboard ends both strip animations, wherever the strip happens to be
        /// at that point.
        /// </summary>
        private void StopStripScrolling() {
            if (_stripHintStoryboard != null) {
                Destroy(_stripHintStoryboard);
            }
        }
    }
}
