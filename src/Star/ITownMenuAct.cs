/*
 * Abstract per-frame menu update that receives the menu handle on each call.
 */
namespace Star
{
	/// <summary>
	/// メニュー施設ごとの毎フレーム処理(TownObjHandleMenu)
	/// </summary>
	public abstract class ITownMenuAct
	{
		public abstract void UpdateMenu(TownObjHandleMenu phandle);
	}
}
