// Stand-in for UnityEngine.SkinnedMeshRenderer: keeps its mesh.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}
}
