// Stand-in for NGUI's UIWidget: a drawn rectangle that keeps its size, depth, colour, pivot and material.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;
	protected Material mMat;
	protected Texture mTex;

	/// <summary>When on, a BoxCollider on the object follows the widget's size.</summary>
	public bool autoResizeBoxCollider = false;

	private UIPanel mPanel;

	public Transform cachedTransform { get { return transform; } }

	public int width
	{
		get { return mWidth; }
		set
		{
			mWidth = value;
			if (autoResizeBoxCollider) ResizeCollider();
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			mHeight = value;
			if (autoResizeBoxCollider) ResizeCollider();
		}
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public virtual Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	public virtual Texture mainTexture
	{
		get { return mTex != null ? mTex : (mMat != null ? mMat.mainTexture : null); }
		set { mTex = value; }
	}

	/// <summary>Where the transform's origin sits in the rectangle: (0,0) bottom-left, (1,1) top-right.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			float x = mPivot == Pivot.TopLeft || mPivot == Pivot.Left || mPivot == Pivot.BottomLeft ? 0f
				: mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight ? 1f : 0.5f;
			float y = mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight ? 0f
				: mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight ? 1f : 0.5f;
			return new Vector2(x, y);
		}
	}

	/// <summary>Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	/// <summary>The local corners carried through the transform into world space, in the same order.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			Transform t = transform;
			for (int i = 0; i < corners.Length; i++) corners[i] = t.TransformPoint(corners[i]);
			return corners;
		}
	}

	/// <summary>The panel that draws the widget: the nearest UIPanel up the hierarchy.</summary>
	public UIPanel panel
	{
		get
		{
			if (mPanel == null) CreatePanel();
			return mPanel;
		}
	}

	public UIPanel CreatePanel()
	{
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		return mPanel;
	}

	public virtual void MarkAsChanged() { }

	/// <summary>Without art to measure, the size stays as it is.</summary>
	public virtual void MakePixelPerfect() { }

	/// <summary>Fits the object's BoxCollider to the widget's rectangle.</summary>
	public void ResizeCollider()
	{
		var box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector2 offset = pivotOffset;
		box.center = new Vector3((0.5f - offset.x) * mWidth, (0.5f - offset.y) * mHeight);
		box.size = new Vector3(mWidth, mHeight);
	}
}
