/*
 * Runs an object's event at once. RequestObjectAct builds the event action that matches the
 * target's event type and starts it with the target's parameters. UpdateMode then drives the
 * action until it ends, or until an interrupt that the action accepts cancels it.
 */
using UnityEngine;



namespace Star
{
	//オブジェクトイベント 捜索無しで実行される基本イベントユニットのリクエストのみを受け取って動く単体イベント.
	public class RoomCharaActObject : IRoomCharaAct
	{
		private ICharaRoomAction	m_EventAction;
		
		public RoomCharaActObject(){}

		//オブジェクトを指定してなんかする.
		public bool RequestObjectAct( RoomObjectCtrlChara pbase,IRoomObjectControll ptarget )
		{
			if( ptarget == null )	return false;
			// An event type with no matching action makes the request fail, and the character gets
			// no event.
			m_EventAction = RoomActionCreate.CreateEventAction(ptarget.GetEventType());
			if( m_EventAction == null )
			{
				return false;
			}
			RoomEventParameter cmd = new RoomEventParameter();
			ptarget.GetEventParameter(cmd);
			m_EventAction.RequestObjEventMode(ptarget,pbase,cmd);
			return true;
		}

		//更新.
		public override bool UpdateMode(  RoomObjectCtrlChara pbase )
		{
			bool flg = true;

			if( m_EventAction == null )
			{
				//万が一nullを返してきたら別の行動に入らない
				flg=false;
			}
			else
			{
				if(!m_EventAction.UpdateObjEventMode(pbase) )
				{
					m_EventAction.Release();
					m_EventAction = null;
					flg = false;
				}
				else if(pbase.IsIrqRequest())
				{
					// If the action accepts the cancel, it is released and ends. If not, the
					// pending interrupt command is dropped and the event goes on.
					if(m_EventAction.EventCancel(pbase,true))
					{
						m_EventAction.Release();
						m_EventAction = null;
						flg = false;
					}
					else
					{
						pbase.CancelEventCommand();
					}
				}
			}
			return flg;
		}

		public override bool CancelMode(  RoomObjectCtrlChara pbase ,bool fover)
		{
			// Cancels and releases whatever the cancel returns, and always reports success.
			if( m_EventAction != null )
			{
				m_EventAction.EventCancel( pbase,true );
				m_EventAction.Release();
				m_EventAction = null;
			}
			return true;
		}
	}
}
