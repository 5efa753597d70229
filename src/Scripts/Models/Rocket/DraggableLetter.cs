/*
 * A draggable letter label: pressing it raises its draw depth, dragging moves it, and releasing
 * gives up the shared drag owner. The static DraggingObject field lets only the first letter that
 * starts a drag move, while other letters ignore drags until it is cleared. EnableTouches turns
 * input off for every letter at once and clears that owner. ReturnToInitialPosition puts the
 * letter back at the local position captured in Awake, either at once or over half a second
 * through a Storyboard, then restores its normal depth and runs the callback.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using UnityEngine;

namespace Assets.Scripts.Models.Rocket
{
    public class DraggableLetter : DraggableObject
    {
        /// <summary>
        /// Shared by all letters, and set back to true by each letter's Awake.
        /// </summary>
        private static bool _enableTouches;

        /// <summary>
        /// Depth used while the letter is held, so it draws above the others; BringDepthNormal
        /// restores the value read in Awake.
        /// </summary>
        private readonly int _dragDepth = 30;
        private string _letter;
        private UILabel _label;
        private Transform _cachedTransform;
        /// <summary>
        /// Captured once in Awake; this is the target of ReturnToInitialPosition.
        /// </summary>
        private Vector2 _initialPosititon;
        private int _usualDepth;

        public string Letter
        {
            get { return _letter; }
            set
            {
                _letter = value;
                // The label is fetched in Awake, so this setter needs Awake to have run first.
                _label.text = _letter;
            }
        }

        public static bool EnableTouches
        {
            get { return _enableTouches; }
            set
            {
                if (!value)
                {
                    // Turning touches off also releases the current owner, so the next drag after
                    // re-enabling starts with no owner.
                    DraggingObject = null;
                }
                _enableTouches = value;
            }
        }

        public static DraggableObject DraggingObject;

        /// <summary>
        /// Drag deltas are divided by this value, so it must be set to a nonzero value before the
        /// first drag.
        /// </summary>
        public float ScaleCoeff { private get; set; }

        private void Awake()
        {
            _cachedTransform = gameObject.transform;
            _label = gameObject.GetComponent<UILabel>();
            EnableTouches = true;
            _initialPosititon = transform.localPosition;
            _usualDepth = _label.depth;

            // The font size follows the widget height, e.g. a 60 unit tall label gets font size
            // 60.
            _label.fontSize = _label.height;
        }

        protected override void OnPress(bool isDown)
        {
            if (!EnableTouches)
                return;

            base.OnPress(isDown);

            if (isDown)
            {
                // Only the press raises depth; it goes back to normal when ReturnToInitialPosition
                // finishes.
                BringDepthDrag();
            }
            else if (DraggingObject == this)
            {
                DraggingObject = null;
            }
        }

        protected override void OnDrag(Vector2 delta)
        {
            if (!EnableTouches)
                return;

            // The base class receives the scaled delta, while the border-corrected position below
            // is computed from the raw delta.
            var scaledDelta = delta / ScaleCoeff;
            base.OnDrag(scaledDelta);

            // The first letter dragged while no owner is set claims ownership and keeps it until
            // its release.
            if (DraggingObject == null)
            {
                DraggingObject = this;
            }

            if (DraggingObject == this)
            {
                _cachedTransform.position = CorrectedPositionWithBorderControl(delta);
            }
        }

        public void BringDepthNormal()
        {
            gameObject.BringDepthToLevel(_usualDepth);
        }

        public void BringDepthDrag()
        {
            gameObject.BringDepthToLevel(_dragDepth);
        }

        public void ReturnToInitialPosition(bool needAnimate, Action onComplete)
        {
            // The instant path restores position and depth and calls the callback in the same
            // call.
            if (needAnimate == false)
            {
                _cachedTransform.localPosition = _initialPosititon;
                BringDepthNormal();
                if (onComplete != null)
                    onComplete();
                return;
            }

            // Tweens from the current local position to the captured one over 0.5 s, writing each
            // tick straight into the transform.
            var animation = new Vector3Animation
            {
                Duration = TimeSpan.FromSeconds(0.5),
                From = transform.localPosition,
                To = _initialPosititon
            };
            animation.Tick += value => _cachedTransform.localPosition = (Vector3) value;

            var story = gameObject.AddComponent<Storyboard>();
            story.Children.Add(animation);
            // Depth and callback wait until the tween completes, so the letter keeps its drag
            // depth while moving back.
            story.Completed += (sender, args) =>
            {
                BringDepthNormal();
                if (onComplete != null)
                    onComplete();
            };
            story.Begin();
        }
    }
}
