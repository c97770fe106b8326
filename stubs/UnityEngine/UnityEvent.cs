// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with
// runtime listeners (AddListener/RemoveListener/RemoveAllListeners/Invoke) and the persistent
// listeners a prefab sets (see PrefabFacts).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		/// <summary>A listener set in the prefab: a target component and the name of its public method.</summary>
		[Serializable]
		internal class PersistentCall
		{
			public Object target;
			public string method;
		}

		/// <summary>Serialized, so Instantiate copies them to call the clone's components; RemoveAllListeners keeps them.</summary>
		[SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		/// <summary>The listeners added at run time (not serialized: a clone starts without them).</summary>
		[NonSerialized] List<Delegate> calls;

		protected List<Delegate> Calls { get { return calls ?? (calls = new List<Delegate>()); } }

		public void RemoveAllListeners() { Calls.Clear(); }

		/// <summary>Calls the persistent listeners in order (a method taking the event's argument gets it), before the run-time ones.</summary>
		protected void InvokePersistent(object[] args)
		{
			foreach (PersistentCall call in m_PersistentCalls)
			{
				MethodInfo m = call.target == null ? null : call.target.GetType().GetMethod(call.method);
				if (m != null) m.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
			}
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Calls.Add(call); }
		public void RemoveListener(UnityAction call) { Calls.Remove(call); }

		/// <summary>Calls the persistent listeners, then every listener in the order added (a copy, so listeners may change the list).</summary>
		public void Invoke()
		{
			InvokePersistent(null);
			foreach (UnityAction call in Calls.ToArray())
			{
				call();
			}
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Calls.Remove(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			foreach (UnityAction<T0> call in Calls.ToArray())
			{
				call(arg0);
			}
		}
	}
}
