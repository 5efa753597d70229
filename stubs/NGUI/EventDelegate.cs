// Stand-in for NGUI's EventDelegate: a callback kept in a widget's onChange/onSubmit/onFinished lists.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback mCallback;
	[SerializeField] private MonoBehaviour mTarget;
	[SerializeField] private string mMethodName;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	/// <summary>A parameterless method of a component, called by name, as the inspector sets it.</summary>
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public void Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
		for (var type = mTarget.GetType(); type != null; type = type.BaseType)
		{
			var method = type.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (method != null)
			{
				method.Invoke(mTarget, null);
				return;
			}
		}
	}

	/// <summary>Runs every delegate of the list; a callback may change the list while it runs.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var del in list.ToArray())
		{
			if (del != null) del.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		var del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}
}
