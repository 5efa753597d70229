using System.Collections.Generic;
using Assets.CyneTec.Unity3D.Input;
using UnityEngine;

namespace Assets.Scripts
{
	/// <summary>
	/// Each frame with touches, or with the left mouse button going down, held or up, reports every
	/// pointer with its id, phase and screen position. Touches take precedence over the mouse, which
	/// reports as pointer 0.
	/// </summary>
	public class PointerManipulationReporter : MonoBehaviour
	{
		public event ManipulatedEventHandler Manipulated;

		protected virtual void OnManipulated(List<Pointer> pointers)
		{
			var handler = Manipulated;
			if (handler != null) handler(this, pointers);
		}

		private void Update()
		{
			var pointers = new List<Pointer>();

			if (Input.touchCount > 0)
			{
				foreach (Touch touch in Input.touches)
				{
					pointers.Add(new Pointer(touch.fingerId, ActionOfPhase(touch.phase), touch.position));
				}
			}
			else if (Input.GetMouseButtonDown(0))
			{
				pointers.Add(new Pointer(0, PointerActionEnum.Down, Input.mousePosition));
			}
			else if (Input.GetMouseButtonUp(0))
			{
				pointers.Add(new Pointer(0, PointerActionEnum.Up, Input.mousePosition));
			}
			else if (Input.GetMouseButton(0))
			{
				pointers.Add(new Pointer(0, PointerActionEnum.Move, Input.mousePosition));
			}

			if (pointers.Count > 0)
			{
				OnManipulated(pointers);
			}
		}

		private static PointerActionEnum ActionOfPhase(TouchPhase phase)
		{
			switch (phase)
			{
				case TouchPhase.Began:
					return PointerActionEnum.Down;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					return PointerActionEnum.Up;
				default:
					return PointerActionEnum.Move;
			}
		}
	}
}
