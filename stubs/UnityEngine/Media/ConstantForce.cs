// Stand-in for UnityEngine.ConstantForce: no force is applied here.
namespace UnityEngine
{
	public class ConstantForce : Behaviour
	{
	}
}
