/*
 * Carries an index and a float option, plus damage effect info that applies when its enable flag
 * is set.
 */
namespace Star
{
	// スキルアクションイベント(Solve). m_Frame は30fps換算の発火フレーム.
	[System.Serializable]
	public class SkillActionEvent_Solve
	{
		public int m_Frame;
		public int m_Index;
		public float m_Option_0;
		public bool m_IsEnableDamageEffect;
		public SkillActionInfo_DamageEffect m_DamageEffect;
	}
}
