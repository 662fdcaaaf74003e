/*
 * Asset that stores every growth-table row in one array, read by CharacterParamGrowthListDB_Ext.
 */
using UnityEngine;

namespace Star
{
	public class CharacterParamGrowthListDB : ScriptableObject
	{
		public CharacterParamGrowthListDB_Param[] m_Params;
	}
}
