// Stand-in for Unity's UnityEngine.Canvas: keeps its settings; nothing is drawn.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }

		public Camera worldCamera { get; set; }

		public float planeDistance { get; set; } = 100.0f;

		public bool overrideSorting { get; set; }

		public int sortingOrder { get; set; }
	}
}
