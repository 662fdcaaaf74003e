// Stand-in for UnityEngine.DrivenTransformProperties: which RectTransform values a driver sets.
namespace UnityEngine
{
	public enum DrivenTransformProperties
	{
		AnchoredPosition = 6,
		Anchors = 3840,
		SizeDelta = 12288,
		Pivot = 49152
	}
}
