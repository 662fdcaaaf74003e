/*
 * Holds only a frame and a unique ID, with no trail or position data.
 */
namespace Star
{
	// スキルアクションイベント(TrailDetach). m_Frame は30fps換算の発火フレーム.
	[System.Serializable]
	public class SkillActionEvent_TrailDetach
	{
		public int m_Frame;
		public short m_UniqueID;
	}
}
