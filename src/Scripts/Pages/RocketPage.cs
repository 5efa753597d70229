/*
 * Runs a word-building rocket round: panel letters are dragged onto rocket parts, and a letter
 * attaches only when the part is ready for it and the letter and the part's word form a pair
 * listed by the data manager. Awake wires the rocket's events. When every letter is on,
 * FinalizeTask counts the level and starts the assembly hint. A completed build blasts off and,
 * five seconds later, shows an achievement or the next round. A crumble locks touches and restarts
 * the same round after 3.5 seconds. The letters hint and the assembly hint share the single
 * HintHand, and the static EnableTouches flags on DraggableLetter and RocketPart gate input across
 * all these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.HandHint.Drag;
using Assets.CyneTec.Unity3D.StandardClassesExtended;
using Assets.CyneTec.Unity3D.Timer;
using Assets.Scripts.Models.Rocket;
using UnityEngine;

namespace Assets.Scripts.Pages
{
	public class RocketPage : RewardablePageBase
	{
		public UIWidget Background;
		public Assets.Scripts.Models.Rocket.Rocket Rocket;
		public DragHandHint HintHand;
		public DraggableLetter[] ConstructorsPanelLetters;

		/// <summary>
		/// Supplies the prefix/suffix pairs, the shuffled lists and the current model.
		/// StartNextRound calls NewRoundTask on it first, while RestartThisRound reuses the task
		/// already loaded.
		/// </summary>
		private RocketDataManager _dataSource;
		private int _solvedRoundInSetCount;
		private RepeatHint _repeatLettersHintHand;
		/// <summary>
		/// Letter the letters hint is currently moving. It is set in InitAndShowLettersHintHand and
		/// cleared when the hint stops or is released, so a non-null value means a letter may be
		/// away from its home spot.
		/// </summary>
		private DraggableLetter _tutorialLetter;
		private RepeatHint _repeatAssembleHintHand;
		/// <summary>
		/// Part the assembly hint is currently moving, kept the same way as _tutorialLetter.
		/// </summary>
		private RocketPart _tutorialPart;

		protected override void Awake()
		{
			_dataSource = new RocketDataManager();
			Rocket.LettersOnPlacesEvent += FinalizeTask;
			Rocket.CompleteBuiltEvent += BlastOffAndShowAchievementIfNeed;
			Rocket.RocketCrumbledEvent += VoiceInformAndRestartAgain;
			// Locks both kinds of touch as soon as the rocket starts to crumble;
			// VoiceInformAndRestartAgain turns them back on 3.5 seconds after the crumble
			// completes.
			Rocket.StartCrumbleEvent += () =>
			{
				StopLettersHintHand();
				RocketPart.EnableTouches = DraggableLetter.EnableTouches = false;
			};

			foreach (DraggableLetter draggableLetter in ConstructorsPanelLetters)
			{
				// If the child grabs a letter other than the one the hint is moving, the hinted
				// letter snaps home. The hint is then stopped without returning its letter,
				// because that letter may be the one now being dragged.
				draggableLetter.DragBegan += (sender, args) =>
				{
					if (sender as DraggableLetter != _tutorialLetter && _tutorialLetter != null)
					{
						_tutorialLetter.ReturnToInitialPosition(false, null);
					}
					StopLettersHintHand(false);
					StopVoiceInstruction();
				};
				draggableLetter.TouchEnded += CheckIfLetterAttached;
			}

			foreach (RocketPart rocketPart in Rocket.Parts)
			{
				rocketPart.DragBegan += (sender, args) =>
				{
					RocketPart part = sender as RocketPart;
					// A part that still needs letters (before ReadyToDrag) restarts the letters
					// hint straight away instead of starting the assembly drag.
					if (part.Status < RocketPartStatus.ReadyToDrag && DraggableLetter.EnableTouches)
					{
						StopLettersHintHand();
						InitAndStartRepeatLettersHint(TimeSpan.Zero);
						return;
					}
					// Same rule for parts: a part other than the hinted one sends the hinted part
					// home before the assembly hint and voice stop.
					if (part != _tutorialPart && _tutorialPart != null)
					{
						_tutorialPart.ReturnToInitialPosition(false);
					}
					StopAssembleHintHand();
					Rocket.StopAssembleVoiceInstruction();
				};
			}

			// Routes the base class's passed-level counter to the rocket's own stored option; both
			// delegates are assigned before base.Awake runs.
			GetPassedLevelsCount = () => Application.AppOptions.Rocket_PassedLevelsCountToReward;
			SavePassedLevelsCount = passedLevels => Application.AppOptions.Rocket_PassedLevelsCountToReward = passedLevels;
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();
			// Runs after base.Start, so the background's x scale is read as set by then. For
			// example, a background scaled 0.8 gives every letter and part a ScaleCoeff of 0.8.
			foreach (DraggableLetter draggableLetter in ConstructorsPanelLetters)
			{
				draggableLetter.ScaleCoeff = Background.transform.localScale.x;
			}
			foreach (RocketPart rocketPart in Rocket.Parts)
			{
				rocketPart.ScaleCoeff = Background.transform.localScale.x;
			}
		}

		private void StopVoiceInstruction()
		{
			Application.MediaPlayer.StopSound("act6/act6_intro1");
			Application.MediaPlayer.StopSound("act6/act6_intro2");
		}

		private void StartNextRound()
		{
			_dataSource.NewRoundTask();
			PrepareGameElementsForStartingRound();
			MakeNavigationButtonColorful();
		}

		private void RestartThisRound()
		{
			PrepareGameElementsForStartingRound();
		}

		/// <summary>
		/// The letter is the prefix and the part's word is the suffix; the order matters. Returns
		/// false when no pair matches, including when the pair list is empty.
		/// </summary>
		private bool MatchPrefixSuffix(string prefix, string suffix)
		{
			return _dataSource.SuffixPrefixPairs.Any(pair => suffix == pair.Suffix && prefix == pair.Prefix);
		}

		/// <summary>
		/// Called when a letter's touch ends. A drop near a part in ReadyToAttachPrefix status
		/// whose word pairs with the letter hides the letter and attaches it. A drop near any other
		/// part plays the wrong sound. Every failed drop, near a part or not, sends the letter
		/// back.
		/// </summary>
		private void CheckIfLetterAttached(object sender, EventArgs args)
		{
			DraggableLetter draggableLetter = sender as DraggableLetter;
			if (draggableLetter == null)
			{
				return;
			}
			RocketPart nearestPart = Rocket.GetRocketPartNearLetterDrop(draggableLetter.gameObject);
			if (nearestPart != null)
			{
				if (nearestPart.Status == RocketPartStatus.ReadyToAttachPrefix && MatchPrefixSuffix(draggableLetter.Letter, nearestPart.Word))
				{
					draggableLetter.gameObject.SetActive(false);
					Rocket.AttachLetterToRocketPart(nearestPart, draggableLetter.Letter);
					return;
				}
				else
				{
					Application.MediaPlayer.PlayIncorrectSound();
				}
			}
			// All letter touches stay off until the return animation calls back, so no other
			// letter can be dragged while this one is moving.
			DraggableLetter.EnableTouches = false;
			draggableLetter.ReturnToInitialPosition(true, () => DraggableLetter.EnableTouches = true);
		}

		/// <summary>
		/// Runs when every letter is on the rocket. The first time the assembly hint is ever used,
		/// it waits 4 seconds before appearing and the option is saved. Later rounds use Start with
		/// the intervals given in InitRepeatAssembleHintHand.
		/// </summary>
		private void FinalizeTask()
		{
			IncreasePassedLevelCount();
			TryGiveRewardPiece();
			if (NeedShowAchivement)
			{
				MakeNavigationButtonGray();
			}

			InitRepeatAssembleHintHand();
			if (!Application.AppOptions.RocketHandHintAssembleShowed)
			{
				Application.AppOptions.RocketHandHintAssembleShowed = true;
				_repeatAssembleHintHand.StartWithFirstInterval(TimeSpan.FromSeconds(4f));
			}
			else
			{
				_repeatAssembleHintHand.Start();
			}
		}

		private void BlastOffAndShowAchievementIfNeed()
		{
			RocketPart.EnableTouches = DraggableLetter.EnableTouches = false;
			// BlastOff is passed as the callback of the progress-bar animation. The five-second
			// delay below is timed separately from that animation.
			AnimateUpdateProgressBar(() => Rocket.BlastOff(), TimeSpan.FromSeconds(0.5f));

			gameObject.PerformAfterDelay(() =>
			{
				if (NeedShowAchivement)
				{
					ShowAchievement();
				}
				else
				{
					StartNextRound();
				}
				// Touches are re-enabled after either branch, including when the achievement is
				// shown.
				RocketPart.EnableTouches =  DraggableLetter.EnableTouches = true;
			}, TimeSpan.FromSeconds(5));
		}

		private void VoiceInformAndRestartAgain()
		{
			RocketPart.EnableTouches = DraggableLetter.EnableTouches = false;
			// Waits 3.5 seconds, then reloads the current round without asking the data manager
			// for a new task, plays the voice line and unlocks touches.
			gameObject.PerformAfterDelay(() =>
			{
				RestartThisRound();
				Application.MediaPlayer.PlaySound("act5/act5_intro_inc1");
				RocketPart.EnableTouches =  DraggableLetter.EnableTouches = true;
			}, TimeSpan.FromSeconds(3.5));
		}

		public override void OnNavigatedTo(object arg)
		{
			FlurryAgent.Instance.logEvent("Started activity #6");
			// Touches are opened before StartNextRound builds the round.
			DraggableLetter.EnableTouches = RocketPart.EnableTouches = true;
			StartNextRound();
			Application.MediaPlayer.PlayBackgroundMusicIfEnabled();
			Application.MediaPlayer.MakeBackgroundMusicQuiet();
			base.OnNavigatedTo(arg);
		}

		public override void OnNavigatedToCompleted()
		{
			PlayIntrouctionScene();
			base.OnNavigatedToCompleted();
		}

		public override void OnNavigatedFrom()
		{
			base.OnNavigatedFrom();
			Rocket.StopCrashTiming();
			CancelAllAnimations();
			Application.MediaPlayer.StopAllSounds();
			Application.MediaPlayer.StopAllSoundEffects();
			Application.MediaPlayer.Finalize();
		}

		/// <summary>
		/// On the first visit, both intro lines play as a sequence, and their completion callback
		/// enables touches and records that the intro played. The letters hint then starts after 6
		/// seconds, but only if it was never shown. On later visits, only the second line plays
		/// after a delay of 1000, and the letters hint starts with a 14-second first interval.
		/// </summary>
		private void PlayIntrouctionScene()
		{
			if (!Application.AppOptions.RocketIntroVoicePlayed)
			{
				Application.MediaPlayer.PlaySoundsLine(TimeSpan.FromSeconds(1), () =>
				{
					DraggableLetter.EnableTouches = RocketPart.EnableTouches = true;
					Application.AppOptions.RocketIntroVoicePlayed = true;
				}, "act6/act6_intro1", "act6/act6_intro2");

				if (!Application.AppOptions.RocketHandHintLetterShowed)
				{
					Application.AppOptions.RocketHandHintLetterShowed = true;
					InitAndStartRepeatLettersHint(TimeSpan.FromSeconds(6));
				}
			}
			else
			{
				Application.MediaPlayer.DeferredSoundPlay("act6/act6_intro2", 1000);
				InitAndStartRepeatLettersHint(TimeSpan.FromSeconds(14));
			}
		}

		private void PrepareGameElementsForStartingRound()
		{
			// Prefixes are assigned before ReturnAllLettersOnPlace, which reactivates the letters
			// hidden when they were attached in the last round. The rocket is then moved back to
			// its origin, which undoes the blast-off position, and its timer is reset.
			InitLettersPanel(_dataSource.GetShuffledPrefixes().ToList());
			ReturnAllLettersOnPlace();
			Rocket.InitWithWordsData(_dataSource.GetShuffledSuffixes().ToList());
			Rocket.TuneRocketWithModel(_dataSource.CurrentModel);
			Rocket.transform.localPosition = Vector3.zero;
			Rocket.TimeBar.InitTimer();
		}

		private void ReturnAllLettersOnPlace()
		{
			foreach (DraggableLetter draggableLetter in ConstructorsPanelLetters)
			{
				draggableLetter.gameObject.SetActive(true);
				draggableLetter.ReturnToInitialPosition(false, null);
			}
		}

		/// <summary>
		/// Panel letter i receives prefix i, so the list must hold at least as many prefixes as
		/// there are panel letters; any extra prefixes are ignored.
		/// </summary>
		private void InitLettersPanel(List<string> prefixes)
		{
			for (int index = 0; index < ConstructorsPanelLetters.Length; index++)
			{
				ConstructorsPanelLetters[index].Letter = prefixes[index];
			}
		}

		/// <summary>
		/// Destroys every DispatcherTimer and Storyboard component attached to this page's game
		/// object, then stops both hint hands.
		/// </summary>
		private void CancelAllAnimations()
		{
			DispatcherTimer[] timers = gameObject.GetComponents<DispatcherTimer>();
			Storyboard[] boards = gameObject.GetComponents<Storyboard>();
			foreach (DispatcherTimer dispatcherTimer in timers)
			{
				Destroy(dispatcherTimer);
			}
			foreach (Storyboard storyboard in boards)
			{
				Destroy(storyboard);
			}
			StopLettersHintHand();
			StopAssembleHintHand();
		}

		private void InitAndShowLettersHintHand()
		{
			// Hidden letters are already attached, so the first active letter is used for the
			// demo, together with the first part whose word pairs with it; First throws if there
			// is no such letter or part. The hand stops 70% of the way: with the letter at (0,0)
			// and the part at (10,0), it ends at (7,0).
			_tutorialLetter = ConstructorsPanelLetters.First(l => l.gameObject.activeSelf);
			Vector3 startPosition = _tutorialLetter.gameObject.transform.position;
			RocketPart finalPart = Rocket.Parts.First(part => MatchPrefixSuffix(_tutorialLetter.Letter, part.Word));
			Vector3 finalPosition = _tutorialLetter.gameObject.transform.position + (finalPart.transform.position - _tutorialLetter.gameObject.transform.position) * 0.7f;

			HintHand.Stopped = () => _tutorialLetter = null;
			HintHand.Unpressed = () =>
			{
				_tutorialLetter.ReturnToInitialPosition(false, null);
				_tutorialLetter = null;
			};

			DraggableLetter.EnableTouches = true;
			// Marks the letters hint as shown whenever it actually plays, in addition to being set
			// by the intro.
			Application.AppOptions.RocketHandHintLetterShowed = true;
			_tutorialLetter.BringDepthDrag();
			HintHand.Init(startPosition, finalPosition, TimeSpan.FromSeconds(2.5), _tutorialLetter.transform, false);
			HintHand.Play();
		}

		private void InitAndStartRepeatLettersHint(TimeSpan firstInterval)
		{
			// A new RepeatHint replaces the previous one on each call. Each time it fires, it
			// shows the hint and returns 4 seconds. The caller chooses the first interval: zero
			// when a part that is not ready is touched, and 6 or 14 seconds from the intro.
			_repeatLettersHintHand = new RepeatHint(gameObject, TimeSpan.FromSeconds(14), TimeSpan.FromSeconds(10), 3, () =>
			{
				InitAndShowLettersHintHand();
				return TimeSpan.FromSeconds(4);
			});
			_repeatLettersHintHand.StartWithFirstInterval(firstInterval);
		}

		/// <summary>
		/// Pass false when a letter drag begins, so the letter in the child's hand is not pulled
		/// away.
		/// </summary>
		private void StopLettersHintHand(bool returnTutorialLetter = true)
		{
			if (returnTutorialLetter && _tutorialLetter != null)
			{
				_tutorialLetter.ReturnToInitialPosition(false, null);
			}
			HintHand.Stop();
			if (_repeatLettersHintHand != null)
			{
				_repeatLettersHintHand.Stop();
			}
		}

		private void InitAndShowAssembleHintHand()
		{
			// Always demonstrates the part with SequenceId 0 moving toward PlacesParts[0]. The
			// hand stops 75% of the way there, with a (0, 0.15) offset passed to Init.
			_tutorialPart = Rocket.Parts.First(part => part.SequenceId == 0);
			Vector3 startPosition = _tutorialPart.gameObject.transform.position;
			Vector3 finalPosition = _tutorialPart.gameObject.transform.position + (Rocket.PlacesParts[0].transform.position - _tutorialPart.gameObject.transform.position) * 0.75f;

			HintHand.Stopped = () => _tutorialPart = null;
			HintHand.Unpressed = () =>
			{
				_tutorialPart.ReturnToInitialPosition(true);
				_tutorialPart = null;
			};

			RocketPart.EnableTouches = true;
			_tutorialPart.BringDepthDrag();
			HintHand.Init(startPosition, finalPosition, TimeSpan.FromSeconds(2.5) , _tutorialPart.transform, false, TimeSpan.Zero, new Vector2(0,0.15f), false);
			HintHand.Play();
		}

		private void InitRepeatAssembleHintHand()
		{
			// Only built here; FinalizeTask decides which start method it uses. Each repeat shows
			// the hint and returns 4 seconds.
			_repeatAssembleHintHand = new RepeatHint(gameObject, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10), 3, () => 
			{
				InitAndShowAssembleHintHand();
				return TimeSpan.FromSeconds(4);
			});
		}

		/// <summary>
		/// Unlike StopLettersHintHand, this clears _tutorialPart without sending the part home.
		/// </summary>
		private void StopAssembleHintHand()
		{
			HintHand.Stop();
			_tutorialPart = null;
			if (_repeatAssembleHintHand != null)
			{
				_repeatAssembleHintHand.Stop();
			}
		}
	}
}
