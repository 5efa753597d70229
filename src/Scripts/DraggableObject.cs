/*
 * Base component for objects dragged through NGUI's OnPress and OnDrag messages. A press starts
 * drag detection and raises TouchBegan, and a release raises TouchEnded. Drag deltas are summed
 * until they reach a screen-scaled pixel threshold, which raises DragBegan once per press. The
 * component also keeps a border rectangle in world units, built from the widget's size and a
 * relative rectangle. CorrectedPositionWithBorderControl uses it to turn a pixel delta into a
 * world position that is pushed back inside the view.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
	public class DraggableObject : MonoBehaviour
	{
		public const float InitPixelToDetectDrag = 40f;
		public const float InitScreenHeight = 960f;

		public event EventHandler TouchBegan;
		public event EventHandler TouchEnded;
		public event EventHandler DragBegan;

		/// <summary>
		/// World-unit size and offset of the area kept on screen. UpdateBorderRectangle recomputes
		/// it from the widget.
		/// </summary>
		[HideInInspector]
		public Rect BorderControlAbsoluteRectangle;

		/// <summary>
		/// Threshold scaled from 40 px at a 960 px tall screen at Start, on the device's screen. For
		/// example, on a 480 px screen it becomes 20 px.
		/// </summary>
		public float PixelToDetectDrag = InitPixelToDetectDrag;
		public bool UpdateBorderRectangleEveryFrame;
		
		/// <summary>
		/// Fractions of the widget's width and height. The x and y fields offset the rectangle's
		/// centre from the object's position. The default covers the whole widget.
		/// </summary>
		public Rect BorderControlRelativeRectangle = new Rect(0f, 0f, 1f, 1f);
		public UIWidget Widget;

		private float _sumDragFromBeginTouch;
		private bool _detectDragBegan;

		protected virtual void OnTouchBegan()
		{
			var touchBeganHandler = TouchBegan;
			if (touchBeganHandler != null) touchBeganHandler(this, EventArgs.Empty);
		}

		protected virtual void OnTouchEnded()
		{
			var touchEndedHandler = TouchEnded;
			if (touchEndedHandler != null) touchEndedHandler(this, EventArgs.Empty);
		}

		protected virtual void OnDragBegan()
		{
			Debug.Log("DraggableObject: Detected drag");

			var dragBeganHandler = DragBegan;
			if (dragBeganHandler != null) dragBeganHandler(this, EventArgs.Empty);
		}

		protected virtual void Start()
		{
			PixelToDetectDrag = InitPixelToDetectDrag / InitScreenHeight * Screen.height;
			UpdateBorderRectangle();
		}

		protected virtual void Update()
		{
			if (UpdateBorderRectangleEveryFrame)
			{
				UpdateBorderRectangle();
			}
		}

		/// <summary>
		/// NGUI's worldCorners run bottom-left, top-left, top-right, bottom-right, so corners 0 and
		/// 3 give the width and corners 0 and 1 the height. A widget 0.4 wide and 0.2 high with
		/// relative rectangle (0.1, 0, 0.5, 1) gives x 0.04, y 0, width 0.2 and height 0.2. If
		/// Widget is unset, it is fetched from this object.
		/// </summary>
		public void UpdateBorderRectangle()
		{
			if (Widget == null)
			{
				Widget = gameObject.GetComponent<UIWidget>();
			}

			float relativeWidth = Math.Abs(Widget.worldCorners[0].x - Widget.worldCorners[3].x);
			float relativeHeight = Math.Abs(Widget.worldCorners[0].y - Widget.worldCorners[1].y);

			BorderControlAbsoluteRectangle.x = relativeWidth * BorderControlRelativeRectangle.x;
			BorderControlAbsoluteRectangle.y = relativeHeight * BorderControlRelativeRectangle.y;
			BorderControlAbsoluteRectangle.width = relativeWidth * BorderControlRelativeRectangle.width;
			BorderControlAbsoluteRectangle.height = relativeHeight * BorderControlRelativeRectangle.height;
		}

		public Vector3 CorrectedPositionWithBorderControl(Vector3 delta, GameObject targetObject)
		{
			float cameraHeight = 2 * Camera.main.orthographicSize;

			// Screen pixels are converted to world units by cameraHeight / Screen.height. With
			// orthographicSize 1 on a 960 px tall screen, a 48 px drag moves 0.1.
			Vector3 correctedPosition = targetObject.transform.position + new Vector3(delta.x, delta.y) * (cameraHeight / Screen.height);
			float rightWorldCoordinate = correctedPosition.x + BorderControlAbsoluteRectangle.x + BorderControlAbsoluteRectangle.width * 0.5f;
			float leftWorldCoordinate = correctedPosition.x + BorderControlAbsoluteRectangle.x - BorderControlAbsoluteRectangle.width * 0.5f;
			float topWorldCoordinate = correctedPosition.y + BorderControlAbsoluteRectangle.y + BorderControlAbsoluteRectangle.height * 0.5f;
			float downWorldCoordinate = correctedPosition.y + BorderControlAbsoluteRectangle.y - BorderControlAbsoluteRectangle.height * 0.5f;

			// Screen edges are taken as ±aspect horizontally and ±1 vertically in world units.
			float leftScreenBorder = -1 * Camera.main.aspect;
			float rightScreenBorder = 1 * Camera.main.aspect;
			float downScreenBorder = -1;
			float topScreenBorder = 1;

			Vector3 resultPosition = correctedPosition;

			// Each edge that overshoots is shifted back by the overshoot. With aspect 1.77, a left
			// edge at -1.9 moves the result 0.13 to the right.
			if (leftWorldCoordinate < leftScreenBorder) resultPosition -= new Vector3(leftWorldCoordinate - leftScreenBorder, 0);
			if (rightWorldCoordinate > rightScreenBorder) resultPosition -= new Vector3(rightWorldCoordinate - rightScreenBorder, 0);
			if (downWorldCoordinate < downScreenBorder) resultPosition -= new Vector3(0, downWorldCoordinate - downScreenBorder);
			if (topWorldCoordinate > topScreenBorder) resultPosition -= new Vector3(0, topWorldCoordinate - topScreenBorder);

			return resultPosition;
		}

		protected Vector3 CorrectedPositionWithBorderControl(Vector3 delta)
		{
			return CorrectedPositionWithBorderControl(delta, gameObject);
		}

		protected virtual void OnPress(bool isDown)
		{
			if (isDown)
			{
				// Detection is re-armed on every press, so DragBegan can fire again after each new
				// touch.
				InitDetectDrag();
				OnTouchBegan();
			}
			else
			{
				OnTouchEnded();
			}
		}

		protected virtual void OnDrag(Vector2 delta)
		{
			TryDetectDrag(delta);
		}

		private void InitDetectDrag()
		{
			_sumDragFromBeginTouch = 0;
			_detectDragBegan = true;
		}

		private void TryDetectDrag(Vector2 delta)
		{
			if (!_detectDragBegan) return;

			// Magnitudes are summed, not net displacement, so back-and-forth movement counts too.
			// With a 20 px threshold, deltas of 12 and 9 px fire on the second, at 21 px.
			_sumDragFromBeginTouch += delta.magnitude;

			if (_sumDragFromBeginTouch >= PixelToDetectDrag)
			{
				OnDragBegan();
				// Disarms detection so DragBegan fires at most once until the next press.
				ResetDetectDrag();
			}
		}

		private void ResetDetectDrag()
		{
			_sumDragFromBeginTouch = 0f;
			_detectDragBegan = false;
		}
	}
}
