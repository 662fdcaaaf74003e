/*
 * Sets weapon visibility on one side, with an optional position reset.
 */
namespace Star
{
	// スキルアクションイベント(WeaponVisible). m_Frame は30fps換算の発火フレーム.
	[System.Serializable]
	public class SkillActionEvent_WeaponVisible
	{
		public int m_Frame;
		public bool m_IsLeftWeapon;
		public bool m_IsVisible;
		public bool m_IsPosReset;
	}
}
