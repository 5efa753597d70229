/*
 * Runs a two-stage matching task for each animal: in the heads stage and then in the helmets
 * stage, the child taps one of four corner answers. Only the corner holding the current animal
 * fades the corners and moves on. A wrong tap plays the wrong sound, vibrates for 300 and restarts
 * the corner hint with a 7-second delay. After the helmets stage the level is counted, the animal
 * rides away, and FinalizeTask shows an achievement or the next task. Tasks come from a shuffled
 * copy of ListWords.Animals, walked by _currentTaskIndex and reshuffled when the list runs out. A
 * one-shot tap-letter timer, cancelled by any touch or click, and a repeating corner hint guide
 * the child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Classes.Models.TryReading;
using Assets.CyneTec.Unity3D;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.HandHint.Tap;
using Assets.CyneTec.Unity3D.NativePlugins;
using Assets.CyneTec.Unity3D.StandardClassesExtended;
using Assets.CyneTec.Unity3D.Timer;
using Assets.Models;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Rocket;
using Assets.Scripts.Models.TryReading;
using UnityEngine;

namespace Assets.Scripts.Pages
{
public class TryReadingPage : RewardablePageBase {
  public HeadsLayout HeadsLayout;
  public Assets.Scripts.Models.TryReading.HelmetsLayout HelmetsLayout;
  public TapHandHint TapHandHint;

  private RepeatHint _repeatCornerHint;
  private DispatcherTimer _hintTapLetterTimer;
  private SkateAnimal _currentAnimal;
  private SkateAnimal[] _currentTaskAnimals;
  /// <summary>
  /// Index into _tasksAnimals of the animal being played; InitGame sets it to -1 before the first
  /// task.
  /// </summary>
  private int _currentTaskIndex;
  /// <summary>
  /// Reset to true by InitGame on every visit, so the longer first-run hint timing applies once per
  /// visit.
  /// </summary>
  private bool _isFirstHeadsRun;
  private bool _isFirstHelmetsRun;
  private INativePlugin _nativePlugin;
  private List<SkateAnimal> _tasksAnimals;
  private int _tasksCount;

  /// <summary>
  /// Stays true until the intro line's completion callback clears it, so each visit plays the intro
  /// until it has finished once.
  /// </summary>
  private bool _playIntro = true;

  protected override void Awake () {
    _hintTapLetterTimer = gameObject.AddComponent<DispatcherTimer>();
    // The tap-letter hint's handler is added once, so each start plays the hint once.
    _hintTapLetterTimer.Tick += (sender, args) => 
                                  {
                                    // The hand taps from a point offset by (+0.2, -0.2) onto the
                                    // first letter, over one second.
                                    TapHandHint.Init(HeadsLayout.Letters[0].transform.position + new Vector3(0.2f, -0.2f), HeadsLayout.Letters[0].transform.position, TimeSpan.FromSeconds(1) , false);
                                    TapHandHint.Play();
                                    Application.MediaPlayer.PlaySound("act2/act2_hintTapLetters");
                                  };
    // Copied into a new list so that shuffling never reorders ListWords.Animals itself.
    _tasksAnimals = new List<SkateAnimal>(ListWords.Animals);
    _tasksCount = _tasksAnimals.Count;
    GetPassedLevelsCount = () => Application.AppOptions.TryReading_PassedLevelsCountToReward;
    SavePassedLevelsCount = passedLevels => Application.AppOptions.TryReading_PassedLevelsCountToReward = passedLevels;
    base.Awake();
  }

  protected override void Start () {
    _nativePlugin = new NativePluginFactory().GetNativePlugin();

    HeadsLayout.CornersManager.OnClickedCorner += (sender, args) => {
      if (((UICornerAnswer)sender).Animal == _currentAnimal) {
        FadeOutCorners(HeadsLayout, ShowHelmetsActivity);
      } else {
        Application.MediaPlayer.PlayIncorrectSound();
        _nativePlugin.Vibrate(300);
        StartRepeatCornerHint(HeadsLayout, TimeSpan.FromSeconds(7));
      }
    };
    HelmetsLayout.CornersManager.OnClickedCorner += (sender, args) => {
      if (((UICornerAnswer)sender).Animal == _currentAnimal) {
        FadeOutCorners(HelmetsLayout, ShowGoAwayActivity);
      } else {
        Application.MediaPlayer.PlayIncorrectSound();
        _nativePlugin.Vibrate(300);
        StartRepeatCornerHint(HelmetsLayout, TimeSpan.FromSeconds(7));
      }
    };
    base.Start();
  }

  protected override void Update() {
    // Any touch, or any mouse button press in this frame, cancels the pending tap-letter timer. A
    // hint hand that is already playing is not stopped here.
    if (Input.touches.Length > 0 || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)){
      StopLettersHint();
    }
    base.Update();
  }

  public override void OnNavigatedTo (object arg) {
    FlurryAgent.Instance.logEvent("Started activity #2");
    InitGame();
    ShowNextTask();
    Application.MediaPlayer.PlayBackgroundMusicIfEnabled();
    Application.MediaPlayer.MakeBackgroundMusicQuiet();
    base.OnNavigatedTo(arg);
  }

  public override void OnNavigatedToCompleted() {
    if (_playIntro) {
      Application.MediaPlayer.DeferredSoundPlay("act2/phrase_skate_1", 500, () => _playIntro = false, true);
    }
    base.OnNavigatedToCompleted();
  }

  public override void OnNavigatedFrom () {
    base.OnNavigatedFrom();
    Application.MediaPlayer.StopAllSounds();
    Application.MediaPlayer.StopAllSoundEffects();
    Application.MediaPlayer.Finalize();
    HelmetsLayout.CancelAnimations();
    HeadsLayout.CancelAnimations();
    for (int i = 0; i < HeadsLayout.Letters.Length; i++) 
        HeadsLayout.Letters[i].UnloadTextures();
  }

  private void ShowNextTask() {
    MakeNavigationButtonColorful();
    // Starting from -1 after InitGame, the first task shown has index 0.
    _currentTaskIndex++;
    // When the index reaches the count, RestartGame reshuffles and resets the index to 0. For
    // example, with 10 animals, the step after index 9 gives 10, which wraps to 0 with a new
    // order.
    if (_currentTaskIndex >= _tasksCount) {
      RestartGame();
    }
    _currentAnimal = _tasksAnimals[_currentTaskIndex];
    HelmetsLayout.SetSkateOnPlace();
    BlockAllTouches(false);
    ShowHeadsActivity();
  }

  private void ShowHeadsActivity() {
    _currentTaskAnimals = GetCurrentAnimals(_currentAnimal);
    HeadsLayout.Animal = _currentAnimal;
    HeadsLayout.gameObject.SetActive(true);
    HeadsLayout.ShowLayout();
    HeadsLayout.SetCorners(_currentTaskAnimals);
    HelmetsLayout.gameObject.SetActive(false);
    // On the first heads stage of a visit, the letter hint comes at 10 seconds and the corner hint
    // at 17. Later heads stages get only the corner hint, at 7 seconds.
    if (_isFirstHeadsRun) {
      _isFirstHeadsRun = false;
      StartTapLetterHint(TimeSpan.FromSeconds(10));
      StartRepeatCornerHint(HeadsLayout, TimeSpan.FromSeconds(17));
    } else {
      StartRepeatCornerHint(HeadsLayout, TimeSpan.FromSeconds(7));
    }
  }

  /// <summary>
  /// Any earlier corner hint is stopped first. The delay passed in is the first interval, followed
  /// by 7-second repeats. Each showing cancels the letter hint and starts the hand 40% closer to
  /// the origin than the corner: a corner at (1,2) gives a start of (0.6,1.2).
  /// </summary>
  private void StartRepeatCornerHint(TryReadingLayout layout, TimeSpan firstDelay) {
    StopRepeatCornerHint();
    Transform correctCorner = layout.CornersManager.GetCorrectCornerCoordinates(_currentAnimal);
    _repeatCornerHint = new RepeatHint(gameObject, firstDelay, TimeSpan.FromSeconds(7), 3, () => {
                                                                  StopLettersHint();
                                                                  TapHandHint.Init(correctCorner.position - new Vector3(correctCorner.position.x * 0.4f, correctCorner.position.y * 0.4f), correctCorner.position, TimeSpan.FromSeconds(1), false);
                                                                  TapHandHint.Play();
                                                                  return TimeSpan.FromSeconds(1.5);
                                                                });
    _repeatCornerHint.Start();
  }

  private void StopRepeatCornerHint() {
    if (_repeatCornerHint != null) {
      _repeatCornerHint.Stop();
    }
    TapHandHint.Stop();
  }

  private void ShowHelmetsActivity() {
    _currentTaskAnimals = GetCurrentAnimals(_currentAnimal);
    HeadsLayout.gameObject.SetActive(false);
    HelmetsLayout.gameObject.SetActive(true);
    HelmetsLayout.ShowLayout();
    HelmetsLayout.SetCorners(_currentTaskAnimals);
    HelmetsLayout.ShowOnSkate(_currentAnimal);
    HelmetsLayout.AnimateOnSkateEnter();
    Application.MediaPlayer.DeferredSoundPlay(_currentAnimal.GetSoundName(), 200, true);
    // The extra phrase plays only on the first helmets stage of a visit, after a delay of 1500.
    if (_isFirstHelmetsRun) {
      _isFirstHelmetsRun = false;
      Application.MediaPlayer.DeferredSoundPlay("act2/phrase_skate_3", 1500, false);
    }
    StartRepeatCornerHint(HelmetsLayout, TimeSpan.FromSeconds(9));
  }

  private void ShowGoAwayActivity() {
    // The level counts as passed before the animal leaves. Corners and touches are locked until
    // the move-away animation calls FinalizeTask.
    IncreasePassedLevelCount();
    TryGiveRewardPiece();
    if (NeedShowAchivement) {
      MakeNavigationButtonGray();
    }
    Application.MediaPlayer.DeferredSoundPlay(_currentAnimal.GetInHelmetSoundName(), 200, true);
    HelmetsLayout.ShowOnSkateInHelmet(_currentAnimal);
    AnimateUpdateProgressBar(null, TimeSpan.FromSeconds(2));
    HelmetsLayout.AnimateOnSkateMoveAway(FinalizeTask);
    HelmetsLayout.CornersManager.SetCornersActive(false);
    BlockAllTouches(true);
  }

  private void FinalizeTask() {
    if (NeedShowAchivement) {
      ShowAchievement();
    } else {
      ShowNextTask();
    }
  }

  /// <summary>
  /// Stops both hints and all sounds, locks the active layout, and fades the corners from alpha 1
  /// to 0 over 700. The completion callback unlocks touches and then runs onComplete, which may be
  /// null.
  /// </summary>
  private void FadeOutCorners(TryReadingLayout layout, Action onComplete) {
    StopLettersHint();
    StopRepeatCornerHint();
    Application.MediaPlayer.StopAllSounds();
    BlockAllTouches(true);
    layout.CornersManager.AnimateAlphaCorners(1, 0, 700, () => {BlockAllTouches(false);if (onComplete != null) {onComplete();} });
  }

  /// <summary>
  /// Affects only one layout: heads is checked first, and if neither layout is active in the
  /// hierarchy, nothing changes.
  /// </summary>
  private void BlockAllTouches(bool value) {
    if (HeadsLayout.gameObject.activeInHierarchy) {
      HeadsLayout.SetTouchStatus(!value);
    } else if (HelmetsLayout.gameObject.activeInHierarchy) {
      HelmetsLayout.SetTouchStatus(!value);
    }
  }

  /// <summary>
  /// Builds the answer set from the current animal plus three others chosen after a shuffle, then
  /// shuffles again so the correct corner lands in a random place. Fewer than four animals in total
  /// makes the others[2] index throw.
  /// </summary>
  private SkateAnimal[] GetCurrentAnimals(SkateAnimal currentAnimal) {
    List<SkateAnimal> others = new List<SkateAnimal>(_tasksAnimals);
    others.Remove(currentAnimal);
    others.Shuffle();
    IList<SkateAnimal> answers = new List<SkateAnimal>{ currentAnimal, others[0], others[1], others[2] };
    answers.Shuffle();
    return answers.ToArray();
  }

  private void InitGame() {
    _isFirstHeadsRun = _isFirstHelmetsRun = true;
    // RestartGame sets the index to 0, and the next line overwrites it with -1, so ShowNextTask's
    // increment starts at 0.
    RestartGame();
    _currentTaskIndex = -1;
  }

  private void RestartGame() {
    _tasksAnimals.Shuffle();
    _currentTaskIndex = 0;
  }

  private void StartTapLetterHint(TimeSpan delay) {
    // The interval is set on every start; the single Tick handler from Awake plays the hint.
    _hintTapLetterTimer.Interval = delay;
    _hintTapLetterTimer.Begin();
  }

  private void StopLettersHint() {
    if (_hintTapLetterTimer != null) {
      _hintTapLetterTimer.Stop();
    }
  }
}
}
