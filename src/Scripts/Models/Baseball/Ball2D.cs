/*
 * A thrown ball carrying a word. It reports touching the bat collider with HitEvent and touching
 * the floor collider with OutEvent. The generator must pass both colliders through SetBoxColliders
 * before any contact, or neither event fires. After a hit the owner calls FallDown or FlyAway to
 * send the ball off, and every ball destroys itself once 15 seconds of frame time have passed in
 * Update.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using UnityEngine;

namespace Assets.Scripts.Models.Baseball
{
    [ExecuteInEditMode]
    public class Ball2D : MonoBehaviour
    {
        /// <summary>
        /// Ball is hit - bat.
        /// </summary>
        public event Action<Ball2D> HitEvent;

        /// <summary>
        /// Ball out of game - floor.
        /// </summary>
        public event Action OutEvent;

        public UILabel WordLabel;

        private BoxCollider2D _floorCollider;
        private BoxCollider2D _batCollider;

        private string _word;

        private float _timeToLive = 15; //In seconds

        private readonly Vector2[] _forcesForCorrectBall =
        {new Vector2(-7f, 20f), new Vector2(15, 20), new Vector2(-15, 20), new Vector2(7, 20)};

        /// <summary>
        /// Static, so the four fly-away forces rotate across all balls in order rather than per
        /// ball: the first FlyAway uses (-7, 20), and the fifth wraps back to it.
        /// </summary>
        private static int _forceForCorrectBallIndex = -1;

        public string Word
        {
            get { return _word; }
            set
            {
                _word = value;
                WordLabel.text = _word;
            }
        }

        protected virtual void OnHit()
        {
            Action<Ball2D> handler = HitEvent;
            if (handler != null) handler(this);
        }

        protected virtual void OnOut()
        {
            Action handler = OutEvent;
            if (handler != null) handler();
        }

        private void Update()
        {

            // Keeps the label's font size equal to its current height every frame, so the text
            // follows any stretching.
            WordLabel.fontSize = WordLabel.height;

            _timeToLive -= Time.deltaTime;
            if (_timeToLive < 0)
                Destroy(gameObject);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            Debug.Log("OnTriggerEnter" + other.name);
            // The ball's own collider is turned off on its first trigger, so only the first
            // contact raises an event.
            collider2D.enabled = false;

            if (other.Equals(_floorCollider))
            {
                OnOut();
            }

            if (other.Equals(_batCollider))
            {
                OnHit();
            }
        }

        public void FallDown()
        {
            Debug.Log("Ball: Fall down");

            Application.MediaPlayer.PlaySoundEffect(Resources.Load<AudioClip>("Sounds/SoundEffects/act4/wrong_ball"));
            rigidbody2D.velocity = Vector3.zero;
            // Velocity is zeroed first, so the ball drops from where it is under low gravity, with
            // a push up and slightly left and a spin.
            rigidbody2D.gravityScale = 0.3f;
            rigidbody2D.AddForce(new Vector2(-5, 60));
            rigidbody2D.AddTorque(100f);
        }

        public void FlyAway()
        {
            Debug.Log("Ball: Fly away");

            Application.MediaPlayer.PlaySound("SoundEffects/act4/baseball_bat_swing");
            Application.MediaPlayer.DeferredSoundPlay("SoundEffects/act4/baseball_bat_hit", 0);
            // The stretch component is turned off before the scale animation below starts writing
            // localScale from 1.
            GetComponent<UIStretch>().enabled = false;

            rigidbody2D.velocity = Vector3.zero;

            var animation = new DoubleAnimation
                {
                    Duration = TimeSpan.FromMilliseconds(1200),
                    From = 1
                };

            animation.Tick += value =>
                {
                    gameObject.transform.localScale = new Vector3((float) value, (float) value);
                };

            var storyboard = gameObject.AddComponent<Storyboard>();

            storyboard.Children.Add(animation);
            storyboard.Begin();

            // Gravity is a tenth of the fall-down value, so the ball drifts along the rotating
            // force.
            rigidbody2D.gravityScale = 0.03f;

            _forceForCorrectBallIndex++;
            if (_forceForCorrectBallIndex == _forcesForCorrectBall.Length)
                _forceForCorrectBallIndex = 0;

            rigidbody2D.AddForce(_forcesForCorrectBall[_forceForCorrectBallIndex]);
            rigidbody2D.AddTorque(100f);
        }

        public void AddForce(Vector2 force)
        {
            rigidbody2D.AddForce(force);
        }

        public void SetUIStretchContainer(UIWidget container)
        {
            GetComponent<UIStretch>().container = container.gameObject;
        }

        public void SetBoxColliders(BoxCollider2D outline, BoxCollider2D hit)
        {
            _floorCollider = outline;
            _batCollider = hit;
        }
    }
}
