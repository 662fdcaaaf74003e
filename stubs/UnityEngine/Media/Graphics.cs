// Stand-in for UnityEngine.Graphics: nothing is drawn.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void SetRenderTarget(RenderTexture rt)
		{
		}
	}
}
