/*
 * Load-type settings for navigation buttons; LoadTypy applies only when LoadTypyDefault is false.
 */
using UnityEngine;
using Assets.CyneTec.Unity3D.Application;

namespace Assets.CyneTec.Unity3D.Pages
{
	public class UIButtonNavigationBase : UIButtonLockable
	{
		[HideInInspector]
		public ApplicationBase.LoadPage LoadTypy;
		public bool LoadTypyDefault = true;
	}
}
