namespace Star
{
	// スキルアクションイベント(DamageAnim). m_Frame は30fps換算の発火フレーム.
	[System.Serializable]
	public class SkillActionEvent_DamageAnim
	{
		public int m_Frame;
	}
}
