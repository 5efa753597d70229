using System;
using Assets.CyneTec.Unity3D.ResourcesHelpers;
using UnityEngine;

namespace Assets.Scripts
{
	/// <summary>
	/// A picture the child drags onto a destination point. Released near the point, it snaps there
	/// and raises AttachedToDestination; released elsewhere, it goes back to its initial place.
	/// </summary>
	public class DragAndDropObject : DraggableObject
	{
		/// <summary>
		/// How near, in world units, the object's centre has to be dropped to its destination. The
		/// camera shows 2 units of height, so this is 7.5 % of the screen height.
		/// </summary>
		private const float AttachDistance = 0.15f;

		public event Action AttachedToDestination;

		/// <summary>
		/// World position the object has to be dropped on.
		/// </summary>
		[HideInInspector]
		public Vector2 DestinationPointPosition;

		private Vector3 _initPosition;

		protected virtual void OnAttachedToDestination()
		{
			var handler = AttachedToDestination;
			if (handler != null) handler();
		}

		private void Awake()
		{
			_initPosition = transform.localPosition;
		}

		/// <summary>
		/// Shows the image at the size it has in a layout scaled by zoomCoef, waiting at the initial
		/// place with zero scale, so it can zoom in. The collider stays off until the caller enables
		/// it.
		/// </summary>
		public void InitWithImage(Texture2D image, float zoomCoef, Vector3 destination)
		{
			gameObject.SetActive(true);
			var texture = GetComponent<UITexture>();
			texture.mainTexture = image;
			texture.MakePixelPerfect();
			texture.width = (int)(texture.width / GraphicCoefficient.GetCoefficient() * zoomCoef);
			texture.height = (int)(texture.height / GraphicCoefficient.GetCoefficient() * zoomCoef);

			DestinationPointPosition = destination;
			SetToInitPlace();
			transform.localScale = Vector3.zero;
			collider.enabled = false;
		}

		public void SetToInitPlace()
		{
			transform.localPosition = _initPosition;
		}

		protected override void OnPress(bool isDown)
		{
			base.OnPress(isDown);
			if (isDown) return;

			if (Vector2.Distance(transform.position, DestinationPointPosition) <= AttachDistance)
			{
				transform.position = DestinationPointPosition;
				collider.enabled = false;
				OnAttachedToDestination();
			}
			else
			{
				SetToInitPlace();
			}
		}

		protected override void OnDrag(Vector2 delta)
		{
			base.OnDrag(delta);
			transform.position = CorrectedPositionWithBorderControl(delta);
		}
	}
}
