/*
 * Draws a line segment by placing a UIWidget at Begin, setting its width to the segment length and
 * its height to Thickness, and rotating it about z. It runs in edit mode too. Each Update redraws
 * only when a public field differs from the last snapshot.
 */
using UnityEngine;

namespace Assets.Scripts.Models.MagicForest.DebugTool
{
    [ExecuteInEditMode]
    public class Line : MonoBehaviour
    {
        public Vector2 Begin;
        public Vector2 End;
        public Color Color;
        public int Thickness;
        public int Depth;

        private Color _lastColor;
        private Vector2 _lastStart;
        private Vector2 _lastEnd;
        private int _lastThickness;
        private int _lastDepth;

        public UIWidget Widget;
        public UITexture Texture;

        private void Start()
        {
            // Starting the snapshot one below Thickness forces the first Update to redraw.
            _lastThickness = Thickness - 1;
        }

        private void Update()
        {
            if (Begin != _lastStart || End != _lastEnd || Color != _lastColor || Thickness != _lastThickness || Depth != _lastDepth)
            {
                Redraw();

                _lastStart = Begin;
                _lastEnd = End;
                _lastColor = Color;
                _lastThickness = Thickness;
                _lastDepth = Depth;
            }
        }

        private void Redraw()
        {
            Texture.color = Color;

            // Vector3.Angle is unsigned (0–180), so the angle is negated when End lies below
            // Begin. Example with Begin (0,0) and End (3,-4): the angle is about 53.13, it becomes
            // -53.13, and the width is 5.
            float angle = Vector3.Angle(End - Begin, Vector2.right);

            if (Begin.y > End.y)
            {
                angle = -angle;
            }

            float dist = Vector2.Distance(End, Begin);

            Widget.transform.localPosition = Begin;
            Widget.height = Thickness;
            // The length is truncated to whole pixels.
            Widget.width = (int)dist;
            Widget.depth = Depth;
            Widget.gameObject.transform.localEulerAngles = new Vector3(0, 0, angle);
        }
    }
}
