// Stand-in for UnityEngine.YieldInstruction: base of the engine's yield values.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
