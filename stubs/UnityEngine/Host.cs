// Stand-in for Unity's player loop: the frame loop, simulated time and the lifecycle calls made by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static Action<string> Log = Console.WriteLine;
		public static int Frame { get; private set; }
		// Set by Application.Quit: the player has ended, and no frame runs any more.
		public static bool HasQuit { get; internal set; }

		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<Timer> timers = new List<Timer>();
		static double fixedTime;
		static bool stepping;

		sealed class Timer
		{
			public double Time;
			public Action Action;
			public MonoBehaviour Owner;
			public string Method;
		}

		// Marks go as a prefab asset: out of the frame loop and of the Find functions; Instantiate gives active copies.
		public static GameObject Prefab(GameObject go)
		{
			go.isAsset = true;
			go.active = true;
			RefreshHierarchy(go);
			return go;
		}

		// The player leaves the app and comes back on the next frame, as Unity tells the scripts by OnApplicationPause.
		internal static void LeaveAndReturn()
		{
			// Only OnApplicationPause is sent; Unity also sends OnApplicationFocus when the app
			// loses and regains focus.
			Pause(true);
			Schedule(0f, () => Pause(false));
		}

		static void Pause(bool paused)
		{
			foreach (var c in Running()) Call(c, "OnApplicationPause", paused, true, out _);
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.fixedStep - 1e-6);
			for (int i = 0; i < frames; i++) Step();
		}

		public static void Step()
		{
			// After Quit no frame runs, but unlike Unity no OnApplicationQuit message is sent to
			// the scripts first.
			if (HasQuit) return;
			if (stepping) throw new InvalidOperationException("Host.Step called from inside a frame.");
			stepping = true;
			try
			{
				Frame++;
				Time.Advance();
				foreach (var c in Running()) if (c.running && !c.destroyed) EnsureStarted(c);
				while (fixedTime + Time.fixedStep <= Time.timeD + 1e-9)
				{
					fixedTime += Time.fixedStep;
					foreach (var c in Running()) if (c.running && !c.destroyed && c.started) Call(c, "FixedUpdate");
					Physics2D.Step();
				}
				foreach (var c in Running()) if (c.running && !c.destroyed && c.started) Call(c, "Update");
				RunTimers();
				ResumeCoroutines(false);
				foreach (var c in Running()) if (c.running && !c.destroyed && c.started) Call(c, "LateUpdate");
				ResumeCoroutines(true);
				while (pendingDestroy.Count > 0)
				{
					var list = pendingDestroy.ToArray();
					pendingDestroy.Clear();
					foreach (var o in list) o.DestroyNow();
				}
				Input.EndFrame();
			}
			finally { stepping = false; }
		}

		public static void Reset()
		{
			foreach (var go in gameObjects.ToArray())
			{
				go.destroyed = true;
				foreach (var c in go.components) c.destroyed = true;
			}
			gameObjects.Clear();
			pendingDestroy.Clear();
			timers.Clear();
			Frame = 0;
			HasQuit = false;
			fixedTime = 0;
			Time.Reset();
			Input.Reset();
			// Unlike Unity, whose generator starts from a varying seed, each reset seeds Random
			// with 0.
			Random.seed = 0;
			PlayerPrefs.Reset();
			Resources.Reset();
			Physics2D.Reset();
			AndroidJavaObject.InstalledApps.Clear();
			Screen.width = 1280;
			Screen.height = 800;
			Application.platform = RuntimePlatform.Android;
		}

		static IEnumerable<Component> Running()
		{
			return gameObjects.ToArray().SelectMany(go => go.components.ToArray()).Where(c => c.running);
		}

		static void EnsureStarted(Component c)
		{
			if (c.started) return;
			c.started = true;
			Call(c, "Start", null, false, out var result);
			if (result is IEnumerator e && c is MonoBehaviour mb && !mb.destroyed) mb.StartCoroutine(e);
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var go in gameObjects.ToArray())
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.coroutines.Count > 0)
						foreach (var co in mb.coroutines.ToArray())
							if (co.Ready(endOfFrame)) co.Advance();
		}

		internal static void Schedule(float delay, Action action)
		{
			timers.Add(new Timer { Time = Time.timeD + delay, Action = action });
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			timers.Add(new Timer { Time = Time.timeD + delay, Owner = owner, Method = method });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			timers.RemoveAll(t => t.Owner == (object)owner && (method == null || t.Method == method));
		}

		static void RunTimers()
		{
			foreach (var t in timers.OrderBy(t => t.Time).ToArray())
			{
				if (t.Time > Time.timeD + 1e-6 || !timers.Contains(t)) continue;
				timers.Remove(t);
				if ((object)t.Owner == null) t.Action();
				else if (!t.Owner.destroyed) Call(t.Owner, t.Method);
			}
		}

		// Awake/OnEnable/OnDisable as the component's object and enabled flag now require.
		internal static void Refresh(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken && c.go.activeInHierarchy)
			{
				c.awoken = true;
				Call(c, "Awake");
				if (c.destroyed) return;
			}
			bool run = c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
			if (run && !c.running)
			{
				c.running = true;
				Call(c, "OnEnable");
			}
			else if (!run && c.running)
			{
				c.running = false;
				Call(c, "OnDisable");
				if (c is MonoBehaviour mb && !c.go.activeInHierarchy) mb.StopAllCoroutines();
			}
		}

		internal static void RefreshHierarchy(GameObject root)
		{
			foreach (var go in root.SelfAndDescendants(true).ToArray())
				foreach (var c in go.components.ToArray()) Refresh(c);
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition
						&& !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition() || SameParameters(o, m)))
						list.Add(m);
			return methods[(type, name)] = list.ToArray();
		}

		static bool SameParameters(MethodInfo a, MethodInfo b)
		{
			return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
		}

		internal static void Call(Component c, string name) { Call(c, name, null, false, out _); }

		// Calls the method by name as Unity does; false when the component has no such method.
		internal static bool Call(Component c, string name, object value, bool hasValue, out object result)
		{
			result = null;
			MethodInfo chosen = null;
			object[] args = null;
			foreach (var m in Find(c.GetType(), name))
			{
				var ps = m.GetParameters();
				if (ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(value)))
				{
					chosen = m;
					args = new[] { value };
					break;
				}
				if (ps.Length == 0 && chosen == null) chosen = m;
			}
			if (chosen == null) return false;
			try { result = chosen.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}
	}
}
