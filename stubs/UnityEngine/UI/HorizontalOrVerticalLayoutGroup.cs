// Stand-in for Unity's UnityEngine.UI.HorizontalOrVerticalLayoutGroup: keeps its spacing.
namespace UnityEngine.UI
{
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}
}
