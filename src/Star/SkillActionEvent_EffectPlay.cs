/*
 * Plays effect m_EffectID at a target position, chosen by type and locator and shifted by an
 * offset.
 */
using UnityEngine;

namespace Star
{
	// スキルアクションイベント(EffectPlay). m_Frame は30fps換算の発火フレーム.
	[System.Serializable]
	public class SkillActionEvent_EffectPlay
	{
		public int m_Frame;
		public string m_EffectID;
		public eSkillActionEffectPosType m_TargetPosType;
		public eSkillActionLocatorType m_TargetPosLocatorType;
		public Vector3 m_TargetPosOffset;
	}
}
