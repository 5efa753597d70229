/*
 * Extension methods on GameObject. PerformAfterDelay runs an action once through a self-destroying
 * DispatcherTimer attached to the given object, so the timer goes away with that object.
 * BringDepthToLevel moves the object's UIWidget, and optionally its child widgets, to a new depth
 * while keeping their offsets from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;

namespace Assets.Scripts
{
	public static class GameObjectExtendedMethod
	{
		public static void PerformAfterDelay(this GameObject gameObject, Action action, TimeSpan delay)
		{
			var dt = gameObject.AddComponent<DispatcherTimer>();
			dt.Interval = delay;
			dt.DestroyOnDisable = true;
			dt.Tick += (sender, args) =>
			{
				UnityEngine.Object.Destroy(dt);
				if (action != null) action();
			};
			dt.Begin();
		}

		/// <summary>
		/// The object must have a UIWidget. Child widgets are shifted by the same amount, and
		/// inactive children are included. The return is level + 1 when no children are moved,
		/// otherwise the highest child depth itself. Example: an object at depth 5 with children at
		/// 6 and 8, moved to level 20, puts the children at 21 and 23 and returns 23.
		/// </summary>
		public static int BringDepthToLevel(this GameObject gameObject, int level, bool includeChildren = true)
		{
			var widgetOfCurrentGameObject = gameObject.GetComponent<UIWidget>();
			int gameObjectExDepth = widgetOfCurrentGameObject.depth;
			widgetOfCurrentGameObject.depth = level;

			if (!includeChildren)
			{
				widgetOfCurrentGameObject.CreatePanel();
				return level + 1;
			}

			var childWidgets = gameObject.GetComponentsInChildren<UIWidget>(true).ToList();
			// GetComponentsInChildren includes the object's own widget, so it is removed to leave
			// only the children.
			childWidgets.Remove(widgetOfCurrentGameObject);

			if (childWidgets.Count == 0)
			{
				widgetOfCurrentGameObject.CreatePanel();
				return level + 1;
			}

			foreach (UIWidget widget in childWidgets)
			{
				widget.depth -= gameObjectExDepth;
				widget.depth += level;
				widget.CreatePanel();
			}

			widgetOfCurrentGameObject.CreatePanel();

			int maxDepth = childWidgets[0].depth;
			for (int i = 1; i < childWidgets.Count; i++)
			{
				if (childWidgets[i].depth > maxDepth)
					maxDepth = childWidgets[i].depth;
			}

			return maxDepth;
		}
	}
}
