namespace Star
{
	// スキルアクションイベント(WeaponReset). m_Frame は30fps換算の発火フレーム.
	[System.Serializable]
	public class SkillActionEvent_WeaponReset
	{
		public int m_Frame;
	}
}
