// Stand-in for UnityEngine.GUIText (legacy on-screen text component).
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
	}
}
