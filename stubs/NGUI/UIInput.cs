// Stand-in for NGUI's UIInput: a text field; it keeps its text (shown on its label) and runs onChange and onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>The field whose onChange or onSubmit is running.</summary>
	public static UIInput current;

	/// <summary>The label that shows the text, or the placeholder while the text is empty.</summary>
	public UILabel label;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	private string mValue = "";
	private string mDefaultText = "";

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			ShowText();
			Run(onChange);
		}
	}

	/// <summary>The placeholder shown while the field is empty.</summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value;
			ShowText();
		}
	}

	/// <summary>Ends the entry, as the Return key does.</summary>
	public void Submit()
	{
		Run(onSubmit);
	}

	private void ShowText()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}

	private void Run(List<EventDelegate> delegates)
	{
		var previous = current;
		current = this;
		EventDelegate.Execute(delegates);
		current = previous;
	}
}
