/*
 * Asset holding level-up rows, where each row pairs a level-up list ID with one target level.
 */
using UnityEngine;

namespace Star
{
	public class TownObjectLevelUpDB : ScriptableObject
	{
		public TownObjectLevelUpDB_Param[] m_Params;
	}
}
