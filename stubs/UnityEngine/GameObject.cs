// Stand-in for Unity's GameObject: components, activation, messages, Find and the Unity 4 shortcuts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true;
		[NonSerialized] internal bool isAsset;
		[NonSerialized] Transform cachedTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Host.gameObjects.Add(this);
			cachedTransform = (Transform)AddComponentQuiet(typeof(Transform));
			foreach (var type in components) AddComponent(type);
		}

		public Transform transform { get { return cachedTransform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Takes any int, unlike Unity, which rejects a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here; Unity throws when the tag is not defined in its tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!active || destroyed) return false;
				var parent = cachedTransform.parent;
				return parent == null ? !isAsset : parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			// A destroyed object is silently skipped here, where Unity throws
			// MissingReferenceException.
			if (active == value || destroyed) return;
			active = value;
			Host.RefreshHierarchy(this);
		}

		Component AddComponentQuiet(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			foreach (var required in type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>())
				foreach (var r in new[] { required.m_Type0, required.m_Type1, required.m_Type2 })
					if (r != null && GetComponent(r) == null) AddComponent(r);
			var c = AddComponentQuiet(type);
			Host.Refresh(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		IEnumerable<Component> Live(Type type)
		{
			return components.Where(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		public Component GetComponent(Type type) { return Live(type).FirstOrDefault(); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return Live(type).ToArray(); }
		public T[] GetComponents<T>() { return Live(typeof(T)).Cast<T>().ToArray(); }

		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var child in transform.children.ToArray())
				foreach (var go in child.gameObject.SelfAndDescendants(includeInactive)) yield return go;
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return SelfAndDescendants(includeInactive).SelectMany(go => go.Live(type)).ToArray();
		}
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component GetComponentInParent(Type type)
		{
			for (var t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				var c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				if (Host.Call(c, methodName, value, true, out _)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (var go in Host.gameObjects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					var path = name.TrimStart('/');
					var parts = path.Split('/');
					if (go.name != parts[0] || (name.StartsWith("/") && go.transform.parent != null)) continue;
					var found = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
					if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
				}
				else if (go.name == name) return go;
			}
			return null;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (var c in components.ToArray()) c.DestroyNow();
			destroyed = true;
			if (transform.parent != null) transform.parent.children.Remove(transform);
			Host.gameObjects.Remove(this);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
