// Stand-in for NGUI's UISprite: a widget showing a named sprite of an atlas; it keeps the atlas and the name.
public class UISprite : UIWidget
{
	private UIAtlas mAtlas;
	private string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	public override UnityEngine.Texture mainTexture
	{
		get { return mAtlas != null ? mAtlas.texture : base.mainTexture; }
		set { base.mainTexture = value; }
	}
}
