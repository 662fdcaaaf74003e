/*
 * Maps a menu facility type and its builder to a per-frame action. It returns null for every type,
 * so callers must handle null.
 */
namespace Star
{
	/// <summary>
	/// メニュー施設の種類に応じた処理を作る. 毎フレーム処理を持つメニューが無ければnull
	/// </summary>
	public static class TownMenuActCreate
	{
		public static ITownMenuAct Create(eTownMenuType ftype, TownBuilder pbuilder)
		{
			return null;
		}
	}
}
