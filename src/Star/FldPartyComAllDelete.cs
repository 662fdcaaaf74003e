/*
 * Deletes every field party member on the server by fetching the member list, then sending one
 * remove request carrying all their managed ids. UpFunc drives this in order. GetState sends the
 * fetch and moves to WaitCheck. CallbackSetUp copies the ids into m_Table and moves to DeleteUp,
 * which sends the removal. CallbackDeleteUp then sets End, and after that UpFunc returns false.
 */
using UnityEngine;

namespace Star {
	public class FldPartyComAllDelete : IFldNetComModule {
		public enum eStep {
			GetState,
			WaitCheck,
			DeleteUp,
			SetUpCheck,

			GetObjState,
			DeleteObjUp,
			
			End,
		}

		/// <summary>
		/// Starts at GetState, the enum's zero value, so the first update sends the fetch.
		/// </summary>
		private eStep m_Step;
		private long[] m_Table;
		private int m_DelStep;
		
		public FldPartyComAllDelete() : base(IFldNetComManager.Instance) {
		}
		
		public void PlaySend() {
			m_NetMng.AddModule( this );
		}

		public bool SetUp() {
			FieldPartyAPIGetAll wapi = new FieldPartyAPIGetAll();
			m_NetMng.SendCom( wapi, CallbackSetUp );
			return true;
		}

		private void CallbackSetUp( INetComHandle phandle ) {
			FieldPartyMemberResponseTypes.GetAll wres = phandle.GetResponse() as FieldPartyMemberResponseTypes.GetAll;
			// If the response is not a GetAll, m_Step stays WaitCheck and UpFunc keeps waiting.
			if( wres != null ) {
				m_Table = new long[wres.fieldPartyMembers.Length];
				for( int a=0; a<wres.fieldPartyMembers.Length; a++) {
					m_Table[a] = wres.fieldPartyMembers[a].managedPartyMemberId;
				}
				m_Step = eStep.DeleteUp;
			}
		}

		public bool SetUpObjList() {
			RoomComAPIObjGetAll wapi = new RoomComAPIObjGetAll();
			m_NetMng.SendCom( wapi, CallbackObjSetUp );
			return true;
		}

		private void CallbackObjSetUp( INetComHandle phandle ) {
			RoomObjectResponseTypes.GetAll wres = phandle.GetResponse() as RoomObjectResponseTypes.GetAll;
			if( wres != null ) {
				m_Table = new long[wres.managedRoomObjects.Length];
				for( int a=0; a<wres.managedRoomObjects.Length; a++) {
					m_Table[a] = wres.managedRoomObjects[a].managedRoomObjectId;
				}
				m_Step = eStep.DeleteObjUp;
			}
		}

		public override bool UpFunc() {
			bool bret = true;
			switch(m_Step) {
				case eStep.GetState:
					SetUp();
					m_Step = eStep.WaitCheck;
					break;
				case eStep.WaitCheck:
					break;
				// Entering SetUpCheck makes later updates match no case, so the module keeps
				// running until the delete callback sets End.
				case eStep.DeleteUp:
					m_Step = eStep.SetUpCheck;
					if( !DefaultDeleteManage() ) {
						m_Step = eStep.End;
					}
					break;
					
				case eStep.End:
					bret = false;
					break;
			}
			return bret;
		}
		public bool DefaultDeleteManage() {
			FieldPartyAPIRemoveAll wapi = new FieldPartyAPIRemoveAll();
			wapi.managedPartyMemberIds = new long[m_Table.Length];
			// Copies each fetched id into the request in order; an empty member list sends an
			// empty array.
			for( int a=0; a<m_Table.Length; wapi.managedPartyMemberIds[a] = m_Table[a++]);

			++m_DelStep;

			m_NetMng.SendCom( wapi, CallbackDeleteUp );
			return true;
		}

		private void CallbackDeleteUp( INetComHandle phandle ) {
			// Moving to End lets the next update finish the module.
			m_Step = eStep.End;
		}
	}
}
