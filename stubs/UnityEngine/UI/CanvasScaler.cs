// Stand-in for Unity's UnityEngine.UI.CanvasScaler: keeps its settings.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode
		{
			ConstantPixelSize,
			ScaleWithScreenSize,
			ConstantPhysicalSize
		}

		public enum ScreenMatchMode
		{
			MatchWidthOrHeight,
			Expand,
			Shrink
		}

		public ScaleMode uiScaleMode { get; set; }

		public ScreenMatchMode screenMatchMode { get; set; }

		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
	}
}
