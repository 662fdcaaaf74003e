// Stand-in for Unity's UnityEngine.Events.UnityEvent<T0>.
using System;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			Add(call);
		}

		public void Invoke(T0 arg0)
		{
			InvokePersistent();
			foreach (Delegate call in m_Calls.ToArray())
			{
				((UnityAction<T0>)call)(arg0);
			}
		}
	}
}
