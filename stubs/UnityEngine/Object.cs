// Stand-in for Unity's UnityEngine.Object: names, ids, Destroy/Instantiate and the "destroyed equals null" comparison.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		[NonSerialized] internal int id = ++nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal bool destroyPending;
		[NonSerialized] string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }
		public override int GetHashCode() { return id; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == null || (object)b == null) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Destroyed at the end of the frame, as in Unity.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || obj.destroyPending) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
			obj.destroyPending = true;
			Host.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj) { if (!IsNull(obj) && !(obj is Transform)) obj.DestroyNow(); }

		internal virtual void DestroyNow() { destroyed = true; }

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return Cloner.Clone(go, out _);
			if (original is Component c)
			{
				Cloner.Clone(c.gameObject, out var map);
				return map[c];
			}
			// MemberwiseClone gives a shallow copy that shares lists and other referenced objects
			// with the original, whereas Unity's Instantiate copies the serialized data.
			var o = (Object)original.MemberwiseClone();
			o.id = ++nextId;
			o.name = original.name + "(Clone)";
			return o;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in Host.gameObjects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
