/*
 * A wedge-shaped hit area bounded by two lines through StartPoint, each set by an angle in degrees
 * measured from vertical. When any input changes, Update works out each boundary as kY·y compared
 * with k·x + l, then draws or clears two black child Lines that show the rays. ContainsPoint is
 * true only when the point passes both strict tests. The coefficients are worked out only inside
 * Update, so ContainsPoint gives results only after the first Update.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Models.MagicForest.DebugTool
{
    public class VerticalAngle : Area
    {
        public GameObject LinePrefab;

        public Vector2 StartPoint;

        public int AngleLeft;
        public int AngleRight;

        private GameObject _linePrefab;
        private Vector2 _startPoint;
        private int _angleLeft;
        private int _angleRight;
        private bool _showDebugLines;
        private float _k1;
        private float _k2;
        private float _l1;
        private float _l2;
        private float _kY1;
        private float _kY2;
        private Line _debugLineLeft;
        private Line _debugLineRight;

        // Use this for initialization
        private void Start()
        {
            _linePrefab = LinePrefab;
            _startPoint = StartPoint;
            _angleLeft = AngleLeft;
            _angleRight = AngleRight;
            // The flag is kept opposite, so the first Update works out the lines from these values.
            _showDebugLines = !ShowDebugContours;
        }

        // Update is called once per frame
        private void Update()
        {
            if (LinePrefab != _linePrefab || StartPoint != _startPoint || AngleLeft != _angleLeft || AngleRight != _angleRight || ShowDebugContours != _showDebugLines)
            {
                _linePrefab = LinePrefab;
                _startPoint = StartPoint;
                _angleLeft = AngleLeft;
                _angleRight = AngleRight;
                _showDebugLines = ShowDebugContours;

                // For any multiple of 90, including 0, the test becomes 0 > x − StartPoint.x, so
                // only points left of StartPoint.x pass this bound.
                if (AngleLeft % 90 == 0 || AngleLeft % -90 == 0)
                {
                    _k1 = 1;
                    _l1 = -StartPoint.x;
                    _kY1 = 0;
                }
                else
                {
                    // The slope is tan(90° − angle), and the line passes through StartPoint.
                    // Example with angle 45 and start (0,-100): k = 1, l = -100, and the test is y
                    // > x − 100.
                    _k1 = Mathf.Tan(Mathf.Deg2Rad * (90 - _angleLeft));
                    _l1 = _startPoint.y - _k1 * _startPoint.x;
                    _kY1 = 1;
                }

                if (AngleRight % 90 == 0 || AngleRight % -90 == 0)
                {
                    _k2 = 1;
                    _l2 = -StartPoint.x;
                    _kY2 = 0;
                }
                else
                {
                    _k2 = Mathf.Tan(Mathf.Deg2Rad * (90 - _angleRight));
                    _l2 = _startPoint.y - _k2 * _startPoint.x;
                    _kY2 = 1;
                }

                // The draw/clear choice is made only when an input changes, unlike EllipseArea,
                // which makes it every frame.
                if (ShowDebugContours)
                {
                    DrawDebugContours();
                }
                else
                {
                    ClearDebugContours();
                }
            }
        }

        protected override void ClearDebugContours()
        {
            // Destroys every child, including both debug lines.
            foreach (Transform t in transform)
            {
                Destroy(t.gameObject);
            }

            _debugLineLeft = _debugLineRight = null;
        }

        protected override void DrawDebugContours()
        {
            if (_debugLineLeft == null)
            {
                _debugLineLeft = NGUITools.AddChild(gameObject, LinePrefab).GetComponent<Line>();
            }

            // The debug lines always use a thickness of 3 and the color black.
            _debugLineLeft.Thickness = 3;
            _debugLineLeft.Begin = _startPoint;

            _debugLineLeft.Color = Color.black;

            // For exactly ±90 the ray is drawn flat to half the screen width, on the side given by
            // the angle's sign.
            if (_angleLeft == 90 || _angleLeft == -90)
            {
                _debugLineLeft.End = new Vector2(Math.Sign(_angleLeft) * Screen.width / 2, _startPoint.y);
            }
            else
            {
                // The ray rises to half the screen height (integer division) and moves sideways by
                // rise·tan(angle). Example with start (0,-100), screen height 600 and angle 30:
                // rise (0,400), shift about 230.9, end about (230.9,300).
                Vector2 riseLeft = new Vector2(_startPoint.x, (Screen.height / 2)) - _startPoint;
                Vector2 shiftLeft = new Vector2(riseLeft.y * (Mathf.Tan(Mathf.Deg2Rad * _angleLeft)), 0);

                _debugLineLeft.End = _startPoint + shiftLeft + riseLeft;
            }

            

            if (_debugLineRight == null)
            {
                _debugLineRight = NGUITools.AddChild(gameObject, LinePrefab).GetComponent<Line>();
            }

            _debugLineRight.Thickness = 3;
            _debugLineRight.Begin = _startPoint;

            _debugLineRight.Color = Color.black;

            if (_angleRight == 90 || _angleRight == -90)
            {
                _debugLineRight.End = new Vector2(Math.Sign(_angleRight) * Screen.width / 2, _startPoint.y);
            }
            else
            {
                Vector2 riseRight = new Vector2(_startPoint.x, (Screen.height / 2)) - _startPoint;
                Vector2 shiftRight = new Vector2(riseRight.y * (Mathf.Tan(Mathf.Deg2Rad * _angleRight)), 0);

                _debugLineRight.End = _startPoint + shiftRight + riseRight;
            }
        }

        public override bool ContainsPoint(Vector2 point)
        {
            // Both inequalities are strict, so points exactly on a boundary are outside.
            return _kY1 * point.y > _k1 * point.x + _l1 && _kY2 * point.y > _k2 * point.x + _l2;
        }
    }
}
