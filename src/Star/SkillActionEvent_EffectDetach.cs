/*
 * Holds only a frame and a unique ID, with no effect or position data.
 */
namespace Star
{
	// スキルアクションイベント(EffectDetach). m_Frame は30fps換算の発火フレーム.
	[System.Serializable]
	public class SkillActionEvent_EffectDetach
	{
		public int m_Frame;
		public short m_UniqueID;
	}
}
