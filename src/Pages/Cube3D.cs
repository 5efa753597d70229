/*
 * Shows a six-sided sprite cube that the child spins by dragging: horizontal motion turns one
 * transform around Y, and vertical motion tilts another around X within limits. On release the
 * cube snaps to whichever of the four side faces its Y angle is nearest, through a 200 ms
 * storyboard that also levels X back to 0, and then raises Rotated. _animationRun and _pressed are
 * shared by the drag, snap and hint paths: a snap or hint starts only when its guard allows, and a
 * press cancels a running hint. SetFaces fills the sprites and records each face's string, so
 * VisibleFaceString can report the front face once a snap has settled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Animations;
using UnityEngine;

namespace Assets.Pages
{
    public static class NumberExtensions
    {
        /// <summary>
        /// The left bound is exclusive and the right bound inclusive: 10f.Between(10, 90) is false,
        /// while 90f.Between(10, 90) is true.
        /// </summary>
        public static bool Between(this float value, float left, float right)
        {
            return value > left && value <= right;
        }
    }

    public class Cube3D : MonoBehaviour
    {
        /// <summary>
        /// Set for the whole life of a snap or hint storyboard; RotateCubeAnimation refuses to
        /// start while it is true.
        /// </summary>
        private bool _animationRun = false;
        private bool _pressed;
        /// <summary>
        /// Holds only the running hint, so that a press can stop it; it is null at all other times.
        /// </summary>
        private Storyboard _hintStoryboard;

        /// <summary>True while the child holds the cube or a snap or hint turns it: no face is settled.</summary>
        public bool IsTurning { get { return _pressed || _animationRun; } }

        public UIWidget FrontFace;
        public UIWidget BackFace;

        public UIWidget TopFace;
        public UIWidget BottomFace;

        public UIWidget RightFace;
        public UIWidget LeftFace;


        public event EventHandler ClickOnCube;
        public event EventHandler OnFinishedScaleAnimation;
        public event EventHandler Rotated;

        /// <summary>
        /// When false, drags do nothing and a release does not snap; an auto-property bool starts
        /// false, so the cube stays still until a caller enables it.
        /// </summary>
        public bool RotationEnabled { get; set; }

        /// <summary>
        /// Yaw and pitch live on separate transforms, so each angle setter below writes one axis
        /// and zeros the other two axes of its own transform.
        /// </summary>
        public Transform ObjectForYRotation;
        public Transform ObjectForXRotation;

        /// <summary>
        /// Mouse position at the last press or drag step; each drag measures only the movement
        /// since then.
        /// </summary>
        private Vector3 _lastPositionOfCubeTouch = Vector3.zero;

        private AudioSource _soundEffects;

        /// <summary>
        /// localEulerAngles reads back in the 0–360 range, which the snap sectors and the drag
        /// limits rely on.
        /// </summary>
        public float AngleY
        {
            get { return ObjectForYRotation.localEulerAngles.y; }
            set
            {
                ObjectForYRotation.localEulerAngles = new Vector3(0, value, 0);
            }
        }

        public float AngleX {
            get { return ObjectForXRotation.localEulerAngles.x; }
            set { ObjectForXRotation.localEulerAngles = new Vector3(value,0, 0); }
        }

        /// <summary>
        /// Each face widget must be a UISprite, otherwise the cast yields null and the assignment
        /// throws.
        /// </summary>
        public void RemoveAtlas()
        {
            foreach (var cubeFace in _facesToWidgetsDictionary)
            {
                (cubeFace.Value as UISprite).atlas = null;
            }
        }

        /// <summary>
        /// Gives all six sprites the atlas, then sets sprite names only for keys that are also face
        /// keys; unknown keys are skipped, and faces left out keep their previous sprite and stored
        /// string.
        /// </summary>
        public void SetFaces(Dictionary<string,string> facesDictionary, UIAtlas atlas)
        {
            foreach (var cubeFace in _facesToWidgetsDictionary)
            {
                (cubeFace.Value as UISprite).atlas = atlas;
            }
            foreach (var face in facesDictionary)
            {
                if (_facesToWidgetsDictionary.ContainsKey(face.Key))
                {
                    (_facesToWidgetsDictionary[face.Key] as UISprite).spriteName = face.Value;
                    // This stored name is what VisibleFaceString returns when this face is in
                    // front.
                    _facesToStringDictionary[face.Key] = face.Value;
                }
            }
        }

        /// <summary>
        /// Resets only the sprites; _facesToStringDictionary keeps its old names, so
        /// VisibleFaceString still reports them.
        /// </summary>
        public void SetFacesDefault()
        {
            foreach (var cubeFace in _facesToWidgetsDictionary)
            {
                (cubeFace.Value as UISprite).spriteName = "cube_bg";
            }
        }

        private Dictionary<string, UIWidget> _facesToWidgetsDictionary;
        private Dictionary<string, string> _facesToStringDictionary;

        /// <summary>
        /// The scale tween is disabled so it waits for SetScaleAnimation. The widget map must exist
        /// before SetFacesDefault runs, because that method iterates it; all six string entries
        /// start as null.
        /// </summary>
        void Awake()
        {
            var tween = gameObject.GetComponentInChildren<TweenScale>();
            tween.enabled = false;
            _facesToWidgetsDictionary = new Dictionary<string, UIWidget>
                                       {
                                           {"frontFace", FrontFace},
                                           {"backFace", BackFace},
                                           {"topFace", TopFace},
                                           {"bottomFace", BottomFace},
                                           {"rightFace", RightFace},
                                           {"leftFace", LeftFace}
                                       };
            SetFacesDefault();
            _facesToStringDictionary = new Dictionary<string, string>
                                       {
                                           {"frontFace", null},
                                           {"backFace", null},
                                           {"topFace", null},
                                           {"bottomFace", null},
                                           {"rightFace", null},
                                           {"leftFace", null}
                                       };
        }

        void OnPress(bool isDown)
        {
            _pressed = isDown;
            if (isDown)
            {
                _lastPositionOfCubeTouch = Input.mousePosition;
                // A hint's turn gives way to the child's.
                if (_hintStoryboard != null)
                {
                    _hintStoryboard.Stop();
                    _hintStoryboard = null;
                    // Clearing the flag here also lets the release that follows start its snap,
                    // which RotateCubeAnimation would otherwise refuse while the hint's flag
                    // stayed set.
                    _animationRun = false;
                }
            }
            else if (RotationEnabled)
            {
                // A release while RotationEnabled is false leaves the cube wherever the drag put
                // it.
                RotateToNearestFace();
            }
        }

        void OnClick()
        {
            // The sender is this same component, and the event args are null rather than
            // EventArgs.Empty.
            if (ClickOnCube != null)
                ClickOnCube(GetComponent<Cube3D>(), null);
        }

        void OnDrag()
        {
            if (!RotationEnabled)
                return;

            // One full screen width of drag equals 360°; a 1080-pixel-wide screen, for example,
            // gives one third of a degree per pixel.
            float rotationConstant = 360f / Screen.width;

            // Vertical motion tilts around X and horizontal motion turns around Y; the Y delta is
            // last minus current, so a leftward drag increases AngleY.
            float deltaX = (Input.mousePosition.y - _lastPositionOfCubeTouch.y) * rotationConstant;
            float deltaY = (_lastPositionOfCubeTouch.x - Input.mousePosition.x) * rotationConstant;

            if (deltaX > 0)
            {
                // A forward tilt whose sum lands in (10, 90] is replaced by the step that puts X
                // at exactly 15: from x = 8 with deltaX = 5 the sum 13 is in range, so deltaX
                // becomes 7; from x = 20 it becomes 0.
                if ((ObjectForXRotation.localEulerAngles.x + deltaX).Between(10f, 90f))
                {
                    deltaX = Mathf.Max(0, 15f - ObjectForXRotation.localEulerAngles.x);
                }
            }

            if (deltaX < 0)
            {
                // This mirrors the limit in the other direction: a sum in (270, 350] sets X to
                // 345. For example, x = 355 with deltaX = −8 gives 347, so deltaX becomes −10.
                if ((ObjectForXRotation.localEulerAngles.x + deltaX).Between(270f, 350f))
                {
                    deltaX = Math.Min(0f, 345f - ObjectForXRotation.localEulerAngles.x);

                }
            }

            AngleY = AngleY + deltaY;
            AngleX = AngleX + deltaX;

            _lastPositionOfCubeTouch = Input.mousePosition;
        }

        /// <summary>
        /// Picks a side face by 90° sector around AngleY: 100° lies in (45, 135] and snaps to
        /// rightFace. Top and bottom are never chosen, and an angle outside 0–360 matches no branch
        /// and does nothing.
        /// </summary>
        private void RotateToNearestFace()
        {
            float angle = AngleY;

            Debug.Log("RotateToNearestFace: angle = " + angle);

            if ((angle >= 0 && angle <= 45) || (angle > 315 && angle <= 360))
            {
                RotateToFace("frontFace");
            }
            else if (angle > 45 && angle <= 135)
            {
                RotateToFace("rightFace");
            }
            else if (angle > 135 && angle <= 225)
            {
                RotateToFace("backFace");
            }
            else if (angle > 225 && angle <= 315)
            {
                RotateToFace("leftFace");
            }
        }

        private void RotateToFace(string faceName)
        {
            Debug.Log("face " + faceName);

            // Each axis is shifted by 360 so the tween takes the short way round: AngleX = 345
            // gives a diff of −345, so the target becomes 360 and the cube turns 15° instead of
            // 345°. X is truncated here, while Y is rounded.
            int toAngleX = 0;
            int fromAngleX = (int)(AngleX);
            int diffAngleX = toAngleX - fromAngleX;
            if (diffAngleX <= -180)
            {
                toAngleX += 360;
            }
            else if (diffAngleX >= 180)
            {
                fromAngleX += 360;
            }

            int toAngleY = _facesAnglesMap[faceName];
            int fromAngleY = Mathf.RoundToInt(AngleY);
            int diffAngleY = toAngleY - fromAngleY;
            // For example, leftFace (270) from AngleY = 20 gives a diff of 250, so the start
            // becomes 380 and the cube turns back 110° to 270.
            if (diffAngleY <= -180)
            {
                toAngleY += 360;
            }
            else if (diffAngleY >= 180)
            {
                fromAngleY += 360;
            }
 
            RotateCubeAnimation(fromAngleX, toAngleX, fromAngleY, toAngleY, 200, () =>
            {
                if (Rotated != null) Rotated(this, EventArgs.Empty);
            });
        }

        private readonly Dictionary<string, int> _facesAnglesMap = new Dictionary<string, int> { { "frontFace", 0 }, { "backFace", 180 }, { "leftFace", 270 }, { "rightFace", 90 } };

        /// <summary>
        /// Returns at once while another snap or hint runs, and the callback then never fires. Each
        /// call adds a new Storyboard component to the GameObject, and both axes run from start to
        /// target over the same duration, writing AngleX and AngleY on every tick.
        /// </summary>
        private void RotateCubeAnimation(float fromAngleX, float toAngleX, float fromAngleY, float toAngleY, float durationMilisec, Action callback)
        {
            if (_animationRun) return;
            _animationRun = true;

            Debug.Log("FromX:" + fromAngleX + " toX:" + toAngleX + " fromY:" + fromAngleY + " toY:" + toAngleY);
            var storyboard = gameObject.AddComponent<Storyboard>();
            var timeSpan = TimeSpan.FromMilliseconds(durationMilisec);

            var doubleAnimationX = new DoubleAnimation { From = fromAngleX, To = toAngleX, Duration = timeSpan };
            doubleAnimationX.Tick += value => AngleX = (float) value;

            storyboard.Children.Add(doubleAnimationX);

            var doubleAnimationY = new DoubleAnimation { From = fromAngleY, To = toAngleY, Duration = timeSpan };
            doubleAnimationY.Tick += value => AngleY = (float)value;

            storyboard.Children.Add(doubleAnimationY);

            EventHandler storyboardOnCompleted = (sender, args) =>
            {
                if (callback != null) callback();
                
            };
            // The callback handler is subscribed before the reset handler, so when handlers run in
            // subscription order, Rotated fires while IsTurning is still true.
            storyboard.Completed += storyboardOnCompleted;
            storyboard.Completed += (sender, args) =>
                                    {
                                        _animationRun = false;
                                        storyboard.Completed -= storyboardOnCompleted;
                                    };
            storyboard.Begin();
        }

        /// <summary>
        /// Turns the cube 20° the way a right-to-left swipe would and back, unless the child holds
        /// it or a snap is running; a press stops it.
        /// </summary>
        public void ShowTurnHint()
        {
            // Skips while the cube is held or animating; otherwise it sets _animationRun itself so
            // a snap cannot start over the hint.
            if (IsTurning) return;
            _animationRun = true;

            // Kept so OnPress can stop the hint; Completed clears both this field and the flag.
            var storyboard = _hintStoryboard = gameObject.AddComponent<Storyboard>();
            var hintAnimation = new DoubleAnimation
            {
                From = AngleY,
                To = AngleY + 20,
                Duration = TimeSpan.FromMilliseconds(300),
                AutoReverse = true
            };
            hintAnimation.Tick += value => AngleY = (float) value;
            storyboard.Children.Add(hintAnimation);
            storyboard.Completed += (sender, args) =>
            {
                _animationRun = false;
                _hintStoryboard = null;
            };
            storyboard.Begin();
        }

        /// <summary>
        /// Raises OnFinishedScaleAnimation with null args; nothing in this class calls it.
        /// </summary>
        public void ScaleAnimationFinished()
        {
            if (OnFinishedScaleAnimation != null)
                OnFinishedScaleAnimation(this, null);
        }

        /// <summary>
        /// Plays the child TweenScale that Awake disabled.
        /// </summary>
        public void SetScaleAnimation()
        {
            var tween = gameObject.GetComponentInChildren<TweenScale>();
            tween.PlayForward();
        }

        public string VisibleFaceString()
        {
            // This matches only when AngleY rounds to 0, 90, 180 or 270 (an angle read back as
            // 89.999 counts as 90). Any other angle gives a null key, and the lookup below throws,
            // so call it once a snap has settled.
            string faceKey = _facesAnglesMap.FirstOrDefault(pair => pair.Value == Mathf.RoundToInt(AngleY) % 360).Key;
            Debug.Log("faceKey = " + faceKey);
            Debug.Log("faceKey = " + faceKey + " angle y = " + AngleY + " visisble LetterLabel = " + _facesToStringDictionary[faceKey]);
            // A face that SetFaces never named still returns its initial null.
            return _facesToStringDictionary[faceKey];
        }

        /// <summary>
        /// Disabling the tween stops it advancing, which leaves the cube at whatever scale it had
        /// reached.
        /// </summary>
        public void CancelTweenScaleAnimation()
        {
            var tween = gameObject.GetComponentInChildren<TweenScale>();
            tween.enabled = false;
        }
    }
}
