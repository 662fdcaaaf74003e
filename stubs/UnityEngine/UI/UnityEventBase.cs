// Stand-in for Unity's UnityEngine.Events.UnityEventBase: the persistent calls and the run-time listener list of an event.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> m_Calls = new List<Delegate>();

		// the calls a scene or prefab file wires (target and method name): Instantiate copies them
		[Serializable]
		public class PersistentCall
		{
			public Object m_Target;
			public string m_MethodName;
			// a whole-number argument that the file gives the call (Unity's PersistentListenerMode.Int)
			public bool m_HasIntArgument;
			public int m_IntArgument;
		}

		private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		public void AddPersistentListener(Object target, string methodName, int? intArgument = null)
		{
			m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName, m_HasIntArgument = intArgument.HasValue, m_IntArgument = intArgument ?? 0 });
		}

		protected void InvokePersistent()
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				if (call.m_Target != null)
				{
					call.m_Target.GetType().GetMethod(call.m_MethodName, call.m_HasIntArgument ? new[] { typeof(int) } : Type.EmptyTypes).Invoke(call.m_Target, call.m_HasIntArgument ? new object[] { call.m_IntArgument } : null);
				}
			}
		}

		protected void Add(Delegate call)
		{
			if (call != null)
			{
				m_Calls.Add(call);
			}
		}

		protected void Remove(Delegate call)
		{
			int idx = m_Calls.FindLastIndex(c => c.Equals(call));
			if (idx >= 0)
			{
				m_Calls.RemoveAt(idx);
			}
		}

		public void RemoveAllListeners()
		{
			m_Calls.Clear();
		}
	}
}
