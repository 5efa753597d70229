/*
 * Shows an ellipse by sizing, coloring and placing a UIWidget, with its width taken from LargeAxis
 * and its height from LittleAxis. Start records a snapshot of the public fields and draws once.
 * After that, each FixedUpdate compares the fields with the snapshot and redraws only when one has
 * changed.
 */
using UnityEngine;

namespace Assets.Scripts.Models.MagicForest.DebugTool
{
    public class Ellipse : MonoBehaviour
    {
        public UIWidget CircleWidget;
        public Vector2 Center;
        public Color Color;
        public int Depth;

        /// <summary>
        /// Hidden in the inspector because EllipseArea sets both axes from code.
        /// </summary>
        [HideInInspector]
        public int LittleAxis = 20;

        [HideInInspector]
        public int LargeAxis = 20;

        private Color _lastColor;
        private int _lastLittleAxis;
        private int _lastLargeAxis;
        private int _lastDepth;
        private Vector2 _lastCenter;

        private void FixedUpdate()
        {
            // The snapshot is updated only after Redraw, so a change is applied exactly once.
            if (Color != _lastColor || Depth != _lastDepth || LargeAxis != _lastLargeAxis || LittleAxis != _lastLittleAxis || _lastCenter != Center)
            {
                Redraw();

                _lastColor = Color;
                _lastDepth = Depth;
                _lastLittleAxis = LittleAxis;
                _lastLargeAxis = LargeAxis;
                _lastCenter = Center;
            }
        }

        private void Redraw()
        {
            CircleWidget.color = Color;
            CircleWidget.width = LargeAxis;
            CircleWidget.height = LittleAxis;
            CircleWidget.depth = Depth;
            CircleWidget.transform.localPosition = Center;
        }

        // Use this for initialization
        void Start()
        {
            _lastColor = Color;
            _lastDepth = Depth;
            _lastLittleAxis = LittleAxis;
            _lastLargeAxis = LargeAxis;
            _lastCenter = Center;
            Redraw();
        }
    }
}
