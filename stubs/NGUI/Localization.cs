// Stand-in for NGUI's Localization: the component that holds the language files and the language in use.
using UnityEngine;

public class Localization : MonoBehaviour
{
	private static Localization mInstance;

	/// <summary>The scene's Localization, once it has woken.</summary>
	public static Localization instance { get { return mInstance; } }

	/// <summary>One text asset per language, named after the language.</summary>
	public TextAsset[] languages;

	private string mLanguage;

	public string currentLanguage
	{
		get { return mLanguage; }
		set { mLanguage = value; }
	}

	void Awake()
	{
		mInstance = this;
	}

	void OnDestroy()
	{
		if (mInstance == this) mInstance = null;
	}
}
