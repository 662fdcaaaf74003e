/*
 * Holds a trigger frame and the cue name of one sound effect.
 */
namespace Star
{
	// スキルアクションイベント(PlaySE). m_Frame は30fps換算の発火フレーム.
	[System.Serializable]
	public class SkillActionEvent_PlaySE
	{
		public int m_Frame;
		public string m_CueName;
	}
}
