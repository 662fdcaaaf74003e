// Stand-in for UnityEngine.Rigidbody: no physics is simulated here.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
	}
}
