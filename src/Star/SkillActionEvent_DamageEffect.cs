/*
 * Pairs a trigger frame with damage effect info and holds no other data.
 */
namespace Star
{
	// スキルアクションイベント(DamageEffect). m_Frame は30fps換算の発火フレーム.
	[System.Serializable]
	public class SkillActionEvent_DamageEffect
	{
		public int m_Frame;
		public SkillActionInfo_DamageEffect m_DamageEffect;
	}
}
