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
		}

		private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		public void AddPersistentListener(Object target, string methodName)
		{
			m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });
		}

		protected void InvokePersistent()
		{
			foreach (PersistentCall call in m_PersistentCalls.ToArray())
			{
				if (call.m_Target != null)
				{
					call.m_Target.GetType().GetMethod(call.m_MethodName, Type.EmptyTypes).Invoke(call.m_Target, null);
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
