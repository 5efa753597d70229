/*
 * Turns an OnClick call into the Click event, sending this component and empty arguments. With no
 * subscribers the click does nothing, and subclasses can override the press, disable and action
 * hooks.
 */
using System;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Pages
{
	public class UIButtonSimple : MonoBehaviour
	{
		#region Events

		public event EventHandler Click;

		#endregion

		#region Auxes methods

		protected virtual void OnClick()
		{
			HandleUsersAction ();
		}

		protected virtual void OnPress(bool isDown)
		{
			
		}

		protected virtual void OnDisable()
		{

		}

		#endregion

		#region Helpers methods

		protected virtual void HandleUsersAction()
		{
			if (Click != null)
			{
				Click (this, EventArgs.Empty);
			}
		}

		#endregion
	}
}
