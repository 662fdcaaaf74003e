/*
 * An asset holding the tuning values that BattleUtility.DefVal reads by enum index.
 */
using UnityEngine;

namespace Star
{
	public class BattleDefineDB : ScriptableObject
	{
		public BattleDefineDB_Param[] m_Params;
	}
}
