/*
 * Fieldless room command whose hash is always eMainInfo.RoomEditStart.
 */
namespace Star
{
	/*!
	@brief コマンド＞メインコマンド＞部屋用＞編集モード開始
	*/
	public class RoomComEditMode : IMainComCommand
	{

		public override int GetHashCode()
		{
			return ((int)eMainInfo.RoomEditStart);
		}
	}
}
