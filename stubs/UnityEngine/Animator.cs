// Stand-in for Unity's Animator, RuntimeAnimatorController and the clip-state info: parameters and the current state
// are kept; a PlaceholderAnimatorController sends the animation events its clips would send.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object { }

	// Set by the host in place of a real controller: for a state or parameter, the animation events its clip sends and when.
	public class PlaceholderAnimatorController : RuntimeAnimatorController
	{
		internal readonly List<(string key, string eventName, float after, object argument)> events = new List<(string, string, float, object)>();

		public PlaceholderAnimatorController On(string stateOrParameter, string eventName, float afterSeconds, object argument = null)
		{
			events.Add((stateOrParameter, eventName, afterSeconds, argument));
			return this;
		}

		internal float Length(string key)
		{
			var times = events.Where(e => e.key == key).Select(e => e.after).ToArray();
			return times.Length > 0 ? times.Max() : 1f;
		}
	}

	public class AnimationClip : Object
	{
		public float length { get; internal set; }
	}

	public struct AnimationInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		[NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[NonSerialized] string current;

		void Activate(string key)
		{
			current = key;
			if (!(runtimeAnimatorController is PlaceholderAnimatorController placeholder)) return;
			foreach (var e in placeholder.events.Where(e => e.key == key).ToArray())
			{
				var ev = e;
				Host.Schedule(ev.after, () =>
				{
					if (this != null && isActiveAndEnabled && runtimeAnimatorController == (Object)placeholder)
						gameObject.SendMessage(ev.eventName, ev.argument, SendMessageOptions.DontRequireReceiver);
				});
			}
		}

		public void Play(string stateName) { Activate(stateName); }
		public void Play(string stateName, int layer) { Activate(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { Activate(stateName); }
		public void CrossFade(string stateName, float transitionDuration) { Activate(stateName); }

		public void SetTrigger(string name) { parameters[name] = true; Activate(name); }
		public void ResetTrigger(string name) { parameters[name] = false; }

		public void SetBool(string name, bool value)
		{
			parameters[name] = value;
			if (value) Activate(name);
		}

		public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
		public void SetInteger(string name, int value) { parameters[name] = value; Activate(name); }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; Activate(name); }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }

		// One clip named after the state or parameter last set; its length is the placeholder's last event time, or 1 s.
		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
		{
			if (current == null) return new AnimationInfo[0];
			var length = runtimeAnimatorController is PlaceholderAnimatorController p ? p.Length(current) : 1f;
			return new[] { new AnimationInfo { clip = new AnimationClip { name = current, length = length } } };
		}
	}
}
