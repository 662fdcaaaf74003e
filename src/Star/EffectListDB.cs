/*
 * Asset holding the effect table that EffectManager.SetupFromDB reads.
 */
using UnityEngine;

namespace Star
{
	public class EffectListDB : ScriptableObject
	{
		public EffectListDB_Param[] m_Params;
	}
}
