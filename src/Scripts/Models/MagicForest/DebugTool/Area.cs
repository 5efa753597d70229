/*
 * Base for hit areas that test whether a 2D point lies inside, and can show debug outlines.
 */
using UnityEngine;

namespace Assets.Scripts.Models.MagicForest.DebugTool
{
    public abstract class Area : MonoBehaviour
    {
        public bool ShowDebugContours;

        protected abstract void DrawDebugContours();

        protected abstract void ClearDebugContours();

        public abstract bool ContainsPoint(Vector2 point);
    }
}
