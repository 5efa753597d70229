// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode: the host sets what the player's fingers and mouse do.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Touch[] currentTouches = new Touch[0];
		static Vector3 mouse;
		static bool mouseHeld, mouseWasHeld;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();

		public static void SetTouches(params Touch[] touches) { currentTouches = touches ?? new Touch[0]; }
		public static void SetMouse(Vector3 position, bool held) { mouse = position; mouseHeld = held; }
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }

		public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
		public static int touchCount { get { return currentTouches.Length; } }

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 exists here, and it follows SetMouse alone; on a phone Unity also drives
		/// it from the first touch, and reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseWasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseWasHeld; }

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysBefore.Contains(key); }

		internal static void EndFrame()
		{
			mouseWasHeld = mouseHeld;
			keysBefore.Clear();
			keysBefore.UnionWith(keys);
		}

		internal static void Reset()
		{
			currentTouches = new Touch[0];
			mouse = Vector3.zero;
			mouseHeld = mouseWasHeld = false;
			keys.Clear();
			keysBefore.Clear();
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27 }

	public class TouchScreenKeyboard
	{
		public static bool hideInput { get; set; }
	}
}
