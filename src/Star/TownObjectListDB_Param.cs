/*
 * Definition of one town object, keyed by m_ID. m_LevelUpListID selects its rows in
 * TownObjectLevelUpDB. TownUtility uses m_Category and m_TitleType to map an area object to a
 * content object.
 */
using System;

namespace Star
{
	[Serializable]
	public struct TownObjectListDB_Param
	{
		public int m_ID;
		public string m_ObjName;
		public string m_DetailText;
		public int m_Category;
		public int m_TitleType;
		public int m_ResourceID;
		public int m_MaxNum;
		public int m_Arg;
		public int m_Tutorial;
		public int m_EntryCharaNum;
		public int m_BuildTime;
		public int m_LevelUpListID;
		public int m_BuffParamID;
		public float m_BaseSize;
		public float m_MarkerPos;
		public float m_OffsetX;
		public float m_OffsetY;
	}
}
