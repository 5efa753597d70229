// Stand-in for NGUI's UICamera: Tap/Drag/Drop send NGUI's touch messages to every component of the named object that has the method.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>One touch (or the mouse) as NGUI tracks it; positions in screen pixels.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public GameObject last;
		public bool dragStarted;
	}

	/// <summary>The enabled UI cameras.</summary>
	public static List<UICamera> list = new List<UICamera>();

	/// <summary>The UI camera delivering the current event (the first enabled one).</summary>
	public static UICamera current;

	/// <summary>The touch being delivered; null between events.</summary>
	public static MouseOrTouch currentTouch;

	/// <summary>The id of the touch being delivered: -1, the left mouse button.</summary>
	public static int currentTouchID = -1;

	/// <summary>Where the last touch was, in screen pixels.</summary>
	public static Vector2 lastTouchPosition = Vector2.zero;

	/// <summary>The object under the touch.</summary>
	public static GameObject hoveredObject;

	/// <summary>True while a drag is being delivered.</summary>
	public static bool isDragging = false;

	/// <summary>How many OnDrag messages a drag is split into; a frame runs after each.</summary>
	public static int dragSteps = 5;

	/// <summary>Set by the host: the open pop-up whose background takes the touches behind it, or null.</summary>
	public static System.Func<GameObject> topPopUp;

	void OnEnable()
	{
		list.RemoveAll(c => c == null);
		if (!list.Contains(this)) list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	/// <summary>A tap on the object: OnPress(true), a frame with the press held (as Input sees it), OnPress(false), OnClick.</summary>
	public static void Tap(GameObject go)
	{
		if (!Begin(go, "tap")) return;
		Notify(go, "OnPress", true);
		Host.Step();
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		End();
	}

	/// <summary>A press held for some seconds of simulated time, then released: OnPress(true), OnPress(false), OnClick.</summary>
	public static void Hold(GameObject go, float seconds)
	{
		if (!Begin(go, "hold")) return;
		Notify(go, "OnPress", true);
		Host.Run(seconds);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		End();
	}

	/// <summary>
	/// A drag of the object by a delta in screen pixels: OnPress(true), OnDragStart, OnDrag in a few steps with a frame
	/// after each, OnDragEnd, OnPress(false).
	/// </summary>
	public static void Drag(GameObject go, Vector2 delta)
	{
		if (!Begin(go, "drag")) return;
		DragSteps(go, delta);
		Release(go);
		End();
	}

	/// <summary>
	/// A drag of one object onto another: the drag as above, by the distance between them on the screen, then
	/// OnDrop(dragged) on the target (if a touch can hit it), then OnPress(false) on the dragged object.
	/// </summary>
	public static void Drop(GameObject dragged, GameObject target)
	{
		if (target == null || !Begin(dragged, "drop")) return;
		DragSteps(dragged, ScreenPoint(target) - ScreenPoint(dragged));
		if (Hit(target, "drop"))
		{
			currentTouch.last = target;
			hoveredObject = target;
			Notify(target, "OnDrop", dragged);
		}
		Release(dragged);
		End();
	}

	/// <summary>Where the object stands on the screen, in pixels, as the main camera (or one of size 1 at the origin) sees it.</summary>
	public static Vector2 ScreenPoint(GameObject go)
	{
		Camera cam = Camera.main;
		Vector3 p = go.transform.position;
		if (cam != null) return cam.WorldToScreenPoint(p);
		return new Vector2(Screen.width * 0.5f + p.x * Screen.height * 0.5f, Screen.height * 0.5f + p.y * Screen.height * 0.5f);
	}

	/// <summary>Whether a touch can hit the object: it must be active, inside the open pop-up if there is one, and not have all
	/// its colliders switched off.</summary>
	private static bool Hit(GameObject go, string what)
	{
		if (go == null) return false;
		if (!go.activeInHierarchy)
		{
			Host.Log(what + ": " + go.name + " is not active, nothing is hit");
			return false;
		}
		var popUp = topPopUp != null ? topPopUp() : null;
		if (popUp != null && !go.transform.IsChildOf(popUp.transform))
		{
			Host.Log(what + ": " + go.name + " is behind " + popUp.name + ", nothing is hit");
			return false;
		}
		var colliders = go.GetComponents<Collider>().Cast<Behaviour>().Concat(go.GetComponents<Collider2D>()).ToList();
		if (colliders.Count > 0 && !colliders.Any(c => c.enabled))
		{
			Host.Log(what + ": " + go.name + " has its collider off, nothing is hit");
			return false;
		}
		return true;
	}

	private static bool Begin(GameObject go, string what)
	{
		if (!Hit(go, what)) return false;
		current = list.FirstOrDefault(c => c != null);
		Vector2 pos = ScreenPoint(go);
		currentTouch = new MouseOrTouch { pos = pos, lastPos = pos, current = go, pressed = go, last = go };
		currentTouchID = -1;
		lastTouchPosition = pos;
		hoveredObject = go;
		Input.SetMouse(new Vector3(pos.x, pos.y), true);
		return true;
	}

	private static void DragSteps(GameObject go, Vector2 delta)
	{
		Notify(go, "OnPress", true);
		Host.Step();
		isDragging = true;
		currentTouch.dragged = go;
		currentTouch.dragStarted = true;
		Notify(go, "OnDragStart", null);
		int steps = Mathf.Max(1, dragSteps);
		Vector2 step = delta / steps;
		for (int i = 0; i < steps; i++)
		{
			currentTouch.lastPos = currentTouch.pos;
			currentTouch.pos += step;
			currentTouch.delta = step;
			currentTouch.totalDelta += step;
			lastTouchPosition = currentTouch.pos;
			Input.SetMouse(new Vector3(currentTouch.pos.x, currentTouch.pos.y), true);
			Notify(go, "OnDrag", step);
			Host.Step();
		}
		Notify(go, "OnDragEnd", null);
		isDragging = false;
	}

	private static void Release(GameObject go)
	{
		currentTouch.delta = Vector2.zero;
		Notify(go, "OnPress", false);
	}

	private static void End()
	{
		Input.SetMouse(new Vector3(lastTouchPosition.x, lastTouchPosition.y), false);
		currentTouch = null;
		current = null;
	}

	/// <summary>Sends the message to every component of the object that has the method, none required.</summary>
	private static void Notify(GameObject go, string message, object argument)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (argument == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
	}
}
