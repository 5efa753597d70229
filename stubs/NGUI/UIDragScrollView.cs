// Stand-in for NGUI's UIDragScrollView: passes the drags its object gets on to a scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	private UIScrollView mScroll;

	/// <summary>The scroll view to move; unset, the nearest one up the hierarchy.</summary>
	public UIScrollView scrollView
	{
		get
		{
			if (mScroll == null) mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
			return mScroll;
		}
		set { mScroll = value; }
	}

	void OnDrag(Vector2 delta)
	{
		if (scrollView != null) scrollView.Drag(delta);
	}
}
