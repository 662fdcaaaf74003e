// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		/// <summary>
		/// Lacks Unity's selectedObject and currentInputModule.
		/// </summary>
		private readonly EventSystem m_EventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			m_EventSystem = eventSystem;
		}
	}
}
