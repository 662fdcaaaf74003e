// Stand-in for UnityEngine.GUITexture (legacy on-screen picture component).
namespace UnityEngine
{
	public class GUITexture : Behaviour
	{
	}
}
