// Stand-in for UnityEngine.RenderTextureFormat (the formats the game names).
namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Default = 7,
		DefaultHDR = 9
	}
}
