// Stand-in for NGUI's UILabel: a widget showing text; it keeps the text, font size and outline settings.
using UnityEngine;

public class UILabel : UIWidget
{
	private string mText = "";
	private int mFontSize = 16;
	private Color mEffectColor = Color.black;
	private Vector2 mEffectDistance = Vector2.one;

	public string text
	{
		get { return mText; }
		set { mText = value; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public Vector2 effectDistance
	{
		get { return mEffectDistance; }
		set { mEffectDistance = value; }
	}
}
