// Stand-in for UnityEngine.DrivenRectTransformTracker: marks RectTransform values as driven (an editor hint; nothing to keep here).
namespace UnityEngine
{
	public struct DrivenRectTransformTracker
	{
		public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
		{
		}

		public void Clear()
		{
		}
	}
}
