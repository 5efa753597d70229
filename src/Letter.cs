/*
 * Shows one letter that switches between a normal and a highlighted image, drawn as a texture or a
 * sprite depending on the widget type. Setting LetterName loads both images and shows the normal
 * one. A press or HightlightLetterAndSay shows the highlighted one, optionally plays the letter's
 * sound, and starts a 700 ms timer that switches it back. A static reference keeps at most one
 * letter highlighted at a time.
 */
using System;
using Assets.CyneTec.Unity3D.ResourcesHelpers;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;

public class Letter : Assets.Scripts.Models.PlayableMonoBehaviour
{
    private const string StateNormalSuffix = "_al";
    private const string StateHightlightSuffix = "_hl_al";

    public static string ImagePath = "Images/Letters/letter_";

    /// <summary>
    /// Shared by all letters and overwritten every Update with the size of whichever letter updated
    /// last.
    /// </summary>
    public static Vector2 Frame;

    private string _letterName;

    public UIWidget BackgroundWidget;
    public UIWidget LetterWidget;

    private string _letterStateNormalSpriteName;
    private string _letterStateHightlightSpriteName;

    private Texture _letterStateNormalTexture;
    private Texture _letterStateHightlightTexture;

    private DispatcherTimer _timer;

    public string LetterName
    {
        get { return _letterName; }
        // Needs Awake to have run, because the final Dehightlight stops the timer. The previous
        // pair of textures is released before the new pair is loaded; for name "a" the paths end
        // in "a_hl_al" and "a_al".
        set
        {
            _letterName = value;

            _letterStateNormalSpriteName = _letterName + StateNormalSuffix;
            _letterStateHightlightSpriteName = _letterName + StateHightlightSuffix;

            UnloadTextures();
            Resources.UnloadUnusedAssets();

            _letterStateHightlightTexture = LoadTexture(ImagePath + _letterName + StateHightlightSuffix);
            _letterStateNormalTexture = LoadTexture(ImagePath + _letterName + StateNormalSuffix);

            Dehightlight();
        }
    }

    private void InitializeTimer()
    {
        _timer = gameObject.GetComponent<DispatcherTimer>() ?? gameObject.AddComponent<DispatcherTimer>();

        _timer.Interval = new TimeSpan(0, 0, 0, 0, 700);
        // A single tick is enough, because the handler stops the timer after restoring the normal
        // image.
        _timer.Tick += (sender, e) =>
        {
            Dehightlight();

            _timer.Stop();
        };
    }

    public bool HightlightWhenPress { get; set; }

    private static Letter _hightlighedLetter;

    public override void Awake()
    {
        base.Awake();

        HightlightWhenPress = true;
        InitializeTimer();
    }

    public override void Update()
    {
        Frame = new Vector2(LetterWidget.width, LetterWidget.height);

        base.Update();
    }

    /// <summary>
    /// Clears the static highlighted reference even when another letter holds it.
    /// </summary>
    public void Dehightlight()
    {
        _timer.Stop();

        if (LetterWidget is UITexture)
        {
            Resources.UnloadUnusedAssets();
            (LetterWidget as UITexture).mainTexture = _letterStateNormalTexture;
        }

        if (LetterWidget is UISprite)
        {
            (LetterWidget as UISprite).spriteName = _letterStateNormalSpriteName;
        }

        _hightlighedLetter = null;
    }

    public void HightlightLetterAndSay(bool sayLetter)
    {
        // Dehighlighting the previous letter nulls the static reference, so this letter can only
        // be stored afterwards.
        if (_hightlighedLetter != null)
        {
            _hightlighedLetter.Dehightlight();
        }
        _hightlighedLetter = this;

        if (LetterWidget is UITexture)
        {
            Resources.UnloadUnusedAssets();
            (LetterWidget as UITexture).mainTexture = _letterStateHightlightTexture;
        }

        if (LetterWidget is UISprite)
        {
            (LetterWidget as UISprite).spriteName = _letterStateHightlightSpriteName;
        }

        if (sayLetter)
        {
            Assets.Scripts.Application.MediaPlayer.PlaySound(_letterName, true);
        }

        _timer.Begin();
    }

    private void OnPress(bool isPressed)
    {
        if (!isPressed) return;

        if (!HightlightWhenPress) return;

        HightlightLetterAndSay(true);
    }

    public static Texture LoadTexture(string path)
    {
        return ResourcesWrapper.Load(path, TextureFormat.ARGB32, FilterMode.Bilinear) as Texture;
    }

    public void UnloadTextures()
    {
        ResourcesWrapper.UnloadAsset(_letterStateHightlightTexture);
        ResourcesWrapper.UnloadAsset(_letterStateNormalTexture);
    }
}
