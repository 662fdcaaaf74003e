/*
 * One serialized build point row: make ID, access key, group, attach type, wake-up key, layer and
 * object offset.
 */
using System;

namespace Star
{
	[Serializable]
	public struct TownBuildPointDB_Param
	{
		public string m_MakeID;
		public int m_AccessKey;
		public int m_Group;
		public int m_AttachType;
		public int m_WakeUpKey;
		public int m_Layer;
		public float m_ObjOffsetX;
		public float m_ObjOffsetY;
	}
}
