/*
 * Runs a word-building game page. Each task shows a picture and a row of 3D letter cubes that the
 * player turns by swiping until they spell the word, then taps a submit button. Tasks come from
 * ListWords, filtered by word length and shuffled. GoToNextTask advances a wrapping index, and
 * ShowTask loads the picture and hands the task's cubes to CubesManager. A correct submit raises
 * the reward counter kept by RewardablePageBase, animates the cubes and progress bar, then opens
 * the workshop or shows the next task. Picture, cube-swipe and OK-tap hand hints are started and
 * stopped around each cube turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.HandHint.Swipe;
using Assets.CyneTec.Unity3D.HandHint.Tap;
using Assets.CyneTec.Unity3D.StandardClassesExtended;
using Assets.CyneTec.Unity3D.Timer;
using Assets.Models;
using Assets.Pages;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MakeWords;
using UnityEngine;
using Canvas = Assets.Scripts.Models.MakeWords.Canvas;

namespace Assets.Scripts.Pages
{
	public class MakeWordsPage : RewardablePageBase
	{
		/// <summary>
		/// Correct answers in one run; reaching it in UpdateGameDataForNextRound restarts the run
		/// through InitGameData.
		/// </summary>
		private const int TotalTasksCount = 24;
		/// <summary>
		/// Difficulty level passed to AttachCubes. It rises by one every PassedLevelsForReward
		/// correct answers and is saved to AppOptions; at 4 the page switches to four-letter words,
		/// and going past 4 restarts the run.
		/// </summary>
		private int _unknownLettersCount = 1;

		public GameObject Cube3DPrefab;
		public Canvas Canvas;
		public UIWidget CubeContainerWidget;
		/// <summary>
		/// Reference screen size for ScaleContainerWidget; `new` hides a base member of the same
		/// name.
		/// </summary>
		public new Vector2 InitScreenSize = new Vector2(800, 480);
		public float InitScale = 1.2f;
		public BoxCollider SubmitButton;
		public Camera Camera3D;
		public TapHandHint TapHandHint;
		private RepeatHint _repeatOkHintHand;
		private DispatcherTimer _tapPictureHintTimer;
		public SwipeHandHint CubeSwipeHintHand;
		private RepeatHint _repeatCubeHindHand;
		/// <summary>
		/// Kept at -1 after a reset, so the following GoToNextTask lands on index 0.
		/// </summary>
		private int _currentTaskIndex;
		private int _correctAnswersCount;
		private List<MakeWordTask> _makeWordTasks;
		private CubesManager _cubesManager;
		/// <summary>
		/// Stays true until the OK hint first plays; StartOkHintHand uses it to pick a 2 s first
		/// delay instead of the regular start.
		/// </summary>
		private bool _firstHintHand = true;
		/// <summary>
		/// Cleared only by the intro sound's completion callback, so the intro and picture hint
		/// come back on later visits until the intro has actually played.
		/// </summary>
		private bool _playIntro = true;

		protected override void Awake()
		{
			_cubesManager = new CubesManager(Cube3DPrefab);

			// Progress is stored in AppOptions under this activity's own key. These delegates must
			// be set before base.Awake, which reads the count through GetPassedLevelsCount.
			GetPassedLevelsCount = () => Application.AppOptions.MakeWords_PassedLevelsCountToReward;
			SavePassedLevelsCount = passedLevels
				=> Application.AppOptions.MakeWords_PassedLevelsCountToReward = passedLevels;
			InitGameData();

			_repeatCubeHindHand = new RepeatHint(gameObject, 3.Seconds(), 7.Seconds(), 3, () =>
			{
				Cube3D firstUnansweredCube = _cubesManager.GetFirstUnansweredCube();
				// While a cube turns this showing is skipped; the cube's turn rearms the hint.
				if (firstUnansweredCube == null)
				{
					return TimeSpan.Zero;
				}

				// Points the swipe hand right-to-left at the first unanswered cube, and that cube
				// also shows its own turn hint.
				CubeSwipeHintHand.Init(firstUnansweredCube.gameObject.transform.position,
					UnityEngine.UI.Scrollbar.Direction.RightToLeft);
				CubeSwipeHintHand.Play();
				firstUnansweredCube.ShowTurnHint();

				return 2.Seconds();
			});
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();

			// ScaleContainerWidget must run first, because TuneCamera3DViewPortRect reads the
			// scale it sets.
			ScaleContainerWidget();
			TuneCamera3DViewPortRect();
			InitRepeatHintHand();

			// Any cube turn drops the picture hint. A solved word switches to the OK hint;
			// otherwise the swipe hint is rearmed 7 s out.
			_cubesManager.CubeRotated += (sender, args) =>
			{
				StopTapPictureHandHint();
				if (_cubesManager.IsTaskSolved())
				{
					StartOkHintHand();
					StopRepeatCubeHandHint();
				}
				else
				{
					StopOkHintHand();
					ShowRepeatCubeHandHint(7.Seconds());
				}
			};
		}

		public override void OnNavigatedTo(object arg)
		{
			base.OnNavigatedTo(arg);
			FlurryAgent.Instance.logEvent("Started activity #3");
			BlockAllTouches(false);
			_cubesManager.LoadCubesAtlas();
			// The index is -1 after InitGameData, so the first visit shows task 0 and later visits
			// advance one task; ShowTask(true) sets the picture without flipping.
			GoToNextTask();
			ShowTask(true);
			Application.MediaPlayer.PlayBackgroundMusicIfEnabled();
			Application.MediaPlayer.MakeBackgroundMusicQuiet();
			// The 3D camera stays off during the navigation transition; OnNavigatedToCompleted
			// turns it back on.
			Camera3D.enabled = false;
		}

		public override void OnNavigatedToCompleted()
		{
			base.OnNavigatedToCompleted();

			if (_playIntro)
			{
				Application.MediaPlayer.DeferredSoundPlay("makewords", 500, () => _playIntro = false);
				ShowTapPictureHandHint(4.Seconds());
			}

			ShowRepeatCubeHandHint(2.Seconds());
			Camera3D.enabled = true;
		}

		private void ShowTapPictureHandHint(TimeSpan delay)
		{
			// The old timer component is destroyed first so only one picture-hint timer lives on
			// the object.
			if (_tapPictureHintTimer != null)
			{
				Destroy(_tapPictureHintTimer);
			}

			_tapPictureHintTimer = gameObject.AddComponent<DispatcherTimer>();
			_tapPictureHintTimer.Interval = delay;
			_tapPictureHintTimer.Tick += (sender, args) =>
			                             {
				                             // The hand starts 0.4 left and 0.1 below the
				                             // picture's position and taps onto it over 0.75 s.
				                             TapHandHint.Init(Canvas.transform.position - new Vector3(0.4f, 0.1f), Canvas.transform.position,
				                                              TimeSpan.FromSeconds(0.75));
				                             TapHandHint.Play();
			                             };
			_tapPictureHintTimer.Begin();
		}

		private void StopTapPictureHandHint()
		{
			if (_tapPictureHintTimer != null)
			{
				_tapPictureHintTimer.Stop();
			}

			TapHandHint.Stop();
		}

		public override void OnNavigatedFrom()
		{
			base.OnNavigatedFrom();
			Application.MediaPlayer.StopAllSounds();
			Application.MediaPlayer.StopAllSoundEffects();
			Application.MediaPlayer.Finalize();
			_cubesManager.StopAllAnimations();
			Camera3D.enabled = false;
			Canvas.Unload();
			TapHandHint.Stop();
		}

		private void ShowRepeatCubeHandHint(TimeSpan delay)
		{
			_repeatCubeHindHand.StartWithFirstInterval(delay);
		}

		private void StopRepeatCubeHandHint()
		{
			_repeatCubeHindHand.Stop();
			CubeSwipeHintHand.Stop();
		}

		/// <summary>
		/// Restores the home button, which a submit may have grayed, and calls UnloadUnusedAssets
		/// after the texture swap so the previous picture can be freed.
		/// </summary>
		private void ShowTask(bool firstTime)
		{
			BlockAllTouches(false);
			MakeNavigationButtonColorful();
			MakeWordTask currentTask = _makeWordTasks[_currentTaskIndex];
			Canvas.SetTexture("Images/Things/" + currentTask.Word, firstTime);
			if (!firstTime)
			{
				Canvas.StartFlipping();
			}
			Resources.UnloadUnusedAssets();

			// Word and cubes must be assigned before AttachCubes, which builds the row from them
			// and from the current difficulty level.
			_cubesManager.MakeWordCubes = currentTask.Cubes;
			_cubesManager.Word = currentTask.Word;
			_cubesManager.AttachCubes(CubeContainerWidget, _unknownLettersCount);
		}

		private void GoToNextTask()
		{
			_currentTaskIndex++;
			// Wraps to the start: with 10 tasks, index 9 becomes 10 and then 0.
			if (_currentTaskIndex >= _makeWordTasks.Count)
			{
				_currentTaskIndex = 0;
			}
		}

		private void InitRepeatHintHand()
		{
			_repeatOkHintHand = new RepeatHint(gameObject, 10.Seconds(), 10.Seconds(), 3, () =>
			                                                                              {
				                                                                              // Clearing the flag here makes later StartOkHintHand
				                                                                              // calls use Start() instead of the 2 s first
				                                                                              // interval; the hand taps the submit button from (0,
				                                                                              // 0.2) over 1 s.
				                                                                              _firstHintHand = false;
				                                                                              TapHandHint.Init(new Vector3(0, 0.2f),
				                                                                                               SubmitButton.transform.position,
				                                                                                               1.Seconds());
				                                                                              TapHandHint.Play();
				                                                                              return 4.Seconds();
			                                                                              });
		}

		private void StopOkHintHand()
		{
			TapHandHint.Stop();
			if (_repeatOkHintHand != null)
			{
				_repeatOkHintHand.Stop();
			}
		}

		private void StartOkHintHand()
		{
			StopTapPictureHandHint();
			if (_firstHintHand)
			{
				_repeatOkHintHand.StartWithFirstInterval(2.Seconds());
			}
			else
			{
				_repeatOkHintHand.Start();
			}
		}

		public void OnTapTaskImage()
		{
			// Plays the voice clip named after the word, e.g. word "cat" gives
			// "shared/act4_5_6_word_cat".
			Application.MediaPlayer.DeferredSoundPlay("shared/act4_5_6_word_" + _makeWordTasks[_currentTaskIndex].Word, 0);
		}

		public void OnTapSubmitAnswer()
		{
			StopOkHintHand();
			if (_cubesManager.IsTaskSolved())
			{
				// The counter must rise before TryGiveRewardPiece and NeedShowAchivement, since
				// both read CycleFinished from PassedLevelsCount.
				IncreasePassedLevelCount();
				TryGiveRewardPiece();

				if (NeedShowAchivement)
				{
					MakeNavigationButtonGray();
				}

				UpdateGameDataForNextRound();
				// Touches stay blocked through the cube and progress-bar animations until
				// FinalizeTask leads to ShowTask or to the workshop.
				BlockAllTouches(true);
				_cubesManager.AnimateSolvedTask(() => AnimateUpdateProgressBar(FinalizeTask, TimeSpan.Zero));
			}
			else
			{
				Application.MediaPlayer.PlayIncorrectSound();
			}
		}

		/// <summary>
		/// true disables submit, picture and cube touch; false re-enables only submit and picture,
		/// and cube touch is left to CubesManager.
		/// </summary>
		private void BlockAllTouches(bool value)
		{
			SubmitButton.enabled = !value;
			Canvas.SetTouchDetection(!value);
			if (value)
			{
				_cubesManager.DisableTouchOfCubes();
			}
		}

		private void FinalizeTask()
		{
			if (NeedShowAchivement)
			{
				ShowAchievement();
			}
			else
			{
				GoToNextTask();
				ShowTask(false);
			}
		}

		/// <summary>
		/// Example with PassedLevelsForReward 3: after answers 3, 6 and 9 the level goes 1→2→3→4,
		/// and at 4 a four-letter list replaces the tasks. AppOptions is set to 1 before
		/// InitGameData because InitGameData reads the level back from it.
		/// </summary>
		private void UpdateGameDataForNextRound()
		{
			_correctAnswersCount++;
			if (_correctAnswersCount % PassedLevelsForReward == 0 && _correctAnswersCount != 0)
			{
				_unknownLettersCount++;
				Application.AppOptions.MakeWordsUnknownLettersCount = _unknownLettersCount;

				if (_unknownLettersCount == 4)
				{
					_makeWordTasks = GetTasksWithWordLength(4);
					_currentTaskIndex = -1;
				}
			}
			if (_correctAnswersCount >= TotalTasksCount || _unknownLettersCount > 4)
			{
				Application.AppOptions.MakeWordsUnknownLettersCount = 1;
				InitGameData();
			}
		}

		private List<MakeWordTask> GetTasksWithWordLength(ushort wordLength)
		{
			// Keeps only words of exactly this length, then shuffles, so each call yields a new
			// order.
			List<MakeWordTask> tasks = ListWords.MakeWordTasks.Where(w => w.Word.Length == wordLength).ToList();
			tasks.Shuffle();

			return tasks;
		}

		private void InitGameData()
		{
			_correctAnswersCount = 0;
			_unknownLettersCount = Application.AppOptions.MakeWordsUnknownLettersCount;
			// Levels 1–3 use three-letter words; 4 or more use four-letter words.
			_makeWordTasks = GetTasksWithWordLength(_unknownLettersCount >= 4 ? (ushort)4 : (ushort)3);
			_currentTaskIndex = -1;
		}

		/// <summary>
		/// Fits by the limiting side: 1280x720 has ratio 1.78 &gt; 800/480 = 1.67, so scale =
		/// 1.2*720/480 = 1.8. The widget then shifts left by half the panel's clip width.
		/// </summary>
		private void ScaleContainerWidget()
		{
			float scale;
			float screenRatio = (float)Screen.width / Screen.height;
			float initRatio = InitScreenSize.x/InitScreenSize.y;
			if (screenRatio > initRatio)
			{
				// Init on height
				scale = InitScale * Screen.height / InitScreenSize.y;
			}
			else
			{
				// Init on width
				scale = InitScale * Screen.width / InitScreenSize.x;
			}

			CubeContainerWidget.transform.localScale = new Vector3(scale, scale, scale);
			CubeContainerWidget.transform.localPosition = new Vector3(-CubeContainerWidget.panel.finalClipRegion.z / 2, 0);
		}

		private void TuneCamera3DViewPortRect()
		{
			float scale = CubeContainerWidget.transform.localScale.x;
			Vector2 realSize = new Vector2(CubeContainerWidget.width * scale, CubeContainerWidget.height * scale);

			// Normalized viewport: a 400-wide widget at scale 1.8 is 720 px, so on a 1280 screen x
			// = (1280-720)/2560 = 0.219 and width = 0.5625, 2% above the bottom.
			Camera3D.rect = new Rect((Screen.width - realSize.x) / (2 * Screen.width), 0.02f, realSize.x / Screen.width,
			                         realSize.y / Screen.height);
		}
	}
}
