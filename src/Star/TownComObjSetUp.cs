/*
 * Makes sure the player owns every default town facility. It fetches the facility list, indexes it
 * with WWWComUtil.SetTownObjectListKey and compares it with the default-object database. Each
 * entry with category 0 and wake-up 0 that the server list lacks becomes a DefaultSetUpQue. The
 * queue is worked one entry at a time: the facility is added on the server, recorded locally,
 * given its build point and open state, and then sent a level-up. m_ListUp marks when that chain
 * ends or the add fails. UpFunc polls the head entry and starts the next one once the head reports
 * done.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	public class TownComObjSetUp : IFldNetComModule
	{
		public enum eStep{
			GetState = 0,
			WaitCheck,
			DefaultObjUp,
			SetUpCheck,
			End,
		};

		/// <summary>
		/// Holds one missing default facility and runs its chain of add, build-point and level-up
		/// requests through callbacks; m_ListUp is the flag that TownComObjSetUp polls.
		/// </summary>
		public class DefaultSetUpQue
		{
			public long   m_ManageID;
			public int    m_ObjID;
			public bool   m_ListUp;
			public bool   m_Type;
			
			private IFldNetComManager m_Manager;

			public DefaultSetUpQue( int fobjid, bool ftype ){
				m_ObjID = fobjid;
				m_Type = ftype;
			}

			public void SendUp( IFldNetComManager pmanager ){
				m_Manager = pmanager;
				TownComAPIObjAdd api = new TownComAPIObjAdd();

				api.facilityId	= m_ObjID.ToString();
				api.amount		= "1";

				pmanager.SendCom( api, CallbackDefaultAdd );
			}

			public void CallbackDefaultAdd( INetComHandle phandle ){
				TownFacilityResponseTypes.Add data = phandle.GetResponse() as TownFacilityResponseTypes.Add;

				// The returned ID string must parse as a long. Otherwise, or when the response is
				// null, SetConnect(true) is called and the entry is marked done, so the queue
				// still advances.
				if( ( data != null )&&( long.TryParse( data.managedTownFacilityIds, out m_ManageID ) ) ){
					UserTownObjectData obj = new UserTownObjectData( m_ObjID, m_ManageID );
					if( m_Type ){
						obj.BuildPoint = TownUtility.MakeMenuPointID( m_ObjID );
					}
					obj.OpenState = UserTownObjectData.eOpenState.Open;
					obj.Lv = 1;

					// The object is stored locally before the next request, so
					// CallbackDefaultParamUp can look it up again by m_ManageID.
					UserDataUtil.TownObjData.Add( obj );
					
					TownComAPIObjbuildPointSet bapi = new TownComAPIObjbuildPointSet();
					bapi.managedTownFacilityId	= m_ManageID;
					bapi.buildPointIndex		= obj.BuildPoint;
					bapi.openState				= (int)obj.OpenState;
					m_Manager.SendCom( bapi, CallbackDefaultParamUp );				
				}else{
					UserTownObjectData.SetConnect( true );
					m_ListUp = true;
				}
			}

			public void CallbackDefaultParamUp( INetComHandle phandle ){
				UserTownObjectData obj = UserTownUtil.GetTownObjData( m_ManageID );

				TownComAPIObjLeveUp lapi = new TownComAPIObjLeveUp();
				lapi.managedTownFacilityId	= m_ManageID;
				// Sends level 1, the level that was just set locally when the facility was added.
				lapi.nextLevel				= obj.Lv;
				lapi.openState				= (int)obj.OpenState;
				m_Manager.SendCom( lapi, CallbackDefaultLevelUp );
			}	
			
			public void CallbackDefaultLevelUp( INetComHandle phandle ){
				m_ListUp = true;
			}	
		};
		
		private eStep m_Step;
		private List<DefaultSetUpQue> m_SendQue;

		public TownComObjSetUp() : base(IFldNetComManager.Instance)
		{
			m_Step = eStep.GetState;
		}

		public bool SetUp()
		{
			TownComAPIObjGetAll api = new TownComAPIObjGetAll();

			m_NetMng.SendCom( api, CallbackSetUp );
			return true;
		}

		public bool DefaultObjAdd()
		{
			// Only the head entry is sent; it stays in the list until SetUpCheck sees its m_ListUp
			// flag and removes it.
			if( ( m_SendQue != null )&&( m_SendQue.Count > 0 ) ){
				DefaultSetUpQue que = m_SendQue[0];

				que.SendUp( m_NetMng );
				return true;
			}

			return false;
		}

		public override bool UpFunc()
		{
			bool bret = true;

			switch( m_Step )
			{
				case eStep.GetState:
					SetUp();
					m_Step = eStep.WaitCheck;
					break;

				case eStep.WaitCheck:
					break;

				case eStep.DefaultObjUp:
					if( DefaultObjAdd() ){
						m_Step = eStep.SetUpCheck;
					}else{
						m_Step = eStep.End;
					}
					break;

				case eStep.SetUpCheck:
					// Until the head's callback chain finishes, this step does nothing and is
					// retried on the next poll.
					if( m_SendQue[0].m_ListUp ){
						m_SendQue.RemoveAt(0);
						if( DefaultObjAdd() ){
							m_Step = eStep.SetUpCheck;
						}else{
							m_Step = eStep.End;
						}
					}
					break;

				case eStep.End:
					bret = false;
					break;
			}

			return bret;
		}

		private void CallbackSetUp( INetComHandle phandle )
		{
			TownFacilityResponseTypes.GetAll data = phandle.GetResponse() as TownFacilityResponseTypes.GetAll;

			if( data != null ){
				WWWComUtil.SetTownObjectListKey( data.managedTownFacilities );//ManageIDをObjIDから引けるように修正しとく、
				if( CheckDefaultSetUpData( data ) == true ){
					m_Step = eStep.End;
				}else{
					m_Step = eStep.DefaultObjUp;
				}
			}
		}

		/// <summary>
		/// Returns true when no default facility is missing; otherwise it queues the missing ones
		/// and returns false. For example, if the database lists default objects 10 and 20 and the
		/// server has only 10, one entry for 20 is queued. The entry's flag is set from m_Type,
		/// where 0 gives false and any other value gives true.
		/// </summary>
		private bool CheckDefaultSetUpData( TownFacilityResponseTypes.GetAll pres )
		{
			DefaultObjectListDB pdb = FldDefaultObjectUtil.GetDB();

			bool bret = true;

			for( int ii = 0; ii < pdb.m_Params.Length; ii++ ){
				if( ( pdb.m_Params[ii].m_Category == 0 )&&
					( pdb.m_Params[ii].m_WakeUp == 0 ) ){
					// 1 means not found on the server; it drops to 0 at the first matching
					// facilityId.
					int ifind =1;
					for( int jj = 0; jj < pres.managedTownFacilities.Length; jj++ ){
						if( pdb.m_Params[ii].m_ObjectNo == pres.managedTownFacilities[jj].facilityId ){
							ifind = 0;
							break;
						}
					}
					if( ifind != 0 ){
						if( m_SendQue == null ){
							m_SendQue = new List<DefaultSetUpQue>();
						}
						if( pdb.m_Params[ii].m_Type == 0 ){
							m_SendQue.Add( new DefaultSetUpQue( pdb.m_Params[ii].m_ObjectNo, false ) );
						}else{
							m_SendQue.Add( new DefaultSetUpQue( pdb.m_Params[ii].m_ObjectNo, true ) );
						}
						bret = false;
					}
				}
			}

			return bret;
		}
	}
}
