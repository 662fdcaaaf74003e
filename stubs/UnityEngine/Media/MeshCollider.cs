// Stand-in for UnityEngine.MeshCollider: keeps its mesh.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}
}
