/*
 * Room action popup command carrying a character manage ID and category, hashed as
 * eMainInfo.RoomDirty.
 */
namespace Star
{
	/*!
	 @brief コマンド＞メインコマンド＞部屋用＞アクションポップアップ
	 */
	public class RoomComActionPopup : IMainComCommand
	{
		public long m_CharaManageID;
		public UI.Room.RoomGreet.eCategory m_CategoryID;

		public override int GetHashCode()
		{
			return ((int)eMainInfo.RoomDirty);
		}
	}
}
