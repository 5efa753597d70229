// Stand-in for NGUI's UIScrollView: content that a drag moves along its axis (no scroll bars, no bounds).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	/// <summary>The game's scroll lists run vertically.</summary>
	public Movement movement = Movement.Vertical;

	/// <summary>There are no scroll bars to bring up to date.</summary>
	public void UpdateScrollbars(bool recalculateBounds) { }

	/// <summary>Moves the content by a drag's delta along the allowed axis.</summary>
	public void Drag(Vector2 delta)
	{
		Vector3 move = movement == Movement.Horizontal ? new Vector3(delta.x, 0f)
			: movement == Movement.Vertical ? new Vector3(0f, delta.y) : new Vector3(delta.x, delta.y);
		transform.localPosition += move;
	}
}
