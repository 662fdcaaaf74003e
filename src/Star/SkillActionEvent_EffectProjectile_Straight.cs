/*
 * A projectile event given only by speed, with no arrival frame, gravity or lifetime. The start
 * and target each have a type, a locator and an offset, and a callback key comes with it.
 */
using UnityEngine;

namespace Star
{
	// スキルアクションイベント(EffectProjectile_Straight). m_Frame は30fps換算の発火フレーム.
	[System.Serializable]
	public class SkillActionEvent_EffectProjectile_Straight
	{
		public int m_Frame;
		public short m_UniqueID;
		public string m_EffectID;
		public string m_CallbackKey;
		public eSkillActionEffectProjectileStartPosType m_StartPosType;
		public eSkillActionLocatorType m_StartPosLocatorType;
		public Vector3 m_StartPosOffset;
		public eSkillActionEffectPosType m_TargetPosType;
		public eSkillActionLocatorType m_TargetPosLocatorType;
		public Vector3 m_TargetPosOffset;
		public float m_Speed;
	}
}
