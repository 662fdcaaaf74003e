/*
 * Unity asset holding the skill content rows, searched by skill ID.
 */
using UnityEngine;

namespace Star
{
	public class SkillContentListDB : ScriptableObject
	{
		public SkillContentListDB_Param[] m_Params;
	}
}
