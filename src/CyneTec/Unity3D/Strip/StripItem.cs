/*
 * A strip element that turns NGUI's OnDrag and OnPress messages into DragEvent and PressEvent.
 * StripManager subscribes to these in Redraw to scroll and fling the strip, and reads this item's
 * BoxCollider width for spacing and for placing the right spring.
 */
using System;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Strip
{
    public class StripItem : MonoBehaviour
    {
        #region Показывает события, что ебется с нашим элементом.

        public event EventHandler<DragEventArgs> DragEvent;

        public event EventHandler<PressEventArgs> PressEvent;

        protected virtual void OnDragEvent(Vector3 deltaPosition)
        {
            EventHandler<DragEventArgs> handler = DragEvent;
            if (handler != null)
            {
                handler(this, new DragEventArgs
                {
                    DeltaPosition = deltaPosition
                });
            }
        }

        protected virtual void OnPressEvent(bool isDown)
        {
            EventHandler<PressEventArgs> handler = PressEvent;
            if (handler != null)
            {
                handler(this, new PressEventArgs()
                {
                    IsDown = isDown
                });
            }
        }

        #endregion

        /// <summary>
        /// StripManager reads size.x from this collider for layout, so it must be assigned on every
        /// item before Redraw.
        /// </summary>
        public BoxCollider BoxCollider;

        protected virtual void OnDrag(Vector2 delta)
        {
            // The Vector2 delta widens to a Vector3 with z set to 0.
            OnDragEvent(delta);
        }

        protected virtual void OnPress(bool isDown)
        {
            OnPressEvent(isDown);
        }

        public class DragEventArgs : EventArgs
        {
            public Vector3 DeltaPosition { get; set; }
        }

        public class PressEventArgs : EventArgs
        {
            public bool IsDown { get; set; }
        }
    }
}
