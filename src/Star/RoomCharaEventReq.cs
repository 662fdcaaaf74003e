/*
 * Holds one character's pending action request: a command handle plus flags for an outside
 * request, an interrupt and debug use. The request methods set the command and raise the
 * interrupt. CancelEventCommand clears all three unless the active command is locked.
 */
using UnityEngine;


namespace Star
{
	//キャラアクションイベントリクエストのための構造体.
	public class RoomCharaEventReq
	{
		public bool m_CommandSend;									//外部からイベント要請.
		public bool m_IrqRequest;									//割り込みフラグ 次回モーション到達時に割り込む.
		public bool	m_DebugStop;									//デバッグ処理を通ったか.
		public RoomActionCommand	m_ActiveEventCmd;				//外部から呼ばれるコマンドのハンドル.

		public RoomCharaEventReq()
		{
		}

		public bool IsIrqRequest()
		{
			return m_IrqRequest;
		}

		public RoomActionCommand GetCommand()
		{
			return m_ActiveEventCmd;
		}

		public void ClrCommand()
		{
			m_ActiveEventCmd = null;
			m_CommandSend = false;
		}
		public void ClearReq()
		{
			// Clears only the interrupt flag; the command and the send flag stay.
			m_IrqRequest = false;
		}

		public bool IsDebugMode()
		{
			return m_DebugStop;
		}

		public void CancelEventCommand()
		{
			//端に移動中でコマンドがロックされている上
			if( m_ActiveEventCmd == null || !m_ActiveEventCmd.m_Lock )
			{
				// Skipped when the active command has m_Lock set, so a locked command survives the
				// cancel.
				m_CommandSend = false;
				m_ActiveEventCmd = null;
				m_IrqRequest = false;
			}
		}

		public void RequestDebugCommand( RoomActionCommand pcmd )
		{
			m_ActiveEventCmd = pcmd;
			m_CommandSend = true;
			m_IrqRequest = true;
			// m_DebugStop is never cleared in this class once set.
			m_DebugStop = true;
		}

		public void RequestIrqCommand( RoomActionCommand pcmd )
		{
			m_ActiveEventCmd = pcmd;
			m_CommandSend = true;
			m_IrqRequest = true;
		}
	}
}
