/*
 * ScriptableObject asset whose m_Params array holds the sound rows that UniqueSkillSoundDB_Ext
 * reads.
 */
using UnityEngine;

namespace Star
{
	public class UniqueSkillSoundDB : ScriptableObject
	{
		public UniqueSkillSoundDB_Param[] m_Params;
	}
}
