// Stand-in for Unity's UnityEngine.UI.LayoutRebuilder: layout is not computed here.
namespace UnityEngine.UI
{
	public static class LayoutRebuilder
	{
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
		}

		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}
}
