/*
 * Shows an animal on a skateboard texture for a TryReading layout, either plain and tappable to
 * hear its name, or in a helmet and silent. AnimateOnSkateAway adds a Storyboard that moves the
 * texture's x off to the right. A DispatcherTimer then waits 1125 ms before stopping the skate
 * sound, calling back and putting the skate back in place. CancelAnimations removes those
 * components at once.
 */
using System;
using System.Linq;
using Assets.Classes.Models.TryReading;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Animations.EasingFunction;
using Assets.CyneTec.Unity3D.Timer;
using static Assets.Scripts.Application;
using Assets.Scripts.Models;
using UnityEngine;
using Application = UnityEngine.Application;
using Timer = System.Timers.Timer;

namespace Assets.Models
{
  public class HelmetsLayout : TryReadingLayout
  {
    public AudioClip SkateboardMoveClip;

    private const string PathToAnimalsImages = "Images/_TryReading/Animals/";

    private const string WordHeadAudioName = "word_head_";

    private string _currentAnimalName;

    private bool _voiceAnimalOnSkate;

    #region Public methods
    private void Awake()
    {
      UIEventListener.Get(SkateTexture.gameObject).onClick += go =>
      {
        // Only ShowOnSkate sets the name and flag, and ShowOnSkateInHelmet clears them, so a tap
        // speaks only for the plain skate picture.
        if (!string.IsNullOrEmpty(_currentAnimalName) && _voiceAnimalOnSkate)
        {
          MediaPlayer.PlaySound(WordHeadAudioName + _currentAnimalName);
        }
      };
    }

    public override void SetCorners(SkateAnimal[] animals)
    {
      CornersManager.SetCorners(animals, true);
    }

    public override void ShowLayout()
    {
      CornersManager.SetCornersActive(true);
      CornersManager.AnimateAlphaCorners(0, 1, 700, null);
    }

    public void ShowOnSkate(SkateAnimal animal)
    {
      _currentAnimalName = animal.Name;
      _voiceAnimalOnSkate = true;
      // The reference is cleared before UnloadUnusedAssets so the previous image counts as unused
      // and can be freed before the next one loads.
      SkateTexture.mainTexture = null;
      Resources.UnloadUnusedAssets();
      SkateTexture.mainTexture = Resources.Load<Texture>(PathToAnimalsImages + animal.GetOnSkateImageName());
    }
    #endregion

    public override void SetSkateOnPlace()
    {
      SkateTexture.transform.localPosition = new Vector3(0, 14);
    }

    public void AnimateOnSkateAway(Action onCompletedAction)
    {
      Storyboard skateMove = SkateTexture.gameObject.AddComponent<Storyboard>();

      float from = SkateTexture.transform.position.x;
      // The target is the view's half-width in world units, orthographicSize times aspect, plus
      // half the texture's width. The texture therefore ends fully past the right edge.
      float to = Camera.main.orthographicSize*Camera.main.aspect + Math.Abs(SkateTexture.worldCorners[0].x - SkateTexture.worldCorners[3].x)/2;
      var doubleAnimation = new DoubleAnimation
      {
        Duration = TimeSpan.FromMilliseconds(2000),
        From = from,
        To = to,
        EasingFunction = new QuadraticEase()
      };
      var cachedTransform = SkateTexture.transform;
      doubleAnimation.Tick +=
          delegate(object value)
          {
            cachedTransform.position = new Vector3((float)value, cachedTransform.position.y, 0);
          };

      skateMove.Children.Add(doubleAnimation);
      skateMove.Completed += delegate(object sender, EventArgs args)
      {
        var wait = SkateTexture.gameObject.AddComponent<DispatcherTimer>();
        wait.Interval = TimeSpan.FromMilliseconds(1125);
        wait.DestroyOnDisable = true;
        wait.Tick += delegate (object o, EventArgs eventArgs)
        {
          FinishSkateAnimationCompletely(onCompletedAction);
        };
        wait.Begin();
      };

      // ReSharper disable once PossibleNullReferenceException
      MediaPlayer.PlaySoundEffect(SkateboardMoveClip, false, true);
      skateMove.Begin();
    }

    private void FinishSkateAnimationCompletely(Action onCompletedAction)
    {
      MediaPlayer.StopSoundEffect(SkateboardMoveClip);
      if (onCompletedAction != null)
      {
        onCompletedAction();
      }

      // The skate returns to its place only after the callback has run.
      SetSkateOnPlace();
    }

    public void ShowOnSkateInHelmet(SkateAnimal animal)
    {
      _currentAnimalName = null;
      _voiceAnimalOnSkate = false;
      SkateTexture.mainTexture = null;
      Resources.UnloadUnusedAssets();
      SkateTexture.mainTexture = Resources.Load(PathToAnimalsImages + animal.GetInHelmetImageName()) as Texture;
    }

    public override void CancelAnimations()
    {
      // GetComponent finds one Storyboard and one timer, and DestroyImmediate removes them now
      // rather than at the end of the frame.
      DestroyImmediate(SkateTexture.gameObject.GetComponent<Storyboard>());
      DestroyImmediate(SkateTexture.gameObject.GetComponent<DispatcherTimer>());

      base.CancelAnimations();
    }
  }
}
