// Stand-in for NGUI's UIAtlas: the component of an atlas prefab; it keeps the atlas texture.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	private Texture mTexture;

	public Texture texture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
