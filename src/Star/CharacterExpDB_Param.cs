/*
 * One row of the experience table: the experience needed for the next level and the upgrade
 * amount.
 */
using System;

namespace Star
{
	[Serializable]
	public struct CharacterExpDB_Param
	{
		public int m_NextExp;
		public int m_UpgradeAmount;
	}
}
