// Stand-in for UnityEngine.SceneManagement.Scene: a handle to a loaded scene.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal SceneData m_Data;

		internal Scene(SceneData data)
		{
			m_Data = data;
		}

		public string name
		{
			get { return m_Data != null ? m_Data.m_Name : null; }
		}

		public GameObject[] GetRootGameObjects()
		{
			return m_Data != null ? m_Data.m_Roots.ToArray() : new GameObject[0];
		}
	}
}
