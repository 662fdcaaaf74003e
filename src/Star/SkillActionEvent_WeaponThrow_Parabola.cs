/*
 * Throws the left or right weapon along a parabola. The flight is set by an arrival frame and
 * gravity, with target type, locator and offset. Flags control rotation following the animation
 * and automatic detach on arrival.
 */
using UnityEngine;

namespace Star
{
	// スキルアクションイベント(WeaponThrow_Parabola). m_Frame は30fps換算の発火フレーム.
	[System.Serializable]
	public class SkillActionEvent_WeaponThrow_Parabola
	{
		public int m_Frame;
		public bool m_IsLeftWeapon;
		public string m_CallbackKey;
		public eSkillActionWeaponThrowPosType m_TargetPosType;
		public eSkillActionLocatorType m_TargetPosLocatorType;
		public Vector3 m_TargetPosOffset;
		public int m_ArrivalFrame;
		public float m_GravityAccel;
		public bool m_IsRotationLinkAnim;
		public bool m_IsAutoDetachOnArrival;
	}
}
