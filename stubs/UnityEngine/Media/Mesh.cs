// Stand-in for UnityEngine.Mesh: keeps its vertex data and computes its bounds; nothing is drawn.
namespace UnityEngine
{
	public class Mesh : Object
	{
		// One sub-mesh: the game only uses sub-mesh 0.
		private int[] m_Indices = new int[0];
		private MeshTopology m_Topology;

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public Bounds bounds { get; set; }

		public int[] triangles
		{
			get { return (int[])m_Indices.Clone(); }
			set { SetIndices(value, MeshTopology.Triangles, 0); }
		}

		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			m_Indices = indices != null ? (int[])indices.Clone() : new int[0];
			m_Topology = topology;
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Vector3 min = vertices[0];
			Vector3 max = vertices[0];
			foreach (Vector3 v in vertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}
}
