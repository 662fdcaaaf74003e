/*
 * An asset whose rows GetParam indexes directly by eSceneInfo value.
 */
using UnityEngine;

namespace Star
{
	public class SceneInfoListDB : ScriptableObject
	{
		public SceneInfoListDB_Param[] m_Params;
	}
}
