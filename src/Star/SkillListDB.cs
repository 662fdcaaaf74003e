/*
 * Unity asset holding the skill list rows, searched by ID.
 */
using UnityEngine;

namespace Star
{
	public class SkillListDB : ScriptableObject
	{
		public SkillListDB_Param[] m_Params;
	}
}
