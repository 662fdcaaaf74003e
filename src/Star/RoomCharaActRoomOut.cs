/*
 * Leaving action: plays Idle, then deletes the character on its first update. It keeps returning
 * true afterwards, and CancelMode refuses to cancel it.
 */
using UnityEngine;


namespace Star
{
	//ルームから立ち去る.
	public class RoomCharaActRoomOut : IRoomCharaAct
	{
		private bool	m_DeadUp;		//死亡フラグ.

		public RoomCharaActRoomOut(){}

		public void RequestRoomOut( RoomObjectCtrlChara pbase ,int factionno)
		{
			pbase.PlayMotion(RoomDefine.eAnim.Idle,WrapMode.Loop);
		}

		//消す.
		public override bool UpdateMode(  RoomObjectCtrlChara pbase )
		{
			// m_DeadUp limits CharaDelete to one call per instance.
			if( !m_DeadUp)
			{
				pbase.CharaDelete();
			}
			m_DeadUp = true;
			return true;
		}

		//キャンセル.
		public override bool CancelMode(  RoomObjectCtrlChara pbase ,bool fover)
		{
			return false;
		}
	}
}
