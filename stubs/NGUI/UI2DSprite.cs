// Stand-in for NGUI's UI2DSprite: a widget showing a Unity Sprite; it keeps the sprite it is given.
using UnityEngine;

public class UI2DSprite : UIWidget
{
	private Sprite mSprite;

	/// <summary>The sprite to show (animations set it each frame).</summary>
	public Sprite nextSprite
	{
		get { return mSprite; }
		set { mSprite = value; }
	}
}
