/*
 * Indexes rows directly by the enum value, so row order must match the enum.
 */
namespace Star
{
	public static class SoundVoiceControllListDB_Ext
	{
		public static SoundVoiceControllListDB_Param GetParam(this SoundVoiceControllListDB db, eSoundVoiceControllListDB id)
		{
			return db.m_Params[(int)id];
		}
	}
}
