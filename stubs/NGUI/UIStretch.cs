// Stand-in for NGUI's UIStretch: keeps the style, container and relative size it would stretch its object by (no layout is done).
using UnityEngine;

public class UIStretch : MonoBehaviour
{
	public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, FitInternalKeepingRatio }

	private GameObject mContainer;

	public Style style = Style.None;

	/// <summary>Size as a fraction of the container's size.</summary>
	public Vector2 relativeSize = Vector2.one;

	/// <summary>The object stretched to (none: the screen).</summary>
	public GameObject container
	{
		get { return mContainer; }
		set { mContainer = value; }
	}
}
