/*
 * A rocket part carrying a word that is dragged into place. It starts with a suffix, gains a
 * prefix that voices the whole word, and once made ready can be dragged; on release it slides back
 * home unless it has been attached. The static DraggingObject lets only one part move at a time,
 * and the static EnableTouches switch blocks input for all parts. Status gates input: presses and
 * drags act only in ReadyToDrag, and the slide home holds IsAnimating until it ends.
 */
using System;
using Assets.CyneTec.Unity3D;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;

namespace Assets.Scripts.Models.Rocket
{
  public class RocketPart : DraggableObject
  {
    private static bool _enableTouches;
    public static DraggableObject DraggingObject;
    private Vector2 _initialPosition;

    [Range(0f, 1f)] public float ExtensionForGrabLetters = 0.2f;
    public UILabel WordLabel;

    private Transform _cachedTransform;
    private int _dragDepth = 30;
    private int _normalDepth;
    private UIWidget _widget;

    public static bool EnableTouches
    {
      get { return _enableTouches; }
      set
      {
        if (!value)
        {
          // Turning touches off also frees the drag slot from whichever part held it.
          DraggingObject = null;
        }
        _enableTouches = value;
      }
    }

    public UITexture Texture { get; private set; }

    public string Word { get; private set; }

    public RocketPartStatus Status { get; private set; }

    public byte SequenceId { get; set; }

    /// <summary>
    /// Drag deltas given to the base are divided by this value; at its default of 0 they become
    /// infinite or NaN, so it must be set before dragging.
    /// </summary>
    public float ScaleCoeff { private get; set; }

    private void Awake()
    {
      _cachedTransform = transform;
      _widget = GetComponent<UIWidget>();
      Texture = GetComponent<UITexture>();
      EnableTouches = true;
      // The local position cached at Awake is the home that ReturnToInitialPosition goes back to.
      _initialPosition = _cachedTransform.localPosition;
      _normalDepth = _widget.depth;
    }

    protected override void OnDrag(Vector2 delta)
    {
      // The base receives the delta divided by ScaleCoeff, while this part's own move below uses
      // the raw delta.
      var realDelta = delta/ScaleCoeff;
      base.OnDrag(realDelta);
      if (!EnableTouches)
        return;

      if (Status != RocketPartStatus.ReadyToDrag)
        return;

      // The first part dragged claims the slot; every other part is ignored until Release or
      // turning EnableTouches off frees it.
      if (DraggingObject == null)
      {
        DraggingObject = this;
      }

      if (DraggingObject == this)
      {
        _cachedTransform.position =
          CorrectedPositionWithBorderControl(delta);
      }
    }

    protected override void OnPress(bool isDown)
    {
      base.OnPress(isDown);
      if (!EnableTouches)
        return;
      if (Status != RocketPartStatus.ReadyToDrag)
        return;
      if (isDown)
      {
        BringDepthDrag();
      }
      else
      {
          // Status is still ReadyToDrag here, so letting go always frees the slot and animates the
          // part home.
          Release();
        if (Status != RocketPartStatus.Installed)
          ReturnToInitialPosition(true);
      }
    }

    public void Release()
    {
      if (DraggingObject == this)
      {
        DraggingObject = null;
      }
    }

    public void BringDepthNormal()
    {
      gameObject.BringDepthToLevel(_normalDepth, true);
    }

    public void BringDepthDrag()
    {
      gameObject.BringDepthToLevel(_dragDepth, true);
    }

    public bool ContainsPoint(Vector3 point)
    {
      // The hit area is widened by ExtensionForGrabLetters of the size on each side, e.g. 0.2
      // turns a 100-wide part into 140; Contains is called with allowInverse, so a rect with
      // negative width or height still matches.
      var width = _widget.worldCorners[3].x - _widget.worldCorners[1].x;
      var height = _widget.worldCorners[3].y - _widget.worldCorners[1].y;
      var rect = new Rect(_widget.worldCorners[1].x - ExtensionForGrabLetters*width,
        _widget.worldCorners[1].y - ExtensionForGrabLetters*height,
        width*(1 + 2*ExtensionForGrabLetters),
        height*(1 + 2*ExtensionForGrabLetters));
      return rect.Contains(point, true);
    }

    public void AttachToPlace(Vector3 destinationPoint)
    {
      // Installed status makes later presses and drags leave the part where it is.
      Status = RocketPartStatus.Installed;
      _cachedTransform.localPosition = destinationPoint;
      BringDepthNormal();
    }

    public void SetSuffix(string suffix)
    {
      Word = suffix;
      // Until a prefix is attached, the label shows the suffix after an underscore.
      WordLabel.text = '_' + Word;
    }

    public void AttachPrefixAndVoiceWord(string prefix)
    {
      // The prefix is put in front of the stored suffix, and the joined word also names the sound
      // that is played.
      Word = prefix + Word;
      WordLabel.text = Word;
      Status = RocketPartStatus.HasCorrectLetter;
      Application.MediaPlayer.PlaySound("shared/act4_5_6_word_" + Word);
    }

    public void MakeReadyForAttachPrefix()
    {
      Status = RocketPartStatus.ReadyToAttachPrefix;
    }

    public void MakeReadyForDragToPlace()
    {
      Status = RocketPartStatus.ReadyToDrag;
    }

    public void ReturnToInitialPosition(bool needAnimate)
    {
      if (!needAnimate)
      {
        _cachedTransform.localPosition = _initialPosition;
        BringDepthNormal();
        return;
      }

      // The status from before the slide is restored when it ends; while it is IsAnimating, input
      // is ignored.
      var oldStatus = Status;
      Status = RocketPartStatus.IsAnimating;

      var animation = new Vector3Animation
      {
        Duration = TimeSpan.FromSeconds(0.5),
        From = transform.localPosition,
        To = _initialPosition
      };

      animation.Tick += value => _cachedTransform.localPosition = (Vector3) value;

      var storyboard = gameObject.AddComponent<Storyboard>();
      storyboard.Children.Add(animation);
      storyboard.Completed += (sender, args) =>
      {
        BringDepthNormal();
        Status = oldStatus;
      };
      storyboard.Begin();
    }
  }
}
