/*
 * Animates a hand that presses at a start point, drags to a target and can carry an object there
 * and back. Play places the hand's parent at InitPosition plus AttachPointOffset and fires the
 * Press trigger. Taken starts a Storyboard that moves the hand and ObjectToMove to TargetPosition.
 * On completion it fires Unpress and, if NeedMoveObjectBack is set, starts a second Storyboard
 * that returns only the object. Both moves share _movingStoryboard, so starting one destroys the
 * other, and Stop destroys whichever is there. TargetPosition follows TargetObject when one is
 * set.
 */
using System;
using UnityEngine;
using Assets.CyneTec.Unity3D.Animations;

namespace Assets.CyneTec.Unity3D.HandHint.Drag
{
    public class DragHandHint: HandHintBase
    {
        public Transform ObjectToMove;
        public float MovingTimeSeconds;
        public GameObject TargetObject;
        /// <summary>
        /// Overwritten from TargetObject's position whenever TargetObject is set.
        /// </summary>
        public Vector2 TargetPosition;
        public bool NeedMoveObjectBack = true;
        public float MovingBackTimeSeconds;
        /// <summary>
        /// Added to the hand's position but not to ObjectToMove. Example: an offset of (0, -1)
        /// while the object moves from (0, 0) to (4, 0) moves the hand from (0, -1) to (4, -1).
        /// </summary>
        public Vector2 AttachPointOffset;

        /// <summary>
        /// The last TargetObject whose position was copied, so Update copies again only when a
        /// different object is assigned, not each frame.
        /// </summary>
        private GameObject _targetObject;
        private Storyboard _movingStoryboard;

        /// <summary>
        /// Callers can set these callbacks but not read them; each may be null and is then skipped.
        /// </summary>
        public Action Unpressed { private get; set; }
        public Action Onpressed { private get; set; }
        protected virtual void OnPressed()
        {
            Action handler = Onpressed;
            if (handler != null) handler();
        }
        protected virtual void OnUnpressed()
        {
            Action handler = Unpressed;
            if (handler != null) handler();
        }

        public Action Stopped { private get; set; }
        protected virtual void OnStopped()
        {
            Action handler = Stopped;
            if (handler != null) handler();
        }

        /// <summary>
        /// Times are stored as float seconds, so a TimeSpan of 1.5 s becomes 1.5f.
        /// </summary>
        public void Init(Vector2 from, Vector2 to, TimeSpan movingTime, Transform objectToMove, bool needMoveBack, TimeSpan movingBackTime, Vector2 attachPointOffset, bool isLocalPosition = false)
        {
            Init(from, isLocalPosition);
            TargetPosition = to;
            MovingTimeSeconds = (float)movingTime.TotalSeconds;
            ObjectToMove = objectToMove;
            NeedMoveObjectBack = needMoveBack;
            MovingBackTimeSeconds = (float)movingBackTime.TotalSeconds;
            AttachPointOffset = attachPointOffset;
        }

        public void Init(Vector2 from, Vector2 to, TimeSpan movingTime, Transform objectToMove, bool needMoveBack, TimeSpan movingBackTime, bool isLocalPosition = false)
        {
            Init(from, to, movingTime, objectToMove, needMoveBack, movingBackTime, Vector2.zero, isLocalPosition);
        }

        /// <summary>
        /// Shortest form: no attach offset and no return move.
        /// </summary>
        public void Init(Vector2 from, Vector2 to, TimeSpan movingTime, Transform objectToMove,  bool isLocalPosition = false)
        {
            Init(from, to, movingTime, objectToMove, false, TimeSpan.Zero, Vector2.zero, isLocalPosition);
        }

        /// <summary>
        /// Refreshes both endpoints from their objects before placing the hand. The drag itself
        /// starts later, in Taken.
        /// </summary>
        public override void Play()
        {
            IsAnimating = true;
            UpdateTargetPosition();
            UpdateInitPosition();
            UpdatePosition(transform.parent, InitPosition + AttachPointOffset);
            Animator.SetTrigger("Press");
        }

        /// <summary>
        /// Both triggers are reset so that a pending Press or Unpress does not fire after the jump
        /// to Idle. The base class also calls this on disable, and Stopped is raised every time.
        /// </summary>
        public override void Stop()
        {
            IsAnimating = false;
            if (_movingStoryboard != null)
                Destroy(_movingStoryboard);
            Animator.ResetTrigger("Press");
            Animator.ResetTrigger("Unpress");
            Animator.Play("Idle");

            OnStopped();
        }

        void VisualUnpressed()
        {
            OnUnpressed();
        }

        /// <summary>
        /// The drag uses InitPosition and TargetPosition as they are at this moment, and Onpressed
        /// is raised right after it starts.
        /// </summary>
        void Taken()
        {
            StartMoveAnimation(InitPosition, TargetPosition);
            OnPressed();
        }

        void UnpressFinished()
        {
            IsAnimating = false;
        }

        /// <summary>
        /// Each Tick puts the hand's parent at value plus AttachPointOffset and ObjectToMove at
        /// value, skipping a null ObjectToMove. Because the Storyboard is a component on this
        /// GameObject, any earlier one is destroyed before a new one is added.
        /// </summary>
        void StartMoveAnimation(Vector2 from, Vector2 to)
        {
            var animation = new Vector2Animation
                            {
                                Duration = TimeSpan.FromSeconds(MovingTimeSeconds),
                                From = from,
                                To = to
                            };
            animation.Tick += value =>
                              {
                                  UpdatePosition(gameObject.transform.parent, (Vector2)value + AttachPointOffset);
                                  if (ObjectToMove != null)
                                  {
                                      UpdatePosition(ObjectToMove, (Vector2)value);
                                  }
                              };

            if (_movingStoryboard != null)
                Destroy(_movingStoryboard);
            _movingStoryboard = gameObject.AddComponent<Storyboard>();
            _movingStoryboard.Children.Add(animation);
            // Unpress fires when the drag ends, whether or not the object is moved back.
            _movingStoryboard.Completed += (sender, args) =>
                                   {
                                       Animator.SetTrigger("Unpress");
                                       if (NeedMoveObjectBack && ObjectToMove != null)
                                       {
                                           MoveObjectBack();
                                       }
                                   };
            _movingStoryboard.Begin();
        }

        /// <summary>
        /// Moves only ObjectToMove from TargetPosition back to InitPosition over
        /// MovingBackTimeSeconds, so the hand stays where the drag left it. This Storyboard has no
        /// Completed handler.
        /// </summary>
        private void MoveObjectBack()
        {
            var animation = new Vector2Animation
                            {
                                Duration = TimeSpan.FromSeconds(MovingBackTimeSeconds),
                                From = TargetPosition,
                                To = InitPosition
                            };
            animation.Tick +=
                value =>
                UpdatePosition(ObjectToMove, (Vector2)value);

            if (_movingStoryboard != null)
                Destroy(_movingStoryboard);
            _movingStoryboard = gameObject.AddComponent<Storyboard>();
            _movingStoryboard.Children.Add(animation);
            _movingStoryboard.Begin();
        }

        protected override void Update()
        {
            base.Update();
            // Picks up a newly assigned TargetObject. Movement of an object already in use is not
            // followed.
            if (TargetObject != null && TargetObject != _targetObject)
            {
                TargetPosition = TargetObject.transform.position;
                _targetObject = TargetObject;
            }
        }

        private void UpdateTargetPosition()
        {
            if (TargetObject != null)
            {
                TargetPosition = TargetObject.transform.position;
                _targetObject = TargetObject;
            }
        }
    }
}
