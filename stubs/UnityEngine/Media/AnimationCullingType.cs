// Stand-in for UnityEngine.AnimationCullingType.
namespace UnityEngine
{
	public enum AnimationCullingType
	{
		AlwaysAnimate,
		BasedOnRenderers
	}
}
