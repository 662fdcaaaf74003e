/*
 * Registers with the controller, in array order, every row whose cue sheet equals the given name;
 * matching rows are all registered, not just the first.
 */
namespace Star
{
	public static class UniqueSkillSoundDB_Ext
	{
		/// <summary>キューシート名が一致する行を再生要求として登録する.</summary>
		public static void SetSoundFrameController(this UniqueSkillSoundDB db, string cueSheet, SoundFrameController controller)
		{
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				if (db.m_Params[i].m_CueSheet == cueSheet)
				{
					// Any nonzero m_IsVoice counts as voice, so 2 passes true.
					controller.AddRequestParam(db.m_Params[i].m_Frame, db.m_Params[i].m_CueName, db.m_Params[i].m_IsVoice != 0, false);
				}
			}
		}
	}
}
