// Stand-in for Unity's UnityEngine.EventSystems.EventTriggerType.
namespace UnityEngine.EventSystems
{
	public enum EventTriggerType
	{
		PointerDown = 2
	}
}
