// Stand-in for Unity's MonoBehaviour: coroutines and Invoke, run by Host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Advance();
			return co;
		}

		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }
		public void StopCoroutine(IEnumerator routine) { foreach (var co in coroutines.ToArray()) if (co.Routine == routine) co.Stop(); }
		public void StopAllCoroutines() { foreach (var co in coroutines.ToArray()) co.Stop(); }

		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { Host.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }

	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// A running coroutine: a stack of nested enumerators and what the top one waits for.
	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly IEnumerator Routine;
		double resumeTime;
		int resumeFrame;
		bool atEndOfFrame;
		Coroutine waitingFor;
		internal bool Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			Routine = routine;
			stack.Push(routine);
		}

		internal void Stop()
		{
			Done = true;
			owner.coroutines.Remove(this);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (Done) return false;
			if (waitingFor != null) return waitingFor.Done;
			if (atEndOfFrame) return endOfFrame;
			return !endOfFrame && Host.Frame >= resumeFrame && Time.timeD >= resumeTime - 1e-6;
		}

		internal void Advance()
		{
			waitingFor = null;
			atEndOfFrame = false;
			while (!Done)
			{
				if (owner.destroyed) { Stop(); return; }
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				// Any yield not matched below, WaitForFixedUpdate included, resumes on the next
				// frame like a null yield, while Unity resumes a WaitForFixedUpdate after the next
				// physics step.
				resumeFrame = Host.Frame + 1;
				resumeTime = 0;
				if (y is WaitForSeconds w) resumeTime = Time.timeD + w.seconds;
				else if (y is WaitForEndOfFrame) { atEndOfFrame = true; resumeFrame = Host.Frame; }
				else if (y is Coroutine c && !c.Done) { waitingFor = c; }
				return;
			}
		}
	}
}
