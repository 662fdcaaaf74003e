// Stand-in for Unity's UnityEngine.Events.UnityEvent (no argument).
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			Remove(call);
		}

		public void Invoke()
		{
			InvokePersistent();
			foreach (Delegate call in m_Calls.ToArray())
			{
				((UnityAction)call)();
			}
		}
	}
}
