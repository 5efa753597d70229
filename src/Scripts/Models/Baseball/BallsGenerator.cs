/*
 * Spawns word balls from a set of throw points in round-robin order and pushes each one toward the
 * other side of the screen. Start scales the horizontal throw forces once, using the screen width
 * and the UI root scale. PushBall then creates a ball under the next point and wires it to the
 * shared floor and hit colliders, with Tommy's widget as its stretch container. It returns the
 * ball so the caller can subscribe to its events.
 */
using Assets.CyneTec.Unity3D.StandardClassesExtended;
using UnityEngine;

namespace Assets.Scripts.Models.Baseball
{
    public class BallsGenerator : MonoBehaviour
    {
        public GameObject BallPrefab;

        public GameObject[] PointsToThrowIn;

        private Vector2[] _scaledThrowForces;
        private const float DefultRootScale = 0.004166667f;

        public UIWidget Tommy;

        public BoxCollider2D OutLine;
        public BoxCollider2D HitCollider;

        public AudioClip ShootBallSound;

        private int _currentPointIndex = -1;

        private float _defaultAspect;
        private float _nowAspect;

        private readonly Vector2[] _defaultThrowForces = new[]
            {new Vector2(-24, 25), new Vector2(24, 25)};

        private int _lastForceIndex = -1;

        private readonly Vector2 _defaultScreenSize = new Vector2(800, 480);

        private void Start()
        {
            ThrowForcesCalculation();
        }

        private void ThrowForcesCalculation()
        {
            // Horizontal force scales with screen width over 800 and root scale over its default;
            // at 1600 px with the default root, horizontalScale = 2 and forces become (-48, 25) and (48, 25).
            // Vertical force is never scaled.
            var horizontalScale = (1f * UnityEngine.Screen.width / _defaultScreenSize.x) *
                    (NGUITools.GetRoot(gameObject).transform.localScale.x / DefultRootScale);
            _scaledThrowForces = new Vector2[_defaultThrowForces.Length];
            for (int i = 0; i < _defaultThrowForces.Length; i++)
            {
                _scaledThrowForces[i] = new Vector2(_defaultThrowForces[i].x * horizontalScale, _defaultThrowForces[i].y);
            }
        }

        /// <summary>
        /// Clears every child of every throw point, which is where PushBall parents the balls.
        /// </summary>
        public void RemoveAllBalls()
        {
            foreach (var point in PointsToThrowIn)
            {
                point.RemoveAllChild();
            }
        }

        public Ball2D PushBall(string word)
        {
            Application.MediaPlayer.PlaySoundEffect(ShootBallSound);

            var point = GetPointToThrow();
            var ballConponent = NGUITools.AddChild(point, BallPrefab).GetComponent<Ball2D>();

            ballConponent.Word = word;
            ballConponent.SetBoxColliders(OutLine, HitCollider);
            ballConponent.SetUIStretchContainer(Tommy);

            // Resets the ball onto its point before the force is applied.
            ballConponent.transform.localPosition = Vector3.zero;
            // A point right of world x = 0 uses force index 0, which pushes left; any other point
            // uses index 1, which pushes right.
            if (point.transform.position.x > 0)
            {
                ballConponent.AddForce(_scaledThrowForces[0]);
            }
            else
            {
                ballConponent.AddForce(_scaledThrowForces[1]);
            }

            return ballConponent;
        }

        private GameObject GetPointToThrow()
        {
            // With three points the index runs 0, 1, 2, 0, and so on.
            _currentPointIndex++;
            if (_currentPointIndex >= PointsToThrowIn.Length)
                _currentPointIndex = 0;

            return PointsToThrowIn[_currentPointIndex];
        }
    }
}
