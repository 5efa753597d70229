using UnityEngine;

namespace Assets.CyneTec.Unity3D.Layout
{
	/// <summary>
	/// Sizes that fit content to the screen.
	/// </summary>
	public static class Stretch
	{
		/// <summary>
		/// Screen size in pixels, e.g. (1920, 1080).
		/// </summary>
		public static Vector2 ScreenSize
		{
			get { return new Vector2(Screen.width, Screen.height); }
		}

		/// <summary>
		/// The one scale for both axes at which size just fits inside area, keeping its aspect ratio.
		/// A 1000x500 picture in a 800x800 area gives 0.8.
		/// </summary>
		public static float FindScaleCoefficientUniform(Vector2 area, Vector2 size)
		{
			return Mathf.Min(area.x / size.x, area.y / size.y);
		}

		/// <summary>
		/// Gives the texture widget the size in pixels, rounded down.
		/// </summary>
		public static void SetScale(this UITexture texture, Vector2 size)
		{
			texture.width = (int) size.x;
			texture.height = (int) size.y;
		}
	}
}
