/*
 * Plain settable data for one app: string identifiers, name and icon, plus three string lists,
 * with no logic of its own.
 */
using System.Collections.Generic;

namespace Assets.CyneTec.Unity3D.MoreGames
{
	public class AppBuildData
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string Icon { get; set; }
		public string RedirectId { get; set; }
		/// <summary>
		/// These three lists start as null and stay null until a caller assigns them.
		/// </summary>
		public List<string> RelatedApps { get; set; }
		public List<string> OtherApps { get; set; }
		public List<string> Promo { get; set; }
		public string AnalyticsId { get; set; }
	}
}
