// Stand-in for NGUI's UIAnchor: keeps the side, container and offset it would place its object by (no layout is done).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	private GameObject mContainer;

	public Side side = Side.Center;

	/// <summary>Offset as a fraction of the container's size.</summary>
	public Vector2 relativeOffset = Vector2.zero;

	/// <summary>The object anchored to (none: the screen).</summary>
	public GameObject container
	{
		get { return mContainer; }
		set { mContainer = value; }
	}
}
