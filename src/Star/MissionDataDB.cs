/*
 * Asset holding the mission data table as an array of MissionDataDB_Param entries.
 */
using UnityEngine;

namespace Star
{
	public class MissionDataDB : ScriptableObject
	{
		public MissionDataDB_Param[] m_Params;
	}
}
