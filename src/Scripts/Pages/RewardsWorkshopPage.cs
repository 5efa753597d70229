/*
 * Runs the workshop screen, where one new part is attached to the reward currently in the
 * workshop, and then leaves on its own. On entry, WorkshopEnterArgs decide the path. When a part
 * is to be attached, the Reward view is drawn with that part as the target, and its
 * TargetPartAttached event saves the part, logs an analytics event, plays voice lines and then
 * leaves. When no part needs attaching, a notice sound plays and the page navigates back. A
 * finished reward goes on to GaragePage, and this page is taken out of the navigation stack.
 */
namespace Assets.Scripts.Pages {
    using System;

    using UnityEngine;

    using Assets.CyneTec.Unity3D.Animations;
    using Assets.CyneTec.Unity3D.Application;
    using Assets.CyneTec.Unity3D.Pages;
    using Assets.Scripts.Models.Rewards;

    using Application = Assets.Scripts.Application;

    public class RewardsWorkshopPage : RewardablePageBase {
        private WorkshopEnterArgs _enterArgs;
        private string _newPartId;
        public PageBase GaragePage;

        public Reward Reward;

        private RewardsDataManager _dataSource;

        public AudioClip NewPieceBefore;

        public AudioClip NewPieceAfter;

        protected override void Awake() {
            // The handler is subscribed before base.Awake, and the target part starts hidden until
            // OnNavigatedToCompleted draws the reward.
            Reward.HideTargetPart();
            _dataSource = RewardsDataManager.Instance;
            Reward.TargetPartAttached += (sender, args) => {
                Debug.Log("Reward: Part attached");
                // Saves the part only if it is not already installed, so a repeated attach event
                // does not store it twice.
                if (!_dataSource.RewardInWorkshop.PartAlreadyInstalled(_newPartId)) {
                    _dataSource.AttachNewPart(_newPartId);
                }

                int rewardIndex = _dataSource.SerialIndexOfReward(_dataSource.RewardInWorkshop.Id);
                // The event name uses a one-based reward number, e.g. serial index 0 and part id 5
                // give "reward_#1_piece_#5_installed".
                FlurryAgent.Instance.logEvent("reward_#" + (rewardIndex + 1) + "_piece_#" + _newPartId + "_installed");

                UpdateView();
                // The id and the assembled flag are captured now, so the deferred leave callback
                // works with the state as it was right after this attach.
                string addedRewardId = _dataSource.RewardInWorkshop.Id;
                bool rewardWasAssembled = _dataSource.RewardInWorkshop.Assembled;

                Application.MediaPlayer.PlaySoundEffect(NewPieceAfter);
                // The sound name includes InstalledPartsCount as it is after this attach; leaving
                // starts only once this line has finished.
                Application.MediaPlayer.DeferredSoundPlay("rewards/Voice_rewards_newPiece[" +
                                                          _dataSource.RewardInWorkshop.InstalledPartsCount + "]_after", 500,
                    () => LeaveThisPage(rewardWasAssembled, addedRewardId));
            };
            base.Awake();
        }

        private void UpdateView() {
            Reward.HideTargetPart();
            Reward.RefreshView();
        }

        private void LeaveThisPage(bool rewardWasAssembled, string addedRewardId) {
            if (rewardWasAssembled) {
                Debug.Log("RewardWorkshopPage: Reward assembled. Go to Garage");
                GoToGarage(addedRewardId);
            }
            else {
                // For an unfinished reward, the page goes back one second after the voice line
                // ends.
                gameObject.PerformAfterDelay(ApplicationBase.NavigationController.GoBack, TimeSpan.FromSeconds(1));
            }
        }

        private void GoToGarage(string assembledRewardId) {
            gameObject.PerformAfterDelay(() => {
                SpecialNavigateToGaragePage(assembledRewardId);
            }, TimeSpan.FromSeconds(0.25f));
        }

        private void SpecialNavigateToGaragePage(string assembledRewardId) {
            ApplicationBase.NavigationController.NavitageTo(GaragePage, new GarageEnterArgs {
                EnterMode = GarageEnterArgs.GarageEnterMode.NewToyAppearingMode,
                ToyData = assembledRewardId
            }, ApplicationBase.LoadPage.LoadingPage);
            // Once the garage is the newest entry, the entry just below it, this workshop page, is
            // removed, so going back from the garage skips the workshop; CurrentPageIndex is then
            // reset to the top.
            NavigationController.Pages.RemoveAt(NavigationController.Pages.Count - 2);
            NavigationController.CurrentPageIndex = NavigationController.Pages.Count - 1;
        }

        public override void OnNavigatedTo(object arg) {
            Application.MediaPlayer.PlayBackgroundMusicIfEnabled();
            Application.MediaPlayer.MakeBackgroundMusicQuiet();
            // Missing args, or args of another type, fall back to NeedToBeAttached false, which
            // takes the part-already-exists path.
            _enterArgs = arg as WorkshopEnterArgs;
            if (_enterArgs == null) {
                _enterArgs = new WorkshopEnterArgs {
                    Activity = null,
                    NeedToBeAttached = false
                };
            }
            base.OnNavigatedTo(arg);
        }

        public override void OnNavigatedToCompleted() {
            RewardModel currentReward = _dataSource.RewardInWorkshop;
            // With no reward in the workshop, nothing is drawn and base.OnNavigatedToCompleted is
            // not called.
            if (currentReward == null) {
                return;
            }

            _newPartId = _enterArgs.NewPartId;
            if (_enterArgs.NeedToBeAttached) {
                Reward.HideTargetPart();
                // The before voice line names the count of parts installed before the new one.
                gameObject.PerformAfterDelay(() => {
                    Application.MediaPlayer.PlaySoundEffect(NewPieceBefore);
                    Application.MediaPlayer.DeferredSoundPlay("rewards/Voice_rewards_newPiece[" +
                                                              _dataSource.RewardInWorkshop.InstalledPartsCount + "]_before", 500);
                }, TimeSpan.FromSeconds(1));
                // The true flag makes _newPartId the part to attach, and TargetPartAttached fires
                // when that happens.
                Reward.DrawReward(currentReward, true, _newPartId);
            }
            else {
                gameObject.PerformAfterDelay(() => {
                    // The page goes back one second after the notice sound ends; the reward is
                    // drawn with no part to attach.
                    Application.MediaPlayer.PlaySound("rewards/rewards_partAlreadyExist", () => {
                        gameObject.PerformAfterDelay(ApplicationBase.NavigationController.GoBack, TimeSpan.FromSeconds(1));
                    });
                }, TimeSpan.FromSeconds(1));
                Reward.DrawReward(currentReward, false, (-1).ToString());
            }

            base.OnNavigatedToCompleted();
        }

        public override void OnNavigatedFrom() {
            base.OnNavigatedFrom();
            // Destroys every Storyboard on this object and unloads the reward textures, so nothing
            // keeps animating or holds memory once the page is left.
            CancelAllAnimations();
            Reward.StopHindHand();
            Reward.HideTargetPart();
            Reward.UnloadTextures();
            Application.MediaPlayer.StopAllSounds();
            Application.MediaPlayer.StopAllSoundEffects();
            Application.MediaPlayer.Finalize();
        }

        private void CancelAllAnimations() {
            Storyboard[] storyboards = gameObject.GetComponents<Storyboard>();
            foreach (Storyboard storyboard in storyboards) {
                Destroy(storyboard);
            }
        }
    }
}
