/*
 * Plays a tap hint that appears at InitPosition, slides to TargetPosition and taps there. Play
 * places the hand's parent and starts hand_Appears. Appeared then runs Move, whose Storyboard
 * animates the parent between the two points; on completion it calls Moved, which starts
 * hand_Taps. _moveStoryboard holds the running move, so Play, Move and Stop can destroy it.
 * TargetPosition follows TargetObject the same way the base class makes InitPosition follow
 * InitObject.
 */
using System;
using UnityEngine;
using Assets.CyneTec.Unity3D.Animations;

namespace Assets.CyneTec.Unity3D.HandHint.Tap
{
    public class TapHandHint: HandHintBase
    {
        public float MovingTimeSeconds;
        public GameObject TargetObject;
        public Vector2 TargetPosition;

        private GameObject _targetObject;
        private Storyboard _moveStoryboard;

        /// <summary>
        /// Keeps the moving time set in the inspector, in world positions.
        /// </summary>
        public void Init(Vector2 from, Vector2 to)
        {
            Init(from, to, TimeSpan.FromSeconds(MovingTimeSeconds));
        }

        /// <summary>
        /// Time becomes float seconds, so 0.75 s gives 0.75f.
        /// </summary>
        public void Init(Vector2 from, Vector2 to, TimeSpan movingTime, bool isLocalPosition = false)
        {
            Init(from, isLocalPosition);
            TargetPosition = to;
            MovingTimeSeconds = (float) movingTime.TotalSeconds;
        }

        public override void Play()
        {
            IsAnimating = true;
            // A move still running from an earlier Play is dropped, as in Stop.
            if (_moveStoryboard != null)
                Destroy(_moveStoryboard);
            UpdateTargetPosition();
            UpdateInitPosition();
            UpdatePosition(transform.parent, InitPosition);
            Animator.Play("hand_Appears");
 
        }

        /// <summary>
        /// Copies TargetObject's position, if set, and records the object so that Update does not
        /// copy it again.
        /// </summary>
        private void UpdateTargetPosition()
        {
            if (TargetObject != null)
            {
                TargetPosition = TargetObject.transform.position;
                _targetObject = TargetObject;
            }
        }

        /// <summary>
        /// Destroying the Storyboard also drops its Completed handler, so Moved no longer runs and
        /// hand_Taps does not start.
        /// </summary>
        public override void Stop()
        {
            IsAnimating = false;
            if (_moveStoryboard != null)
                Destroy(_moveStoryboard);
            Animator.Play("hand_Idle");
        }

        void Appeared()
        {
            Move();
        }

        /// <summary>
        /// Clears only IsAnimating.
        /// </summary>
        void Finished()
        {
            IsAnimating = false;
        }

        /// <summary>
        /// Both endpoints are read when the move starts, so changing TargetObject afterwards does
        /// not redirect a move that is already running.
        /// </summary>
        void Move()
        {
            var animation = new Vector2Animation
                            {
                                Duration = TimeSpan.FromSeconds(MovingTimeSeconds),
                                From = InitPosition,
                                To = TargetPosition
                            };
            // Moves the hand's parent, the same transform Play positioned.
            animation.Tick +=
                value =>
                UpdatePosition(gameObject.transform.parent, (Vector2) value);

            if (_moveStoryboard != null)
                Destroy(_moveStoryboard);
            _moveStoryboard = gameObject.AddComponent<Storyboard>();
            _moveStoryboard.Children.Add(animation);
            _moveStoryboard.Completed += (sender, args) =>
                                        {
                                            Moved();
                                        };
            _moveStoryboard.Begin();
        }

        void Moved()
        {
            Animator.Play("hand_Taps");
        }

        protected override void Update()
        {
            base.Update();
            if (TargetObject != null && TargetObject != _targetObject)
            {
                TargetPosition = TargetObject.transform.position;
                _targetObject = TargetObject;
            }
        }
    }
}
