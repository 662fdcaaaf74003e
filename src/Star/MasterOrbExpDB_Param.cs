/*
 * One orb experience row: its ID and the experience needed for the next level.
 */
using System;

namespace Star
{
	[Serializable]
	public struct MasterOrbExpDB_Param
	{
		public int m_ID;
		public int m_NextExp;
	}
}
