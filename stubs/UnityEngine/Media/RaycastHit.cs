// Stand-in for UnityEngine.RaycastHit: what a ray hit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; set; }

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}
}
