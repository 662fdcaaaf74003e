/*
 * Unity asset holding the effect combination rows as one array.
 */
using UnityEngine;

namespace Star
{
	public class SkillContentAndEffectCombiDB : ScriptableObject
	{
		public SkillContentAndEffectCombiDB_Param[] m_Params;
	}
}
