// Stand-in for UnityEngine.NetworkView (legacy networking component): nothing is synchronised here.
namespace UnityEngine
{
	public class NetworkView : Behaviour
	{
	}
}
