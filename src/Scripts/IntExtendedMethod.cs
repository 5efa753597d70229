using System;

namespace Assets.Scripts
{
	public static class IntExtendedMethod
	{
		/// <summary>
		/// Reads the number as whole seconds: 3.Seconds() is TimeSpan.FromSeconds(3).
		/// </summary>
		public static TimeSpan Seconds(this int seconds)
		{
			return TimeSpan.FromSeconds(seconds);
		}
	}
}
