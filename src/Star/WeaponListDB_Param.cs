/*
 * One serialized weapon master row, looked up by m_ID in WeaponListDB_Ext. Stats come as initial
 * and maximum pairs, both experience table IDs are sbyte, and m_BonusItemIDs may be null.
 */
using System;

namespace Star
{
	[Serializable]
	public struct WeaponListDB_Param
	{
		public int m_ID;
		public string m_WeaponName;
		public int m_Rare;
		public int m_ClassType;
		public int m_Cost;
		public int m_ResourceID_L;
		public int m_ResourceID_R;
		public int m_LimitLv;
		public sbyte m_ExpTableID;
		public int m_InitAtk;
		public int m_InitMgc;
		public int m_InitDef;
		public int m_InitMDef;
		public int m_MaxAtk;
		public int m_MaxMgc;
		public int m_MaxDef;
		public int m_MaxMDef;
		public int m_SkillID;
		public sbyte m_SkillExpTableID;
		public int m_SaleAmount;
		public int[] m_BonusItemIDs;
	}
}
