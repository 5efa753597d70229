/*
 * Base for activity pages that award pieces of a reward toy. It counts passed levels, saved
 * through delegates a subclass sets before Awake, and fills a progress bar. When the count reaches
 * a multiple of PassedLevelsForReward it attaches this activity's next uninstalled piece and opens
 * the workshop page. Piece ids are looked up per concrete page type, and "-1" means none left. A
 * subclass calls IncreasePassedLevelCount, TryGiveRewardPiece and NeedShowAchivement in that order
 * and ends with AnimateUpdateProgressBar. Once a reward is assembled, the navigation stack is cut
 * back to the main page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.ProgressTools;
using Assets.CyneTec.Unity3D.Timer;
using Assets.Scripts.Models.MakeWords;
using Assets.Scripts.Models.Rewards;
using UnityEngine;

namespace Assets.Scripts.Pages
{
    [ExecuteInEditMode]
    public abstract class RewardablePageBase : PageBase
    {
        public UIWidget HomeButton;
        [SerializeField]
		protected int PassedLevelsForReward = 1;
		[SerializeField]
		private bool AutoAdjustProgressBar = true;

		/// <summary>
		/// Defaults read 0 and save nothing until a subclass replaces them.
		/// </summary>
		protected Func<int> GetPassedLevelsCount = () => 0;
		protected Action<int> SavePassedLevelsCount = passedCount => { };
		public ProgressBar ProgressBar;
		private bool _firstUpdate = true;
		private bool _needTrackProgress = true;
		private DispatcherTimer _newStarDispatcherTimer;
		private RewardModel _lastModelInWorkshop;
		/// <summary>
		/// Counts workshop visits for _lastModelInWorkshop that gave no new piece; once it reaches
		/// 1, CanShowAchievement and NeedTrackProgress stop further reminders.
		/// </summary>
		private int _areadyGotRemindersCount;
	    public UIButtonSimple CheatButton;
	    private string _pieceId;

        protected int PassedLevelsCount { get; private set; }

        /// <summary>
        /// Forces a reward and is wired to CheatButton. A piece is attached here only if
        /// TryGiveRewardPiece did not already attach one.
        /// </summary>
        public void WinReward()
        {
            TryGiveRewardPiece();
            // "-1" means this activity has no uninstalled piece left for the current reward; after a
            // finished cycle TryGiveRewardPiece has given the piece already.
            if (_pieceId != "-1" && !NeedToShowAttachPiece)
            {
                GiveRewardPiece();
                NeedToShowAttachPiece = true;
            }

            ((Application)ApplicationBase.Current).ShowWorkshopPage(new WorkshopEnterArgs
            {
                NeedToBeAttached = NeedToShowAttachPiece,
                NewPartId = this._pieceId,
                Activity = this
            });

            // With no piece left, the entry just below the top of the stack is removed and the
            // current index steps back.
            if (GetPieceId() == "-1")
            {
                NavigationController.Pages.RemoveAt(NavigationController.Pages.Count - 2);
                NavigationController.CurrentPageIndex--;
            }


            if (RewardsDataManager.Instance.RewardInWorkshop != null &&
                RewardsDataManager.Instance.RewardInWorkshop.Assembled) RemovePagesToMain();
        }

        protected override void Awake()
		{
            base.Awake();
		    // Loads the saved count, so subclass delegates must already be assigned.
		    PassedLevelsCount = GetPassedLevelsCount();

            if (CheatButton == null) return;
		    CheatButton.Click += (sender, args) => WinReward();

		}

		protected override void Start()
		{
            base.Start();
            if (AutoAdjustProgressBar && ProgressBar != null)
            {
				ProgressBar.ItemsCount = PassedLevelsForReward;
			}
		}

		protected override void Update()
		{
            base.Update();
            if (_firstUpdate && ProgressBar != null)
            {
				ProgressBar.DrawProgressItems();
				_firstUpdate = false;
			}
		}

		/// <summary>
		/// Does nothing while progress isn't tracked. Each step is saved at once, and the count
		/// resets at int.MaxValue so the modulus arithmetic never overflows.
		/// </summary>
		protected void IncreasePassedLevelCount()
		{
			if (!_needTrackProgress)
			{
				return;
			}
			PassedLevelsCount++;
			SavePassedLevelsCount(PassedLevelsCount);

			if (PassedLevelsCount == int.MaxValue)
			{
				ResetPassedLevels();
			}
		}

		/// <summary>
		/// Marks the current reward as the workshop one and refreshes _pieceId.
		/// NeedToShowAttachPiece records whether this round gave a piece, which ShowAchievement
		/// later reads.
		/// </summary>
		protected void TryGiveRewardPiece()
		{
			RewardsDataManager.Instance.RewardInWorkshop = RewardsDataManager.Instance.CurrentReward;
		    _pieceId = GetPieceId();
			NeedToShowAttachPiece = false;
			if (NeedGiveAchievement)
			{
				GiveRewardPiece();
				NeedToShowAttachPiece = true;
			}
		}

        public override void OnNavigatedTo(object arg)
        {
            base.OnNavigatedTo(arg);
            _needTrackProgress = NeedTrackProgress();

            // A cycle finished on a previous visit, or no tracking, starts the counter at 0 so the
            // bar opens empty.
            if (CycleFinished || !_needTrackProgress)
            {
                ResetPassedLevels();
            }
            if (ProgressBar != null)
			{
				ProgressBar.gameObject.SetActive(_needTrackProgress);
				UpdateProgressBar();
			}
		}

        /// <summary>
        /// Needs a bar and a current reward; once all pieces are installed, tracking continues only
        /// until one reminder has been shown.
        /// </summary>
        protected bool NeedTrackProgress()
		{
		    if (ProgressBar == null) return false;
            if (RewardsDataManager.Instance.CurrentReward == null)
            {
                return false;
            }

            _pieceId = GetPieceId();
			bool allPiecesInstalled = (_pieceId == "-1");
			if (allPiecesInstalled && !(_areadyGotRemindersCount < 1))
            {
                return false;
            }

            return true;
        }

		public override void OnNavigatedFrom()
		{
			Destroy(_newStarDispatcherTimer);
			base.OnNavigatedFrom();
		}

		protected void ResetPassedLevels()
		{
			PassedLevelsCount = 0;
			SavePassedLevelsCount(PassedLevelsCount);
		}

		/// <summary>
		/// True only with a current reward, an uninstalled piece id and a finished cycle.
		/// </summary>
		protected virtual bool NeedGiveAchievement
		{
			get
			{
                if (RewardsDataManager.Instance.CurrentReward == null)
                {
                    Debug.Log(" Rewardable Page Base - No rewards is Workshop");
                    return false;
                }

			    if (_pieceId == "-1") return false;

			    if (string.IsNullOrEmpty(_pieceId) || _pieceId == "-1")
			    {
			        return false;
			    }

			    if (CycleFinished && _pieceId != "-1")
			    {
			        return true;
			    }
			    return false;
			}
		}

	    /// <summary>
	    /// Returns the first piece in this activity's list not yet installed on the current reward;
	    /// "-1" when there is no reward, no list, or nothing left.
	    /// </summary>
	    public string GetPieceId()
	    {
            List<string> pieceIds = RewardsAndActivitiesRelations.GetPieceIdByActivity(GetType());
            if (RewardsDataManager.Instance.CurrentReward == null) return "-1";
            if (pieceIds == null) return "-1";
            foreach (string pieceId in pieceIds)
            {
                if (!RewardsDataManager.Instance.CurrentReward.PartAlreadyInstalled(pieceId))
                {
                    return pieceId;
                }
            }
	        return "-1";
	    }

		/// <summary>
		/// Logs with a 1-based reward index. If this piece completes the toy, the toy moves to the
		/// garage, the workshop is cleared and the stack is trimmed.
		/// </summary>
		private void GiveRewardPiece()
		{
			RewardsDataManager.Instance.AttachNewPart(_pieceId);
		    int currentRewardIndex = RewardsDataManager.Instance.SerialIndexOfReward(RewardsDataManager.Instance.CurrentReward.Id);
            FlurryAgent.Instance.logEvent("reward_#" + (currentRewardIndex + 1) + "_piece_#" + _pieceId + "_received");

            if (RewardsDataManager.Instance.CurrentReward.Assembled)
			{
                RewardsDataManager.Instance.AddCurrentToyToGarage();
                FlurryAgent.Instance.logEvent("reward_#" + (currentRewardIndex + 1) + "_assembled");
                RewardsDataManager.Instance.RemoveRewardFromWorkshop();
				RemovePagesToMain();
			}
		}

    	private bool NeedToShowAttachPiece { get; set; }

		protected virtual bool NeedShowAchivement
		{
			get
			{
				if (! CanShowAchievement)
				{
					return false;
				}
				if (CycleFinished)
				{
					return true;
				}
				return false;
			}
		}

		private bool CycleFinished
		{
			get
			{
				// With PassedLevelsForReward 3: counts 3 and 6 give true; 0 and 4 give false.
				return PassedLevelsCount % PassedLevelsForReward == 0 && PassedLevelsCount > 0;
			}
		}

		private bool CanShowAchievement
		{
			get
			{
                // The getter has a side effect: a new workshop reward resets the reminder count to
                // 0.
                if (RewardsDataManager.Instance.RewardInWorkshop == null)
                {
                    Debug.Log(" Rewardable Page Base - No rewards is Workshop");
                    return false;
                }

				if (_lastModelInWorkshop == RewardsDataManager.Instance.RewardInWorkshop)
				{
					if (_areadyGotRemindersCount >= 1)
					{
						return false;
					}
				}
				else
				{
					_lastModelInWorkshop = RewardsDataManager.Instance.RewardInWorkshop;
					_areadyGotRemindersCount = 0;
				}

                return true;
            }
		}

		/// <summary>
		/// When no piece was attached this round, the visit counts as a reminder, so the next call
		/// for the same reward gets false from CanShowAchievement.
		/// </summary>
		protected virtual bool ShowAchievement()
		{
            ((Application)ApplicationBase.Current).ShowWorkshopPage(new WorkshopEnterArgs()
            {
                NeedToBeAttached = NeedToShowAttachPiece,
                NewPartId = this._pieceId,
                Activity = this
            });

            if (GetPieceId() == "-1")
            {
                NavigationController.Pages.RemoveAt(NavigationController.Pages.Count - 2);
                NavigationController.CurrentPageIndex--;
            }

            if (RewardsDataManager.Instance.RewardInWorkshop != null &&
                RewardsDataManager.Instance.RewardInWorkshop.Assembled)
                RemovePagesToMain();

            if (!NeedToShowAttachPiece)
            {
                int currentRewardIndex = RewardsDataManager.Instance.SerialIndexOfReward(RewardsDataManager.Instance.RewardInWorkshop.Id);
                FlurryAgent.Instance.logEvent("reward_#" + (currentRewardIndex + 1) + "_piece_#" + _pieceId + "_already_received");
				_areadyGotRemindersCount++;
			}
			return true;
		}

		private void RemovePagesToMain()
		{
			// Keeps the first and last pages: [main, A, B, workshop] drops indices 2 and 1,
			// leaving [main, workshop] with current index 1.
			for (int pageIndex = NavigationController.Pages.Count - 2; pageIndex >= 1; pageIndex--)
			{
                NavigationController.Pages.RemoveAt(pageIndex);
			}
			NavigationController.CurrentPageIndex = NavigationController.Pages.Count - 1;
		}

		protected void MakeNavigationButtonColorful()
		{
			HomeButton.collider.enabled = true;
			((UISprite)HomeButton).spriteName = "button_home";
			HomeButton.alpha = 1f;
		}

		protected void MakeNavigationButtonGray()
		{
			HomeButton.collider.enabled = false;
            ((UISprite)HomeButton).spriteName = "button_home_gray";
			HomeButton.alpha = 0.8f;
		}

		protected void AnimateUpdateProgressBar(Action callback, TimeSpan delay = default(TimeSpan))
		{
			// Without tracking, the callback runs at once so the caller's flow still continues.
			if (! _needTrackProgress)
			{
				if (callback != null) callback();
				Debug.LogWarning("Progress bar is not assinged!", gameObject);
				return;
			}

			StartCoroutine(UpdateWithDelay(callback, true, delay));
		}

		private void UpdateProgressBar()
		{
			if (! _needTrackProgress)
			{
				Debug.LogWarning("Progress bar is not assinged!", gameObject);
				return;
			}
			StartCoroutine(UpdateWithDelay(null, false, TimeSpan.Zero));
		}

		private IEnumerator UpdateWithDelay(Action callback, bool animateNewStars, TimeSpan delay)
		{
			yield return new WaitForSeconds((float) delay.TotalSeconds);

			// Example with 3 levels per piece: 2 passed gives 0.667, and a finished cycle gives 1.
			float progress = CycleFinished
								 ? 1
								 : (float)(PassedLevelsCount % PassedLevelsForReward) / PassedLevelsForReward;

			ProgressBar.FillProgress(progress, animateNewStars);

            _newStarDispatcherTimer = gameObject.AddComponent<DispatcherTimer>();
            _newStarDispatcherTimer.Interval = TimeSpan.FromSeconds(1.28);
            _newStarDispatcherTimer.Begin();
            // The callback fires from a 1.28 s timer after the fill, and the timer destroys itself
            // first.
            _newStarDispatcherTimer.Tick += (sender, eventArgs) =>
            {
                Destroy((DispatcherTimer) sender);
                if (callback != null) callback();
            };
        }
	}
}
