// Stand-in for UnityEngine.SphereCollider: keeps its shape; Physics tests rays against the box round it.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override bool LocalBounds(out Bounds bounds)
		{
			bounds = new Bounds(center, Vector3.one * (radius * 2f));
			return true;
		}
	}
}
