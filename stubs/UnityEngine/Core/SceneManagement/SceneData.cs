// Stand-in helper: the engine's record of one loaded scene (its root objects) behind SceneManagement.Scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	internal sealed class SceneData
	{
		internal string m_Name;
		internal List<GameObject> m_Roots = new List<GameObject>();

		internal SceneData(string name)
		{
			m_Name = name;
		}
	}
}
