/*
 * Room UI command naming the UI category to open, with IDs and an object handle; its hash is
 * eMainInfo.RoomUI.
 */
using UnityEngine;

namespace Star
{
	public class RoomComUI : IMainComCommand
	{
		public eRoomUICategory m_OpenUI;

		public long m_ManageID;
        public int m_CharaID;
		public IRoomObjectControll m_SelectHandle;

		public override int GetHashCode()
		{
			return ((int)eMainInfo.RoomUI);
		}
	}
}
