/*
 * Unity asset holding the skill experience rows.
 */
using UnityEngine;

namespace Star
{
	public class SkillExpDB : ScriptableObject
	{
		public SkillExpDB_Param[] m_Params;
	}
}
