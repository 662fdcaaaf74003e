// Stand-in for UnityEngine.RenderBuffer: a handle to a render texture's colour or depth part.
namespace UnityEngine
{
	public struct RenderBuffer
	{
	}
}
