// Stand-in for UnityEngine.MeshFilter: holds a mesh; mesh gives the filter its own copy as in Unity.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		[System.NonSerialized]
		private bool m_Owned;

		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get
			{
				if (!m_Owned)
				{
					sharedMesh = sharedMesh != null ? (Mesh)sharedMesh.CloneShallow() : new Mesh();
					m_Owned = true;
				}
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				m_Owned = true;
			}
		}
	}
}
