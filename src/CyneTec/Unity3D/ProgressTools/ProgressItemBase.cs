/*
 * Abstract item that ProgressBar sizes, positions, layers and marks as first or last, then shows
 * as filled or empty, with or without animation.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.ProgressTools
{
    public abstract class ProgressItemBase : MonoBehaviour
    {
        public abstract void SetFill();
        public abstract void AnimateFill();
        public abstract void SetEmpty();
        public abstract int GetWidth();
        public abstract int GetHeight();
        public abstract int Depth { set; }
        public abstract bool IsFirst { set; }
        public abstract bool IsLast { set; }
    }
}
