// Stand-in for UnityEngine.HingeJoint: no physics is simulated here.
namespace UnityEngine
{
	public class HingeJoint : Component
	{
	}
}
