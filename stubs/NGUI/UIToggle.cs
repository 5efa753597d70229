// Stand-in for NGUI's UIToggle: a checkbox or, with a group number, a radio button; a click flips it and onChange runs.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	/// <summary>The enabled toggles, among which a group is looked up.</summary>
	public static List<UIToggle> list = new List<UIToggle>();

	/// <summary>The toggle whose onChange is running.</summary>
	public static UIToggle current;

	/// <summary>Toggles sharing a non-zero group are radio buttons: checking one unchecks the others.</summary>
	public int group = 0;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	private bool mIsActive = true;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			if (value && group != 0)
			{
				foreach (var other in list.ToArray())
				{
					if (other != null && other != this && other.group == group) other.value = false;
				}
			}
			mIsActive = value;
			var previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}

	void OnEnable()
	{
		list.RemoveAll(c => c == null);
		if (!list.Contains(this)) list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	/// <summary>A click flips a checkbox; a checked radio button stays checked.</summary>
	void OnClick()
	{
		if (!enabled) return;
		if (group != 0 && mIsActive) return;
		value = !mIsActive;
	}
}
