/*
 * Clicking this button asks the navigation controller to go back, using the application's current
 * load type unless LoadTypyDefault is cleared.
 */
using Assets.CyneTec.Unity3D.Application;

namespace Assets.CyneTec.Unity3D.Pages
{
	public class UIButtonGoBack : UIButtonNavigationBase
	{
		#region Auxes methods

		protected override void Start()
		{
			base.Start();

			Click += (sender, args) =>
			{
				if (LoadTypyDefault)
				{
					ApplicationBase.NavigationController.GoBack(ApplicationBase.Current.LoadTypeBase);
				}
				else
				{
					ApplicationBase.NavigationController.GoBack(LoadTypy);
				}
			};
		}

		#endregion
	}
}
