/*
 * Contract for a character's event on a room object: request it with the target, owner and
 * parameters, update it each frame until it returns false, then cancel or release it.
 */
namespace Star
{
	/// <summary>
	/// キャラが部屋のオブジェクトに対して行うイベント動作
	/// </summary>
	public interface ICharaRoomAction
	{
		void RequestObjEventMode(IRoomObjectControll roomObjHndl, RoomObjectCtrlChara pOwner, RoomEventParameter psetup);

		/// <summary>falseで終了</summary>
		bool UpdateObjEventMode(RoomObjectCtrlChara hbase);

		/// <summary>trueで中断できた</summary>
		bool EventCancel(RoomObjectCtrlChara hbase, bool fcancel);

		void Release();
	}
}
