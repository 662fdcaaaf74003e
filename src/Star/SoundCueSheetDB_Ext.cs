/*
 * Indexes rows directly by the enum value, so row order must match the enum.
 */
namespace Star
{
	public static class SoundCueSheetDB_Ext
	{
		public static SoundCueSheetDB_Param GetParam(this SoundCueSheetDB db, eSoundCueSheetDB cueSheetID)
		{
			return db.m_Params[(int)cueSheetID];
		}
	}
}
