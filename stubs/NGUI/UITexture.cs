// Stand-in for NGUI's UITexture: a widget showing a whole texture; it keeps the texture (mainTexture) and its size.
using UnityEngine;

public class UITexture : UIWidget
{
	/// <summary>Sizes the widget to its texture's pixels.</summary>
	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex == null) return;
		width = tex.width;
		height = tex.height;
	}
}
