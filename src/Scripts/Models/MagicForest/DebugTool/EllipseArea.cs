/*
 * An elliptical hit area that can show its outline through a child Ellipse created from
 * CirclePrefab. Each Update refreshes the cached copies of the inspector values, then either
 * pushes the axes and center to the child ellipse or destroys the child. ContainsPoint uses the
 * cached center together with the live axis fields.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Models.MagicForest.DebugTool
{
    public class EllipseArea : Area
    {
        public int LittleAxis = 20;
        public int LargeAxis = 20;

        public GameObject CirclePrefab;
        public Vector2 CenterPoint;

        private GameObject _circlePrefab;
        private Vector2 _centerPoint;
        private int _littleAxis;
        private int _largeAxis;
        private bool _showDebugContours;
        private Ellipse _debugEllipse;

        // Use this for initialization
        private void Start()
        {
            _circlePrefab = CirclePrefab;
            _centerPoint = CenterPoint;
            _littleAxis = LittleAxis;
            _largeAxis = LargeAxis;
            _showDebugContours = ShowDebugContours;
        }

        // Update is called once per frame
        private void Update()
        {
            // The cached center is updated only here, which is why ContainsPoint uses the value
            // from the latest Update.
            if (_circlePrefab != CirclePrefab || _centerPoint != CenterPoint || LargeAxis != _largeAxis || LittleAxis != _littleAxis || _showDebugContours != ShowDebugContours)
            {
                _circlePrefab = CirclePrefab;
                _centerPoint = CenterPoint;
                _littleAxis = LittleAxis;
                _largeAxis = LargeAxis;
                _showDebugContours = ShowDebugContours;
            }

            if (ShowDebugContours)
            {
                DrawDebugContours();
            }
            else
            {
                // This runs every frame while contours are off.
                ClearDebugContours();
            }
        }

        protected override void ClearDebugContours()
        {
            // Destroys every child of this object, not just the debug ellipse.
            foreach (Transform t in transform)
            {
                Destroy(t.gameObject);
            }

            _debugEllipse = null;
        }

        protected override void DrawDebugContours()
        {
            if (_debugEllipse == null)
            {
                // Made once and reused; ClearDebugContours sets it back to null so the next draw
                // makes a new one.
                _debugEllipse = NGUITools.AddChild(gameObject, CirclePrefab).GetComponent<Ellipse>();
            }

            _debugEllipse.LargeAxis = LargeAxis;
            _debugEllipse.LittleAxis = LittleAxis;
            _debugEllipse.Center = CenterPoint;
        }

        public override bool ContainsPoint(Vector2 point)
        {
            // Axes are full widths, so they are halved to get the radii. Example with center
            // (0,0), LargeAxis 20, LittleAxis 10 and point (5,2): (5/10)² + (2/5)² = 0.41 < 1, so
            // the point is inside. Points exactly on the edge count as outside.
            return Math.Pow((point.x - _centerPoint.x) / (LargeAxis * 0.5), 2) + Math.Pow((point.y - _centerPoint.y) / (LittleAxis * 0.5), 2) < 1;
        }
    }
}
