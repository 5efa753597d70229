/*
 * Drives the turtle character's head, hand and leg animators through boolean parameters, with each
 * helper setting one parameter of its group to true and the others to false. Touches extend the
 * bat while held and return it to the shoulder on release, except while a hit plays. BeatBall
 * blocks touches and lets the arm callbacks send the ball off halfway through the swing. It then
 * re-enables touches and restores the bat for the current touch state. AnimateGoToPoint walks the
 * character with a storyboard and the looping walk sound, and CancelAllAnimations removes every
 * storyboard.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using UnityEngine;

namespace Assets.Scripts.Models.Baseball
{
    public class BaseballTommy : MonoBehaviour
    {
        private const string TommyWalksSoundName = "SoundEffects/act4/baseball_turtle_walk";
        
        public GameObject Head;
        
        public GameObject Hand;
        
        public GameObject Legs;

        public float TommyGameLocalPositionX = -95;

        private Animator _headAnimator;
        
        private Animator _handAnimator;
        
        private Animator _legsAnimator;

        private BaseballTommyArms _baseballTommyArms;

        private Vector2 _initPosition;

        private bool _enableTouches = true;
        
        private bool _isTouchOnTommy;

        private void Awake()
        {
            var widget = gameObject.GetComponent<UIWidget>();
            // x is minus half the camera's view width, moved further left by a quarter of the
            // horizontal span between widget corners 0 and 3.
            _initPosition = new Vector2(-(Camera.main.orthographicSize * Camera.main.aspect) -
                                        Math.Abs(widget.worldCorners[0].x - widget.worldCorners[3].x) / 4,
                                        0);

            _isTouchOnTommy = false;
            _baseballTommyArms = Hand.GetComponent<BaseballTommyArms>();

            _headAnimator = Head.GetComponent<Animator>();
            _handAnimator = Hand.GetComponent<Animator>();
            _legsAnimator = Legs.GetComponent<Animator>();
        }

        public void OnPress(bool isDown)
        {
            // Recorded even while touches are blocked, so the bat pose restored after a hit
            // matches whether the finger is still down.
            _isTouchOnTommy = isDown;

            if (!_enableTouches) return;

            PlaceBat();
        }

        private void PlaceBat()
        {
            if (_isTouchOnTommy)
            {
                ExtendBat();
            }
            else
            {
                BatToShoulder();
            }
        }

        public void BeatBall(Ball2D ball, bool fallDown = false)
        {
            AnimateHit();

            // Callbacks are replaced on every call, so only the latest ball reacts to the swing.
            _baseballTommyArms.OnHalfOfHit = () =>
                {
                    // Kids can beat the ball many times.
                    _baseballTommyArms.ColliderForHit.collider2D.enabled = false;

                    if (fallDown)
                    {
                        ball.FallDown();
                    }
                    else
                    {
                        ball.FlyAway();
                    }
                };

            _enableTouches = false;
            _baseballTommyArms.OnHitCompleted = () =>
                {
                    _enableTouches = true;
                    PlaceBat();
                };
        }

        private void AnimateHit()
        {
            _handAnimator.SetBool("BatToShoulder", false);
            _handAnimator.SetBool("HitBall", true);
            _handAnimator.SetBool("ExtendBat", false);
        }

        public void AnimateGoToPoint(Vector2 to, TimeSpan duration, Action onComplete)
        {
            Application.MediaPlayer.PlaySound(TommyWalksSoundName, isLooped: true);
            Run(true);

            var storyboard = gameObject.AddComponent<Storyboard>();
            // From is read now, so the walk starts from wherever the character stands when this is
            // called.
            var animation = new Vector3Animation
            {
                Duration = duration,
                From = transform.localPosition,
                To = to
            };
            animation.Tick += value => transform.localPosition = (Vector3) value;

            storyboard.Children.Add(animation);

            // onComplete runs before the walk sound stops and the legs return to standing.
            storyboard.Completed += (sender, args) =>
            {
                if (onComplete != null)
                    onComplete();

                Application.MediaPlayer.StopSound(TommyWalksSoundName);

                Run(false);
            };

            storyboard.Begin();
        }

        public void StartBlink()
        {
            _headAnimator.SetBool("StartSmile", false);
            _headAnimator.SetBool("RotateToField", false);
            _headAnimator.SetBool("StartBlink", true);
            _headAnimator.SetBool("RotateToUs", false);
        }

        public void Smile()
        {
            _headAnimator.SetBool("StartSmile", true);
            _headAnimator.SetBool("RotateToField", false);
            _headAnimator.SetBool("StartBlink", false);
            _headAnimator.SetBool("RotateToUs", false);

            // Clears the smile flag after 0.1 s, so the parameter does not stay set.
            gameObject.PerformAfterDelay(() =>
                {
                    _headAnimator.SetBool("StartSmile", false);
                }, TimeSpan.FromSeconds(0.1));
        }

        public void RotateToField()
        {
            _headAnimator.SetBool("StartSmile", false);
            _headAnimator.SetBool("RotateToField", true);
            _headAnimator.SetBool("StartBlink", false);
            _headAnimator.SetBool("RotateToUs", false);
        }

        public void RotateToUsAndBlink(Action onComplete)
        {
            _headAnimator.SetBool("StartSmile", false);
            _headAnimator.SetBool("RotateToField", false);
            _headAnimator.SetBool("StartBlink", false);
            _headAnimator.SetBool("RotateToUs", true);

            // The delay is the length of the first clip reported on layer 0 at the moment of the
            // call, which may still be the clip the head was playing before.
            gameObject.PerformAfterDelay(() =>
                {
                    if (onComplete != null)
                        onComplete();
                },
                TimeSpan.FromSeconds(_headAnimator.GetCurrentAnimationClipState(0)[0].clip.length));
        }

        private void ExtendBat()
        {
            _handAnimator.SetBool("BatToShoulder", false);
            _handAnimator.SetBool("HitBall", false);
            _handAnimator.SetBool("ExtendBat", true);
        }

        private void BatToShoulder()
        {
            _handAnimator.SetBool("BatToShoulder", true);
            _handAnimator.SetBool("HitBall", false);
            _handAnimator.SetBool("ExtendBat", false);
        }

        private void Run(bool value)
        {
            // StartGo and BackToStand are always set to opposite values.
            _legsAnimator.speed = 1;
            _legsAnimator.SetBool("StartGo", value);
            _legsAnimator.SetBool("BackToStand", !value);
        }

        public void SetToInitPlace()
        {
            // Sets the world position to the value computed in Awake, whereas AnimateGoToPoint
            // works in local coordinates.
            gameObject.transform.position = _initPosition;
        }

        public void CancelAllAnimations()
        {
            // Each AnimateGoToPoint call adds its own storyboard component, so there can be
            // several to remove.
            var storiyboards = GetComponents<Storyboard>();
            foreach (var storiyboard in storiyboards)
            {
                Destroy(storiyboard);
            }
        }
    }
}
