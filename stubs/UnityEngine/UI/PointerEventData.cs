// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData: the state of one touch.
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
			pointerId = -1;
		}

		public int pointerId { get; set; }

		public Vector2 position { get; set; }

		public Vector2 delta { get; set; }

		public Vector2 pressPosition { get; set; }

		public bool IsPointerMoving()
		{
			return delta.sqrMagnitude > 0.0f;
		}
	}
}
