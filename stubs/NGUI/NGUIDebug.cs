// Stand-in for NGUI's NGUIDebug: the on-screen debug text goes to the log instead.
using UnityEngine;

public static class NGUIDebug
{
	public static void Log(string text)
	{
		Debug.Log(text);
	}
}
