/*
 * Feeds sprite data into NGUI widgets each frame, also in the editor. One component copies a
 * SpriteRenderer's sprite into a UI2DSprite, and another builds a UISprite name from SpriteChange
 * data.
 */
using Assets.CyneTec.Unity3D.Layout;
using UnityEngine;

[ExecuteInEditMode]
public class SpriteChange : MonoBehaviour
{
    public string SpriteName;
    public float SpriteId;
    public bool IsActive;
}

[ExecuteInEditMode]
public class UI2DSpriteAnimation : MonoBehaviour
{
    private SpriteRenderer _unitySprite;
    private UI2DSprite _nguiSprite;
    
    private void Start()
    {
        _unitySprite = GetComponent<SpriteRenderer>();
        _nguiSprite = GetComponent<UI2DSprite>();
    }

    void Update()
    {
        _nguiSprite.nextSprite = _unitySprite.sprite;
    }
}

[ExecuteInEditMode]
public class UI2DSpriteAnimation2 : MonoBehaviour
{
    private SpriteChange _spriteChange;
    private UISprite _nguiSprite;
    private void Start()
    {
        _spriteChange = GetComponent<SpriteChange>();
        _nguiSprite = GetComponent<UISprite>();
    }

    void Update()
    {
        _nguiSprite.enabled = _spriteChange.IsActive;
        // The name is SpriteName followed by SpriteId as text, so "frame" with SpriteId 3 gives
        // "frame3"; IsActive turns the sprite on or off.
        _nguiSprite.spriteName = _spriteChange.SpriteName + _spriteChange.SpriteId.ToString();
    }
}
