/*
 * Holds a trigger frame and the cue name of one voice.
 */
namespace Star
{
	// スキルアクションイベント(PlayVoice). m_Frame は30fps換算の発火フレーム.
	[System.Serializable]
	public class SkillActionEvent_PlayVoice
	{
		public int m_Frame;
		public string m_VoiceCueName;
	}
}
