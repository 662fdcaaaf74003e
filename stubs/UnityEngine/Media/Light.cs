// Stand-in for UnityEngine.Light: nothing is lit here.
namespace UnityEngine
{
	public class Light : Behaviour
	{
	}
}
