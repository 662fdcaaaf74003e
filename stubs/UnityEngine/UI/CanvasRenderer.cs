// Stand-in for Unity's UnityEngine.CanvasRenderer.
namespace UnityEngine
{
	public sealed class CanvasRenderer : Component
	{
	}
}
