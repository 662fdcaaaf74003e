// Stand-in for UnityEngine.Collider: no physics is simulated here.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
}
