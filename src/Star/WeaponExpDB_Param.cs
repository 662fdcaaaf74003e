/*
 * One serialized weapon experience row, which ExpTableUtility.Row matches through m_ID.
 */
using System;

namespace Star
{
	[Serializable]
	public struct WeaponExpDB_Param
	{
		public int m_ID;
		public int m_NextExp;
		public int m_UpgradeAmount;
	}
}
