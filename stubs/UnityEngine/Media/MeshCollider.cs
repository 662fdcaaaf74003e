// Stand-in for UnityEngine.MeshCollider: keeps its mesh; Physics tests rays against the box round its vertices.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		internal override bool LocalBounds(out Bounds bounds)
		{
			bounds = new Bounds();
			if (sharedMesh == null || sharedMesh.vertices.Length == 0)
			{
				return false;
			}
			Vector3[] v = sharedMesh.vertices;
			bounds.SetMinMax(v[0], v[0]);
			foreach (Vector3 p in v)
			{
				bounds.SetMinMax(Vector3.Min(bounds.min, p), Vector3.Max(bounds.max, p));
			}
			return true;
		}
	}
}
