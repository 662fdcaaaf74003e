/*
 * One class row: the class value, its default weapon ID and its normal attack skill ID.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ClassListDB_Param
	{
		public int m_Class;
		public int m_DefaultWeaponID;
		public int m_NormalAttackSkillID;
	}
}
