// Stand-in for the Unity engine: MonoBehaviour, coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>
		/// There is no check for an inactive object here. Unity logs an error and refuses to start
		/// a coroutine on an inactive GameObject, while this stub starts and steps it anyway.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine, null);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = Host.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			Coroutine c = new Coroutine(e, methodName);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines) if (c.methodName == methodName) c.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Steps a routine and the routines it yields, one frame at a time.
	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal readonly string methodName;
		internal bool done;
		object waitingOn;
		float waitUntil;
		int lastFrame = -1;

		internal Coroutine(IEnumerator routine, string methodName)
		{
			this.methodName = methodName;
			if (routine == null) done = true; else stack.Push(routine);
		}

		bool Waiting()
		{
			switch (waitingOn)
			{
				case null: return false;
				case WaitForSeconds _: return Time.time < waitUntil;
				case Coroutine c: return !c.done;
				case WWW w: return !w.isDone;
				case AsyncOperation a: return !a.isDone;
				default: return false;
			}
		}

		// Steps at most once a frame: a routine started this frame goes on from the next.
		internal void Step()
		{
			if (done || lastFrame == Time.frameCount || Waiting()) return;
			lastFrame = Time.frameCount;
			waitingOn = null;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Host.LogException(e); done = true; return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waitingOn = y;
				if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
				return;
			}
			done = true;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; }
		/// <summary>
		/// Progress jumps from 0 to 1 when isDone is set. Unity reports values in between while
		/// loading.
		/// </summary>
		public virtual float progress => isDone ? 1f : 0f;
	}
}
