/*
 * Attaches effect m_EffectID to a target and locator with a position offset, under a short unique
 * ID.
 */
using UnityEngine;

namespace Star
{
	// スキルアクションイベント(EffectAttach). m_Frame は30fps換算の発火フレーム.
	[System.Serializable]
	public class SkillActionEvent_EffectAttach
	{
		public int m_Frame;
		public short m_UniqueID;
		public string m_EffectID;
		public eSkillActionEffectAttachTo m_AttachTo;
		public eSkillActionLocatorType m_AttachToLocatorType;
		public Vector3 m_PosOffset;
	}
}
