// Stand-in for NGUI's UIPanel: the container that draws its widgets; it keeps depth, alpha and clip region.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>The enabled panels, as NGUI lists them.</summary>
	public static List<UIPanel> list = new List<UIPanel>();

	private int mDepth = 0;
	private float mAlpha = 1f;
	private Vector4 mClipRange = Vector4.zero;

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>Clip rectangle: centre x, y, width, height (zero size: no clipping).</summary>
	public Vector4 clipRange
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	/// <summary>The clip rectangle in use; without clipping, the whole screen.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipRange.z > 0f && mClipRange.w > 0f) return mClipRange;
			return new Vector4(0f, 0f, Screen.width, Screen.height);
		}
	}

	/// <summary>One more than the highest depth of the enabled panels.</summary>
	public static int nextUnusedDepth
	{
		get
		{
			int highest = int.MinValue;
			foreach (var p in list)
			{
				if (p != null && p.mDepth > highest) highest = p.mDepth;
			}
			return highest == int.MinValue ? 0 : highest + 1;
		}
	}

	protected virtual void OnEnable()
	{
		list.RemoveAll(c => c == null);
		if (!list.Contains(this)) list.Add(this);
	}

	protected virtual void OnDisable()
	{
		list.Remove(this);
	}
}
