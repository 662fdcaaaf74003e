/*
 * Unity asset that holds the leader skill rows as a serialized array.
 */
using UnityEngine;

namespace Star
{
	public class LeaderSkillListDB : ScriptableObject
	{
		public LeaderSkillListDB_Param[] m_Params;
	}
}
