/*
 * Navigates to the page on TargetPanel when clicked. Start looks up that PageBase once, logs an
 * error if it is missing, and adds a Click handler that passes the page and a load type to the
 * navigation controller.
 */
using UnityEngine;
using Assets.CyneTec.Unity3D.Application;

namespace Assets.CyneTec.Unity3D.Pages
{
	[ExecuteInEditMode]
	public class UIButtonNavigateTo : UIButtonNavigationBase
	{
		#region Properties

		public GameObject TargetPanel;

		#endregion

		#region Fields

		private PageBase _pageBase;

		#endregion

		#region Auxes methods

		protected override void Start()
		{
			_pageBase = TargetPanel.GetComponent<PageBase>();
			if (_pageBase == null)
			{
				Debug.LogError("Can not find page under this GameObject:" + TargetPanel);
			}

			Click += (sender, args) =>
			{
				// Without a PageBase, the click does nothing instead of passing null to the
				// controller.
				if (_pageBase != null)
				{
					if (LoadTypyDefault)
					{
						ApplicationBase.NavigationController.NavitageTo(_pageBase, ApplicationBase.Current.LoadTypeBase);
					}
					else
					{
						ApplicationBase.NavigationController.NavitageTo(_pageBase, LoadTypy);
					}
				}
			};

			base.Start ();
		}

		#endregion
	}
}
