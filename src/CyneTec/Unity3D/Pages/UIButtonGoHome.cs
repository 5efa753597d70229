/*
 * Clicking this button asks the navigation controller for the start page, passing the
 * application's current load type when LoadTypyDefault is set and LoadTypy otherwise.
 */
using Assets.CyneTec.Unity3D.Application;

namespace Assets.CyneTec.Unity3D.Pages
{
	public class UIButtonGoHome : UIButtonNavigationBase
	{
		#region Auxes methods

		protected override void Start()
		{
			base.Start();

			Click += (sender, args) =>
			{
				if (LoadTypyDefault)
				{
					ApplicationBase.NavigationController.GoToStartPage(ApplicationBase.Current.LoadTypeBase);
				}
				else
				{
					ApplicationBase.NavigationController.GoToStartPage(LoadTypy);
				}
			};
		}

		#endregion
	}
}
