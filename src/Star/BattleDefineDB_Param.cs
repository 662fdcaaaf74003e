/*
 * Holds one tuning value; its position in the asset array serves as its identifier.
 */
using System;

namespace Star
{
	[Serializable]
	public struct BattleDefineDB_Param
	{
		public float m_Value;
	}
}
