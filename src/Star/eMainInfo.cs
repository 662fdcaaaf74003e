/*
 * The values are explicit and not contiguous: 2, 3 and 5.
 */
namespace Star
{
	/// <summary>ルームのメインへのコマンド番号(IMainComCommand.GetHashCode)</summary>
	public enum eMainInfo
	{
		RoomUI = 2,
		RoomDirty = 3,
		RoomEditStart = 5,
	}
}
