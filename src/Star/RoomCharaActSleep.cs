/*
 * Sleep action. It asks the floor manager of floor 1 for a free object near the character's entry
 * point. If one is found, it starts a Sleep event action on it, with the action number in the
 * first of four table slots. UpdateMode and CancelMode follow the same run, interrupt and release
 * rules as RoomCharaActObject.
 */
using UnityEngine;


namespace Star
{
	//イベント待ち 捜索待ちを透過してから本イベントへ向かうタイプ.
	public class RoomCharaActSleep : IRoomCharaAct
	{
		private ICharaRoomAction	m_EventAction;
		
		public RoomCharaActSleep(){}

		//オブジェクトを指定してなんかする.
		public bool RequestSleep( RoomObjectCtrlChara pbase ,int factionno)
		{
			// The floor manager index is fixed at 1.
			IRoomObjectControll ptarget = pbase.GetBuilder().GetFloorManager(1).GetFreeObject(pbase,pbase.GetEntryPoint() );

			if( ptarget != null )
			{
				if( m_EventAction != null )
				{
					// A previous action is released only if it accepts the cancel; in either case
					// the field is replaced below.
					if( m_EventAction.EventCancel( pbase,true ) )
					{
						m_EventAction.Release();
						m_EventAction = null;
					}
				}
				m_EventAction = RoomActionCreate.CreateEventAction(eRoomObjectEventType.Sleep);
				if( m_EventAction == null )
				{
					return false;
				}
				RoomEventParameter cmd = new RoomEventParameter();
				cmd.m_Table = new int[4];
				// Only slot 0 is set; slots 1 to 3 stay 0.
				cmd.m_Table[0] = factionno;
			
				m_EventAction.RequestObjEventMode(ptarget,pbase,cmd);
			}
			// True only when a target was found and the Sleep action was created.
			return (ptarget!=null);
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
