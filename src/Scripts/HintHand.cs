/*
 * Animates an on-screen hand that demonstrates a drag or a tap gesture. Each hint places the hand,
 * swaps between finger-up and finger-down visuals, and adds a Storyboard component holding one
 * Vector3Animation whose Tick moves the hand, and for drags also the target object. Storyboard
 * completion then lifts the finger and hides the hand, immediately or through delayed actions.
 * Listeners hear about progress through the HandShowed, DragCompleted and Stopped delegates, and
 * Stop hides the hand and destroys every DispatcherTimer and Storyboard component on its object.
 */
using System;
using Assets.CyneTec.Unity3D;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;

namespace Assets.Scripts
{
    public class HintHand : MonoBehaviour
    {
        public GameObject UsualHand;
        public GameObject FingerDownHand;

        /// <summary>
        /// Holds only the most recently created storyboard; each hint adds a new Storyboard
        /// component, so older ones stay on the object until Stop destroys them.
        /// </summary>
        private Storyboard _storyboard;

        public Action HandShowed;
        public Action DragCompleted;
        public Action Stopped;

        /// <summary>
        /// Copies the delegate to a local before the null check and invokes that copy.
        /// </summary>
        protected virtual void OnHandShowed()
        {
            Action handler = HandShowed;
            if (handler != null)
            {
                handler();
            }
        }

        protected virtual void OnDragCompleted()
        {
            Action handler = DragCompleted;
            if (handler != null)
            {
                handler();
            }
        }

        protected virtual void OnStopped()
        {
            Action handler = Stopped;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// The two child objects are toggled opposite ways, so exactly one hand visual is active
        /// after either call.
        /// </summary>
        public void SetFingerUp()
        {
            UsualHand.SetActive(true);
            FingerDownHand.SetActive(false);
        }

        public void SetFingerDown()
        {
            UsualHand.SetActive(false);
            FingerDownHand.SetActive(true);
        }

        public void Show(bool state)
        {
            gameObject.SetActive(state);
        }

        public void ShowDragHint(Vector2 initialPosition, GameObject targetObject, Vector2 from, Vector2 to, TimeSpan showHandBefore, TimeSpan duration, TimeSpan showHandAfter)
        {
            transform.position = initialPosition;
            // Offset from target to hand, reapplied on every tick so the hand follows the dragged
            // object; hand (5,2) and target (3,2) give (2,0), so a tick value of (4,4) moves the
            // target to (4,4) and the hand to (6,4).
            Vector2 deltaPosition = initialPosition - (Vector2)targetObject.transform.position;
            Show(true);
            OnHandShowed();
            SetFingerUp();
            var animation = new Vector3Animation()
            {
                BeginTime = -showHandBefore,
                Duration = duration,
                From = from,
                To = to
            };
            animation.Tick += (value) =>
                {
                    // Runs on every tick, so the finger stays pressed for the whole drag.
                    SetFingerDown();
                    targetObject.transform.position = (Vector3)value;
                    transform.position = (Vector3)value + (Vector3)deltaPosition;
                };
            _storyboard = gameObject.AddComponent<Storyboard>();
            _storyboard.Children.Add(animation);
            _storyboard.Begin();
            _storyboard.Completed += (sender, args) =>
                {
                    SetFingerUp();
                    OnDragCompleted();
                    // A zero showHandAfter hides the hand at once instead of scheduling a delayed
                    // hide.
                    if (showHandAfter == TimeSpan.Zero)
                    {
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        gameObject.PerformAfterDelay(() =>
                        {
                            gameObject.SetActive(false);
                        }, showHandAfter);
                    }
                };
        }

        public void ShowTapHint(Vector3 targetPosition)
        {
            ShowTapHint(targetPosition, targetPosition);
        }

        public void ShowTapHint(Vector3 initialPosition, Vector3 targetPosition)
        {
            // Defaults are 0.3 s before, a 0.5 s move, 1 s pressed and 0.5 s before hiding.
            ShowTapHint(initialPosition, targetPosition, TimeSpan.FromSeconds(0.3), TimeSpan.FromSeconds(0.5), TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(0.5));
        }

        /// <summary>
        /// The hand moves from initialPosition to targetPosition, then presses for downTime, lifts,
        /// and hides after showAfter.
        /// </summary>
        public void ShowTapHint(Vector3 initialPosition, Vector3 targetPosition, TimeSpan showBefore, TimeSpan animateTime, TimeSpan downTime, TimeSpan showAfter)
        {
            transform.position = initialPosition;
            Show(true);
            SetFingerUp();
            var animation = new Vector3Animation
            {
                From = transform.position,
                To = targetPosition,
                Duration = animateTime,
                BeginTime = -showBefore
            };
            animation.Tick += value => { transform.position = (Vector3)value; };
            _storyboard = gameObject.AddComponent<Storyboard>();
            _storyboard.Children.Add(animation);
            _storyboard.Completed += (sender, args) =>
            {
                SetFingerDown();
                gameObject.PerformAfterDelay(() =>
                {
                    SetFingerUp();
                    gameObject.PerformAfterDelay(() =>
                    {
                        gameObject.SetActive(false);
                    }, showAfter);
                }, downTime);
            };
            _storyboard.Begin();
        }

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so _storyboard can still be
        /// stopped afterwards; Stopped fires only if some hint has created a storyboard.
        /// </summary>
        public void Stop()
        {
            Show(false);
            var timers = gameObject.GetComponents<DispatcherTimer>();
            var storyboards = gameObject.GetComponents<Storyboard>();
            foreach (var timer in timers)
            {
                Destroy(timer);
            }
            foreach (var storyboard in storyboards)
            {
                Destroy(storyboard);
            }
            if (_storyboard != null)
            {
                _storyboard.Stop();
                OnStopped();
            }
        }
    }
}
