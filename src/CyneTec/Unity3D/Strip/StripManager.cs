/*
 * Drives a horizontally scrolling strip. Items under Strip are laid out edge to edge by collider
 * width, and each item drag moves Strip directly. On release, the averaged recent drag deltas
 * become an eased animation that snaps to the nearest item, steps one item, or moves freely.
 * SpringJoint2D borders pull the strip back past either end, making the Rigidbody2D dynamic only
 * while nothing touches the screen. Redraw must run after items are added so their events are
 * hooked.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Animations.EasingFunction;
using Assets.CyneTec.Unity3D.StandardClassesExtended;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.CyneTec.Unity3D.Strip
{
    public class StripManager : MonoBehaviour
    {
        /// <summary>
        /// Caps the drag-sample queue: when it is exceeded, the oldest sample is dropped, so the
        /// release average covers at most the last 50 drags.
        /// </summary>
        private const int QueueCapacity = 50;

        public bool AutoCorrectPosition = true;
        public GameObject Strip;

        /// <summary>
        /// List order is layout order: Redraw places items left to right in this order, and the
        /// border checks treat First and Last as the strip's ends.
        /// </summary>
        [HideInInspector] public readonly List<StripItem> Items = new List<StripItem>();

        /// <summary>
        /// An averaged drag between MinimumOneSwipeDragFactor and MaximumOneSwipeDragFactor (scaled
        /// by _dragCoeff) is replaced by plus or minus this value, so moderate swipes all move the
        /// same distance.
        /// </summary>
        public float DragFactorForOnePosition = 100;
        public float MinimumOneSwipeDragFactor = 5;
        public float MaximumOneSwipeDragFactor = 60;

        public SpringJoint2D LeftSpring;
        public SpringJoint2D RightSpring;
        public Transform AutoCorrectingPoint;
        public float ScaleCoeffForDrag;
        public bool AutoLayoutRightSpring;
        /// <summary>
        /// Turns the drag factor into a world offset: a factor of 100 with 0.02 moves the target 2
        /// units.
        /// </summary>
        public float SenseCoefficient = 0.02f;
        public bool OneItemStep;
        public float AnimationTimeInSeconds = 0.4f;
        public Vector2 InitScreenSize = new Vector2(1920, 1200);

        private float _worldRightPosition;
        /// <summary>
        /// Nullable so that a value set through SetRightSpringLocalPosition before Awake is kept;
        /// otherwise Awake reads the spring's starting local position. It serves as the right limit
        /// in UpdateRightSpringPostion.
        /// </summary>
        private Vector2? _rightSpringLocalPosition;
        private readonly Queue<float> _deltaPositions = new Queue<float>(QueueCapacity);
        /// <summary>
        /// Created on the first animation and then reused; a press or a spring activation stops it
        /// and clears its children.
        /// </summary>
        private Storyboard _animatingStoryboard;
        private float _screenCoeff;
        private float _dragCoeff;
        private StripItem _startManipulationItem;
        private Vector2 _lastVelocity;
        /// <summary>
        /// Reset to 1 on each FixedUpdate and lowered near the view edges; ScrollIfNeed multiplies
        /// drags by it.
        /// </summary>
        private float _borderSlowCoefficient;
        private Rigidbody2D _cashedRigidbody2D;

        public bool BorderControl = true;
        public bool IsManipulationsEnabled = true;

        // Use this for initialization
        private void Awake()
        {
            _cashedRigidbody2D = Strip.GetComponent<Rigidbody2D>();
            // Ratio of the current aspect to the reference aspect: 2560x1200 gives 2.133/1.6 =
            // 1.333. _dragCoeff compares widths only, so the same screen gives 2560/1920 = 1.333.
            _screenCoeff = (float) Screen.width/Screen.height/(InitScreenSize.x/InitScreenSize.y);
            _dragCoeff = Screen.width/InitScreenSize.x;
            // Expects the first child of the NGUI root to carry the Camera. orthographicSize times
            // aspect is half the view's world width, which is used as the right edge.
            var cameraRenderingModel = NGUITools.GetRoot(gameObject).transform.GetChild(0).GetComponent<Camera>();
            _worldRightPosition = cameraRenderingModel.orthographicSize*cameraRenderingModel.aspect;
            if (!_rightSpringLocalPosition.HasValue)
            {
                _rightSpringLocalPosition = (Vector2)RightSpring.transform.localPosition;
            }
            ReadExistingItems();
        }

        private void FixedUpdate()
        {
            if (Items.Count <= 0)
            {
                return;
            }

            _borderSlowCoefficient = 1f;
            // Пружинка (SpringJoint2D) не меняет параметры своего коннекта во время игры.
            // Но пушит в сторону нужного элемента, когда он активируется.
            // Чтобы обойти это поведение, переустанавливаем пру в нужную позицию перед проверками.
            if (BorderControl)
            {
                ActivateBorderSpringIfNeed();
            }
        }

        /// <summary>
        /// Добавляет в страйп и новый элемент
        /// </summary>
        /// <param name="item">Элемент страйпа</param>
        public void AddNewItem(StripItem item)
        {
            // Only appends; the item is neither positioned nor subscribed until Redraw runs.
            Items.Add(item);
        }

        /// <summary>
        /// Удалить все прилинкованные объекты.
        /// </summary>
        public void RemoveAllItems()
        {
            // Destroys Strip's children and forgets them, so the layout and border checks no longer
            // reach them.
            Strip.RemoveAllChild();
            Items.Clear();
        }

        /// <summary>
        /// Устанавливает новую позицию для правой пружины.
        /// </summary>
        /// <param name="position"></param>
        public void SetRightSpringLocalPosition(Vector2 position)
        {
            _rightSpringLocalPosition = position;
        }

        /// <summary>
        /// Расположить объекты согласно размерам колайдеров.
        /// </summary>
        public void Redraw()
        {
            // Items are placed center to center by half widths: widths 2, 4 and 2 put the centers
            // at 0, 3 and 6.
            int itemIndex = 0;
            float itemX = 0;
            foreach (var item in Items)
            {
                if (itemIndex > 0)
                {
                    StripItem prev = Items[itemIndex - 1];
                    itemX += prev.BoxCollider.size.x * 0.5f + item.BoxCollider.size.x * 0.5f;
                }
                item.transform.parent = Strip.transform;
                item.transform.localScale = new Vector3(1, 1, 1);
                item.transform.localPosition = new Vector3(itemX, 0, 0);
                itemIndex++;
            }

            foreach (var item in Items)
            {
                // Removing each handler before adding it keeps one handler per item when Redraw
                // runs repeatedly.
                item.DragEvent -= ScrollIfNeed;
                item.PressEvent -= PressEventHandler;
                item.DragEvent += ScrollIfNeed;
                item.PressEvent += PressEventHandler;
            }

            if (AutoLayoutRightSpring && Items.Count > 0)
            {
                UpdateRightSpringPostion();
            }
        }

        // Moves the right spring joint to the end of the strip, limited by its maximum right position.
        private void UpdateRightSpringPostion()
        {
            // For widths 2, 4 and 2 with the left spring at x 0, the result is 8 minus (2+2)/2 =
            // 6, which is the last item's center as laid out by Redraw.
            float wholeLentgh = 0;
            foreach (var item in Items)
            {
                wholeLentgh += item.BoxCollider.size.x;
            }

            float newSpringPosition = wholeLentgh + LeftSpring.transform.localPosition.x - (Items.Last().BoxCollider.size.x + Items.First().BoxCollider.size.x)*0.5f;

            // The stored position acts as a maximum: a longer strip leaves the spring there, while
            // a shorter one pulls it in. The y is copied from Strip's local y.
            if (newSpringPosition > _rightSpringLocalPosition.GetValueOrDefault().x)
            {
                RightSpring.transform.localPosition =  new Vector3(_rightSpringLocalPosition.GetValueOrDefault().x, Strip.transform.localPosition.y);
            }
            else
            {
                RightSpring.transform.localPosition = new Vector3(newSpringPosition, Strip.transform.localPosition.y);
            }
        }

        /// <summary>
        /// Показывает, когда заканчивается штурхание.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PressEventHandler(object sender, StripItem.PressEventArgs e)
        {
            // Press down stops physics and any running animation, clears old drag samples, and
            // remembers the item nearest AutoCorrectingPoint for one-item stepping.
            if (!IsManipulationsEnabled)
            {
                return;
            }
            if (e.IsDown)
            {
                _cashedRigidbody2D.isKinematic = true;
                _deltaPositions.Clear();

                if (_animatingStoryboard != null)
                {
                    _animatingStoryboard.Stop();
                    _animatingStoryboard.Children.Clear();
                }

                _startManipulationItem = FindNearestItem();
            }
            else
            {
                // On release, an active border spring takes over returning the strip, so no fling
                // is started.
                if (BorderControl)
                {
                    ActivateBorderSpringIfNeed();
                }
                if (RightSpring.enabled || LeftSpring.enabled)
                {
                    return;
                }

                MoveStrip(CalculateResultDragFactor());

                _startManipulationItem = null;
            }
        }

        /// <summary>
        /// Ищет ближайший к неактивной точке элемент.
        /// </summary>
        /// <returns></returns>
        private StripItem FindNearestItem()
        {
            // Returns null for an empty list; on a tie the earlier item is kept because the
            // comparison is strict.
            float nearestDistance = float.MaxValue;
            StripItem item = null;
            foreach (var cTarget in Items)
            {
                if (Vector3.Distance(cTarget.transform.position, AutoCorrectingPoint.position) < nearestDistance)
                {
                    nearestDistance = Vector3.Distance(cTarget.transform.position, AutoCorrectingPoint.position);
                    item = cTarget;
                }
            }
            return item;
        }

        private float CalculateResultDragFactor()
        {
            List<float> deltaPositionList = _deltaPositions.ToList();
            var resultDragFactor = deltaPositionList.Count > 0 ? deltaPositionList.Average() : 0;

            float newResultDragFactor;

            // Trace with Minimum 5, Maximum 60 and _dragCoeff 1: an average of 20 becomes 100, 80
            // stays 80, 3 becomes 0, and exactly 5 passes through unchanged because neither test
            // matches. The result is then scaled by _screenCoeff.
            if (Mathf.Abs(resultDragFactor) > MinimumOneSwipeDragFactor && Mathf.Abs(resultDragFactor) < MaximumOneSwipeDragFactor*_dragCoeff)
            {
                newResultDragFactor = System.Math.Sign(resultDragFactor) > 0
                    ? DragFactorForOnePosition
                    : -DragFactorForOnePosition;
            }
            else
            {
                newResultDragFactor = resultDragFactor;
            }

            if (Mathf.Abs(resultDragFactor) < MinimumOneSwipeDragFactor)
            {
                newResultDragFactor = 0;
            }

            newResultDragFactor *= _screenCoeff;
            return newResultDragFactor;
        }

        /// <summary>
        /// Сдвинуть наш страйп.
        /// </summary>
        /// <param name="resultDragFactor">Величина смещения элементов.</param>
        private void MoveStrip(float resultDragFactor)
        {
            var offset = new Vector3(resultDragFactor*SenseCoefficient, 0);

            Vector3 newPosition = Strip.transform.position + offset;

            // OneItemStep takes precedence over AutoCorrectPosition, and its result replaces the
            // free target instead of adjusting it.
            if (OneItemStep)
            {
                newPosition = OneItemOffset(offset);
            }
            else if (AutoCorrectPosition)
            {
                newPosition += СorrectedDistance(offset);
            }

            AnimateStripToPlace(newPosition, () =>
            {
                _cashedRigidbody2D.isKinematic = true;
            });
        }

        /// <summary>
        /// With no press-down item, returns the nearest item; with a zero offset, the press-down
        /// item. Otherwise it returns the nearest item past the press-down one on the side being
        /// revealed, which is to the right for a leftward drag. The result is the first item's
        /// position minus the chosen item's position.
        /// </summary>
        private Vector3 OneItemOffset(Vector3 offset)
        {
            if (_startManipulationItem == null)
            {
                return Items.First().transform.position - FindNearestItem().transform.position;
            }
            if (Mathf.Abs(offset.x) < 1e-6)
            {
                return Items.First().transform.position - _startManipulationItem.transform.position;
            }
            var direction = offset.x < 0 ? Scrollbar.Direction.RightToLeft : Scrollbar.Direction.LeftToRight;


            float nearestDistance = float.MaxValue;
            StripItem item = null;
            foreach (var cTarget in Items)
            {
                if (ReferenceEquals(cTarget, _startManipulationItem))
                {
                    continue;
                }
                float currentDistance = (_startManipulationItem.transform.position.x - cTarget.transform.position.x);
                bool isAtCorrectSide = direction == Scrollbar.Direction.RightToLeft ? currentDistance < 0 : currentDistance > 0;
                if (Mathf.Abs(currentDistance) < Mathf.Abs(nearestDistance) && isAtCorrectSide)
                {
                    nearestDistance = currentDistance;
                    item = cTarget;
                }
            }
            // When no item lies beyond the press-down one in that direction, the nearest item is
            // used instead.
            if (item == null)
            {
                return Items.First().transform.position - FindNearestItem().transform.position;
            }
            return new Vector3(Items.First().transform.position.x - item.transform.position.x, 0);
        }

        /// <summary>
        /// Shifts every item by the offset and keeps the one closest to AutoCorrectingPoint that
        /// lands beyond it in the drag direction (either side when the offset is zero). It returns
        /// the negative x gap, so adding it brings that item onto the point's x.
        /// </summary>
        private Vector3 СorrectedDistance(Vector3 offset)
        {
            bool isDirectionKnowed = Mathf.Abs(offset.x) > 1e-6;
            Scrollbar.Direction nearestDirection = offset.x > 0 ? Scrollbar.Direction.LeftToRight : Scrollbar.Direction.RightToLeft;

            float nearestDistance = float.MaxValue;
            bool isDistanceAccessed = false;

            foreach (var cTarget in Items)
            {
                var newItemPosition = cTarget.transform.position + offset;
                // Distance is measured in 3D, but the stored value is the signed x gap: an item at
                // x 1.3 with the point at 1.0 stores 0.3 and returns -0.3.
                if (Vector3.Distance(newItemPosition, AutoCorrectingPoint.position) < Mathf.Abs(nearestDistance))
                {
                    if (IsNewPositionAtCorrectSide(nearestDirection, newItemPosition) || !isDirectionKnowed)
                    {
                        nearestDistance = newItemPosition.x - AutoCorrectingPoint.position.x;
                        isDistanceAccessed = true;
                    }
                }
            }

            if (!isDistanceAccessed)
            {
                nearestDistance = 0;
            }

            return new Vector3(-nearestDistance, 0);
        }

        private bool IsNewPositionAtCorrectSide(Scrollbar.Direction direction, Vector3 newItemPosition)
        {
            return direction == Scrollbar.Direction.LeftToRight
                ? newItemPosition.x > AutoCorrectingPoint.position.x
                : newItemPosition.x < AutoCorrectingPoint.position.x;
        }

        private static bool NoActualTouches
        {
            // True only when no finger touches and the left mouse button is up; the springs and
            // physics wait for this.
            get { return UnityEngine.Input.touchCount <= 0 && !UnityEngine.Input.GetMouseButton(0); }
        }

        private void ScrollIfNeed(object sender, StripItem.DragEventArgs eventArgs)
        {
            if (!IsManipulationsEnabled)
            {
                return;
            }
            // A sign change against the oldest sample drops the earlier samples, so the release
            // average reflects only the latest direction. A zero delta also counts as a different
            // sign from a nonzero one.
            if (_deltaPositions.Count > 0)
            {
                if (System.Math.Sign(_deltaPositions.Peek()) != System.Math.Sign(eventArgs.DeltaPosition.x))
                {
                    _deltaPositions.Clear();
                }
            }

            _deltaPositions.Enqueue(eventArgs.DeltaPosition.x);
            if (_deltaPositions.Count > QueueCapacity)
            {
                _deltaPositions.Dequeue();
            }

            // Moves Strip immediately; a _borderSlowCoefficient below 1 damps drags near the
            // edges.
            Strip.transform.localPosition += new Vector3(eventArgs.DeltaPosition.x*_borderSlowCoefficient/ScaleCoeffForDrag, 0);
        }

        private void ReadExistingItems()
        {
            // Includes inactive children. Items are registered here but are not laid out or
            // subscribed.
            var items = Strip.GetComponentsInChildren<StripItem>(true);
            foreach (var item in items)
            {
                AddNewItem(item);
            }
        }

        private void ActivateBorderSpringIfNeed()
        {
            // The left spring is checked first; the right spring is only changed when the left one
            // is disabled.
            if (Items.First().transform.position.x - LeftSpring.transform.position.x > 0 && NoActualTouches)
            {
                LeftSpring.enabled = true;
                LeftSpring.connectedAnchor = new Vector2(Items.First().transform.localPosition.x,
                    Items.First().transform.localPosition.y);
                EnablePhisycsIfNeed();
            }
            else
            {
                LeftSpring.enabled = false;
                if (Items.Last().transform.position.x - RightSpring.transform.position.x < 0 && NoActualTouches)
                {
                    RightSpring.enabled = true;
                    RightSpring.connectedAnchor = new Vector2(Items.Last().transform.localPosition.x,
                        Items.Last().transform.localPosition.y);
                    EnablePhisycsIfNeed();
                }
                else
                {
                    RightSpring.enabled = false;

                    // With both springs off, a slowdown applies as the ends near the view edges.
                    // With _worldRightPosition 5, a first item at x 2 gives |2-5|/5 = 0.6; if both
                    // conditions hold, the last-item value wins.
                    if (Items.First().transform.position.x > 0)
                    {
                        _borderSlowCoefficient = Mathf.Abs(Items.First().transform.position.x - _worldRightPosition) / _worldRightPosition;
                    }
                    if (Items.Last().transform.position.x < 0)
                    {
                        _borderSlowCoefficient = Mathf.Abs(Items.Last().transform.position.x + _worldRightPosition) / _worldRightPosition;
                    }
                }
            }
        }

        private void EnablePhisycsIfNeed()
        {
            // Physics starts only without touches, and any running animation is stopped so it does
            // not compete with the spring.
            if (NoActualTouches)
            {
                _cashedRigidbody2D.isKinematic = false;
                if (_animatingStoryboard != null)
                {
                    _animatingStoryboard.Stop();
                    _animatingStoryboard.Children.Clear();
                }
            }
        }

        private void AnimateStripToPlace(Vector3 newPlace, System.Action onComplete)
        {
            // To is in this object's local space while Tick writes Strip's local position, so the
            // two agree when Strip is a direct child of this object.
            var animation = new Vector3Animation
            {
                Duration = System.TimeSpan.FromSeconds(AnimationTimeInSeconds),
                From = Strip.transform.localPosition,
                To = transform.InverseTransformPoint(newPlace),
                EasingFunction = new QuarticEase { EasingMode = EasingMode.EaseOut }
            };
            animation.Tick += value => Strip.transform.localPosition = (Vector3)value;

            // Keeping the storyboard on stop lets the press handler stop and reuse the same
            // instance.
            if (_animatingStoryboard == null)
            {
                _animatingStoryboard = gameObject.AddComponent<Storyboard>();
                _animatingStoryboard.IsDestroyOnStop = false;
            }
            _animatingStoryboard.Children.Add(animation);
            _animatingStoryboard.Completed += (sender, args) =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            };
            _animatingStoryboard.Begin();
        }
    }
}
