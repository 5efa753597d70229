/*
 * Shows an animal riding a skateboard while the corner buttons show helmet captions. The skate
 * enters from the left to the centre, can be swapped for the in-helmet image, then rolls off past
 * the right edge and calls back after a pause. Each skate texture is loaded from resources by
 * image name, and the previous one is unloaded before each load. Tapping the skate voices the
 * animal's name only while the plain on-skate image is shown. The edge positions come from the
 * main orthographic camera, and the exit point is computed on the first Update.
 */
using System;
using Assets.CyneTec.Unity3D;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Animations.EasingFunction;
using Assets.CyneTec.Unity3D.ResourcesHelpers;
using Assets.CyneTec.Unity3D.Timer;
using Assets.Models;
using UnityEngine;

namespace Assets.Scripts.Models.TryReading
{
  public class HelmetsLayout : TryReadingLayout
  {
    private const string PathToAnimalsImages = "Images/_TryReading/Animals/";
    /// <summary>
    /// Shared y of the entry, standing and exit positions.
    /// </summary>
    private const byte YSkatePosition = 14;
    public AudioClip SkateboardMoveClip;

    private string _currentAnimalName;
    private bool _firstUpdate = true;

    private Vector2 _skateEnterPosition;
    private Vector2 _skateStandPosition;
    private Vector2 _skateAwayPosition;
    private bool _voiceAnimalOnSkate;

    // ReSharper disable UnusedMember.Local
    private void Awake()
    // ReSharper restore UnusedMember.Local
    {
      UIEventListener.Get(SkateTexture.gameObject).onClick += go =>
      {
        // ShowOnSkateInHelmet clears the name and the flag, so taps stay silent once the helmet
        // image is shown.
        if (!string.IsNullOrEmpty(_currentAnimalName) && _voiceAnimalOnSkate)
        {
          Application.MediaPlayer.PlaySound("word_head_" + _currentAnimalName);
        }
      };

      // Half the visible world width of an orthographic camera is orthographicSize times aspect,
      // so this is the left edge when the camera sits at x 0, e.g. size 5 at aspect 1.6 gives -8.
      _skateEnterPosition = new Vector2(-Camera.main.orthographicSize*Camera.main.aspect, YSkatePosition);
      _skateStandPosition = new Vector2(0, YSkatePosition);
    }

    // ReSharper disable UnusedMember.Local
    private void Update()
    // ReSharper restore UnusedMember.Local
    {
      if (_firstUpdate)
      {
        // Adding half the skate's width to the right edge places the skate just beyond it.
        _skateAwayPosition = new Vector2(
          Camera.main.orthographicSize*Camera.main.aspect +
          Math.Abs(SkateTexture.worldCorners[0].x - SkateTexture.worldCorners[3].x)/2, YSkatePosition);
        _firstUpdate = false;
      }
    }

    public override void SetCorners(Classes.Models.TryReading.SkateAnimal[] animals)
    {
      CornersManager.SetCorners(animals, true);
    }

    public override void ShowLayout()
    {
      CornersManager.SetCornersActive(true);
      CornersManager.AnimateAlphaCorners(0, 1, 700, null);
    }

    public void ShowOnSkate(Classes.Models.TryReading.SkateAnimal animal)
    {
      _currentAnimalName = animal.Name;
      _voiceAnimalOnSkate = true;
      if (SkateTexture.mainTexture != null)
      {
        // The old texture is unloaded before the next one is loaded, and UnloadUnusedAssets then
        // frees anything no longer referenced.
        ResourcesWrapper.UnloadAsset(SkateTexture.mainTexture);
      }
      Resources.UnloadUnusedAssets();
      SkateTexture.mainTexture = ResourcesWrapper.Load(
        PathToAnimalsImages + animal.GetOnSkateImageName(), TextureFormat.RGBA32, FilterMode.Bilinear) as Texture;
    }

    public void AnimateOnSkateEnter()
    {
      var storyboard = SkateTexture.gameObject.AddComponent<Storyboard>();
      var animation = new DoubleAnimation
      {
        Duration = TimeSpan.FromSeconds(1.5),
        From = _skateEnterPosition.x,
        To = _skateStandPosition.x
      };
      var cachedTransform = SkateTexture.transform;
      // Only x is animated; y keeps its current world value.
      animation.Tick += value => cachedTransform.position = new Vector3((float) value, cachedTransform.position.y);

      storyboard.Children.Add(animation);
      // The board sound started below is stopped when the ride in ends.
      storyboard.Completed += (sender, args) => Application.MediaPlayer.StopSoundEffect(SkateboardMoveClip);

      Application.MediaPlayer.PlaySoundEffect(SkateboardMoveClip, false, true);
      storyboard.Begin();
    }

    public void ShowOnSkateInHelmet(Classes.Models.TryReading.SkateAnimal animal)
    {
      _currentAnimalName = null;
      _voiceAnimalOnSkate = false;
      if (SkateTexture.mainTexture != null)
      {
        ResourcesWrapper.UnloadAsset(SkateTexture.mainTexture);
      }
      Resources.UnloadUnusedAssets();
      SkateTexture.mainTexture = ResourcesWrapper.Load(
        PathToAnimalsImages + animal.GetInHelmetImageName(), TextureFormat.RGBA32, FilterMode.Bilinear) as Texture;
    }

    public void AnimateOnSkateMoveAway(Action onCompletedAction)
    {
      var storyboard = SkateTexture.gameObject.AddComponent<Storyboard>();
      var animation = new DoubleAnimation
      {
        Duration = TimeSpan.FromSeconds(2.0),
        From = _skateStandPosition.x,
        To = _skateAwayPosition.x,
        EasingFunction = new QuadraticEase()
      };
      var cachedTransform = SkateTexture.transform;
      animation.Tick += value => cachedTransform.position = new Vector3((float) value, cachedTransform.position.y);

      storyboard.Children.Add(animation);
      storyboard.Completed += (sender, args) =>
      {
        // After leaving the screen, a 2-second DispatcherTimer delays the caller's action, which
        // runs on its tick.
        var timer = SkateTexture.gameObject.AddComponent<DispatcherTimer>();
        timer.Interval = TimeSpan.FromSeconds(2.0);
        timer.DestroyOnDisable = true;
        timer.Tick += (o, eventArgs) => onCompletedAction();
        timer.Begin();
      };
      // Here the sound is started with its last flag false and is not stopped when the ride ends.
      Application.MediaPlayer.PlaySoundEffect(SkateboardMoveClip, false, false);
      storyboard.Begin();
    }

    public override void SetSkateOnPlace()
    {
      // Puts the skate at the entry x, ready for AnimateOnSkateEnter.
      SkateTexture.transform.localPosition = _skateEnterPosition;
    }

    public override void CancelAnimations()
    {
      // Only the first Storyboard and DispatcherTimer found on the skate are destroyed.
      DestroyImmediate(SkateTexture.gameObject.GetComponent<Storyboard>());
      DestroyImmediate(SkateTexture.gameObject.GetComponent<DispatcherTimer>());
      if (SkateTexture.mainTexture != null)
      {
        ResourcesWrapper.UnloadAsset(SkateTexture.mainTexture);
      }
      base.CancelAnimations();
    }
  }
}
