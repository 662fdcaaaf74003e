/*
 * One scene row that holds only a resource name string.
 */
using System;

namespace Star
{
	[Serializable]
	public struct SceneInfoListDB_Param
	{
		public string m_ResourceName;
	}
}
