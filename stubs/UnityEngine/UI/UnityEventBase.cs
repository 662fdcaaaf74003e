// Stand-in for Unity's UnityEngine.Events.UnityEventBase: the run-time listener list of an event.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> m_Calls = new List<Delegate>();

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
