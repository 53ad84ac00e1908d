// Stand-in for the Unity engine: UnityEngine.Events, listeners called in the order they were added,
// after the persistent calls a prefab sets (a method of a component, with an optional int argument).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		public string arg;

		internal void Invoke()
		{
			if (target == null) return;
			System.Reflection.MethodInfo m = target.GetType().GetMethod(method);
			m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { int.Parse(arg) });
		}
	}

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		[SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.Remove(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke()
		{
			foreach (PersistentCall p in m_PersistentCalls.ToArray()) p.Invoke();
			foreach (UnityAction c in calls.ToArray()) c();
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
	}
}
