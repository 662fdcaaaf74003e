/*
 * Unity asset that holds the limit-break recipe rows.
 */
using UnityEngine;

namespace Star
{
	public class CharacterLimitBreakListDB : ScriptableObject
	{
		public CharacterLimitBreakListDB_Param[] m_Params;
	}
}
