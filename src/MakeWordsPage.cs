/*
 * Runs a word-building game page. It shows a picture of a thing and a row of 3D letter cubes, and
 * the front faces of the first few cubes are hidden until the player turns them to spell the word.
 * Entering the page advances to the next task and shows it. A correct submit records progress,
 * animates the cubes, and then FinalizeTask either shows an achievement or flips to the next
 * picture using two stacked textures. Each _tasksInLevelCount correct answers adds one hidden
 * letter, which is saved in AppOptions. At four hidden letters the tasks switch to four-letter
 * words, and progress resets after _totalTasksCount answers or past four.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.StandardClassesExtended;
using Assets.Models;
using Assets.Scripts;
using static Assets.Scripts.Application;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MakeWords;
using Assets.Scripts.Pages;
using UnityEngine;

public class MakeWordsPage : RewardablePageBase
{
  #region Unity Editor public fields
  public UIWidget GameObjectsContainerWidget;
  public Vector2 GameObjectsContainerSize = new Vector2(550, 480);
  public GameObject Cube3DPrefab;
  public UITexture ThingPicture;
  public UITexture ThingPictureAssistant;
  public Assets.Scripts.Models.MakeWords.Canvas Canvas;
  public UIWidget CubeContainerWidget;
  public BoxCollider SubmitButton;
  public Camera Camera3D;
  #endregion

  private int _currentTaskIndex;
  private int _tasksInLevelCount;
  private int _totalTasksCount;
  private int _correctAnswersCount;
  /// <summary>
  /// Awake overwrites this with the saved value through InitGameData.
  /// </summary>
  private int _unknownLettersCount = 1;

  private List<MakeWordTask> _makeWordTasks;

  private CubesManager _cubesManager;

  private UITexture _currentShowingTexture;

  #region unity methods
  protected override void Awake()
  {
    _cubesManager = new CubesManager(Cube3DPrefab);
    // Sets _currentTaskIndex to -1, so the GoToNextTask in OnNavigatedTo lands on task 0. Done here,
    // as Start runs only after the first OnNavigatedTo.
    InitGameData();
    base.Awake();
  }

  protected override void Start()
  {
    // Both branches give 6 tasks per level, and the same count goes to the base class as
    // PassedLevelsForReward.
    PassedLevelsForReward = _tasksInLevelCount = ApplicationBase.Current.IsFullVersion ? 6 : 6;
    _totalTasksCount = ApplicationBase.Current.IsFullVersion ? 24 : 24;
    
    ScaleContainerWidget();
    TuneCamera3DViewPortRect();
    
    // Init variables
    _currentShowingTexture = ThingPicture;

    base.Start();
  }

  protected override void Update()
  {
    // Both picture widgets are flagged as changed every frame, so NGUI redraws them after their
    // texture or depth is swapped.
    ThingPicture.MarkAsChanged();
    ThingPictureAssistant.MarkAsChanged();
    
    base.Update();
  }

  public override void OnNavigatedTo(object arg)
  {
    FlurryAgent.Instance.logEvent("Started activity #3");
    
    // Input may still be blocked if the page was left during the solved-task animation, so it is
    // re-enabled here.
    BlockAllTouches(false);
    _cubesManager.LoadCubesAtlas();
    GoToNextTask();
    ShowTask(true);
    MediaPlayer.PlayBackgroundMusicIfEnabled();
    MediaPlayer.MakeBackgroundMusicQuiet();

    // The 3D cube camera stays off until navigation completes and OnNavigatedToCompleted turns it
    // back on.
    Camera3D.enabled = false;
    base.OnNavigatedTo(arg);
  }

  public override void OnNavigatedToCompleted()
  {
    MediaPlayer.DeferredSoundPlay("makewords", 500);
    Camera3D.enabled = true;
    base.OnNavigatedToCompleted();
  }

  public override void OnNavigatedFrom()
  {
    MediaPlayer.StopAllSounds();
    _cubesManager.StopAllAnimations();
    _cubesManager.UnloadCubesAtlas();
    Camera3D.enabled = false;
    base.OnNavigatedFrom();
  }
  #endregion

  private void ShowTask(bool firstTime)
  {
    MakeNavigationButtonColorful();

    // This relies on GoToNextTask having already moved _currentTaskIndex onto a valid task.
    var currentTask = _makeWordTasks[_currentTaskIndex];
    if (!firstTime)
    {
      // The texture not currently showing goes on top at depth 8 and keeps the old image, while
      // the new picture loads into the one below. For example, if ThingPicture was showing, the
      // new image goes into ThingPictureAssistant at depth 6 until AnimationFinished copies it up.
      if (_currentShowingTexture == ThingPicture)
      {
        _currentShowingTexture = ThingPictureAssistant;
        ThingPicture.depth = 8;
        ThingPictureAssistant.depth = 6;
      }
      else
      {
        _currentShowingTexture = ThingPicture;
        ThingPicture.depth = 6;
        ThingPictureAssistant.depth = 8;
      }


      Canvas.StartFlipping(AnimationFinished);
    }
    else
    {
      _currentShowingTexture = ThingPicture;
    }

    _currentShowingTexture.mainTexture = Resources.Load<Texture>("Images/Things/" + currentTask.Word);

    // The old picture, no longer referenced after the swap, can be freed here.
    Resources.UnloadUnusedAssets();

    _cubesManager.MakeWordCubes = currentTask.Cubes;
    _cubesManager.Word = currentTask.Word;
    // The cubes are rebuilt for the new word, and the first _unknownLettersCount of them are
    // hidden.
    _cubesManager.AttachCubes(CubeContainerWidget, _unknownLettersCount);
  }

  public void AnimationFinished()
  {
    // Runs when the flip ends. It frees the old texture of the picture on top (the one ShowTask
    // did not load into) and shows the new picture on it.
    var pictureOnTop = _currentShowingTexture == ThingPicture ? ThingPictureAssistant : ThingPicture;
    Resources.UnloadAsset(pictureOnTop.mainTexture);
    pictureOnTop.mainTexture = _currentShowingTexture.mainTexture;
  }

  private void GoToNextTask()
  {
    _currentTaskIndex++;
    // Past the end of the shuffled list, play wraps back to the first task.
    if (_currentTaskIndex >= _makeWordTasks.Count)
    {
      _currentTaskIndex = 0;
    }
  }

  #region Event Handlers
  public void OnTapTaskImage()
  {
    // Play sound in async mode to make app feel faster
    MediaPlayer.DeferredSoundPlay("shared/act4_5_6_word_" + _makeWordTasks[_currentTaskIndex].Word, 0, true);
  }

  public void OnTapSubmitAnswer()
  {
    if (_cubesManager.IsTaskSolved())
    {
      IncreasePassedLevelCount();

      TryGiveRewardPiece();

      if (NeedShowAchivement)
      {
        MakeNavigationButtonGray();
      }

      // This runs before the animation, so it may replace _makeWordTasks and set the index to -1.
      // The GoToNextTask in FinalizeTask then lands on task 0 of the new list.
      UpdateGameDataForNextRound();

      // Input stays blocked through the cube animation and the delay that follows it, and is
      // restored in the callback.
      BlockAllTouches(true);
      _cubesManager.AnimateSolvedTask(() =>
      {
        BlockAllTouches(false);
        FinalizeTask();
      });
    }
    else
    {
      MediaPlayer.PlayIncorrectSound();
    }
  }
  #endregion

  private void BlockAllTouches(bool value)
  {
    // Blocking destroys the cube colliders, and unblocking does not restore them. Touchable cubes
    // return only when AttachCubes builds new ones.
    SubmitButton.enabled = !value;
    var pictureCollider = ThingPicture.collider;
    var assistantCollider = ThingPictureAssistant.collider;
    pictureCollider.enabled = assistantCollider.enabled = !value;
    if (value)
    {
      _cubesManager.DisableTouchOfCubes();
    }
  }

  private void FinalizeTask()
  {
    // While an achievement is due the task does not advance; the page stops here.
    if (NeedShowAchivement)
    {
      ShowAchievement();
      return;
    }

    GoToNextTask();
    ShowTask(false);
  }

  private void UpdateGameDataForNextRound()
  {
    _correctAnswersCount++;
    // For example, starting at 1 hidden letter, the 6th correct answer makes it 2 and the 18th
    // makes it 4, which switches to four-letter words. The 24th answer then resets everything.
    // Starting from a saved 3, the 6th answer gives 4 and the 12th gives 5, which also resets.
    if (_correctAnswersCount % _tasksInLevelCount == 0 && _correctAnswersCount != 0)
    {
      _unknownLettersCount++;
      AppOptions.MakeWordsUnknownLettersCount = _unknownLettersCount;

      if (_unknownLettersCount == 4)
      {
        _makeWordTasks = GetTasksWithWordLength(4);
        _currentTaskIndex = -1;
      }
    }

    // We've solved the tasks in current levels, let's reset the local game data
    if (_correctAnswersCount >= _totalTasksCount || _unknownLettersCount > 4)
    {
      // The saved count is set back to 1 first, because InitGameData reads it back.
      AppOptions.MakeWordsUnknownLettersCount = 1;
      InitGameData();
    }
  }

  private List<MakeWordTask> GetTasksWithWordLength(ushort wordLength)
  {
    var tasks = ListWords.MakeWordTasks.
      Where(w => w.Word.Length == wordLength).ToList();
    // The list is shuffled so the task order differs each time it is built.
    tasks.Shuffle();
    
    return tasks;
  }

  private void InitGameData()
  {
    _correctAnswersCount = 0;
    _unknownLettersCount = AppOptions.MakeWordsUnknownLettersCount;
    // Words have three letters below four hidden letters and four letters from then on. So with 3
    // or 4 hidden letters, every cube of the word starts hidden.
    _makeWordTasks = GetTasksWithWordLength(_unknownLettersCount >= 4 ? (ushort)4 : (ushort)3);
    _currentTaskIndex = -1;
  }

  private void ScaleContainerWidget()
  {
    float coefficient;
    var displayAspectRation = (float)Screen.width / Screen.height;
    var containerAspectRation = GameObjectsContainerSize.x / GameObjectsContainerSize.y;

    // This fits the container inside the screen while keeping its ratio. For example, a 1024x768
    // screen has ratio 1.33, which is wider than 550/480 ≈ 1.15, so height limits the scale:
    // 768/480 = 1.6.
    if (containerAspectRation > displayAspectRation)
    {
      coefficient = Screen.width / GameObjectsContainerSize.x;
    }
    else
    {
      coefficient = Screen.height / GameObjectsContainerSize.y;
    }

    GameObjectsContainerWidget.transform.localScale = new Vector3(coefficient, coefficient, coefficient);
  }

  private void TuneCamera3DViewPortRect()
  {
    var curScaleFactor = GameObjectsContainerWidget.transform.localScale.x;
    var cubesContainerSize = new Vector2(CubeContainerWidget.width * curScaleFactor, CubeContainerWidget.height * curScaleFactor);
    // The viewport is centered horizontally, starts 2% above the bottom, and is sized as fractions
    // of the screen. For example, a 600 px scaled cube area on a 1000 px wide screen gives x =
    // 400/2000 = 0.2 and width 0.6.
    Camera3D.rect = new Rect((Screen.width - cubesContainerSize.x) / (2 * Screen.width),
      0.02f, cubesContainerSize.x / Screen.width, cubesContainerSize.y / Screen.height);
  }
}
