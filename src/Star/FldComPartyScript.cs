/*
 * Queues party-related server requests and sends them one at a time through the net manager that
 * PlaySend registers it with. StackSendCmd either adds a code to an already queued batch command
 * of the same kind or appends a new command. It also keeps a static per-kind count of waiting
 * commands, which each command's callback lowers again. UpFunc is polled repeatedly: it sends the
 * head of m_Table and waits until the head's response callback clears m_Active. It then runs the
 * completion callback, drops the head and moves on, returning false once the queue is empty.
 */
using Galvitia;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star {
	public class FldComPartyScript : IFldNetComModule {
		public enum eCmd {
			ChangeState,
			ChangeSchedule,
			AddMember,
			RemoveMember,

			TouchItem,
			CallEvt,

			Max
		}
		
		public enum eStep {
			Check,
			ComEnd,
			ComCheck,
			End
		}

		/// <summary>
		/// Queue of pending commands. While m_Step is ComCheck, index 0 is the one in flight, and
		/// it is removed only after it goes inactive.
		/// </summary>
		public List<StackScriptCommand> m_Table;
		public eStep m_Step;
		public long m_SetUpManageID;

		public ComItemUpState m_UpUserData;

		/// <summary>
		/// Shared by every instance, so IsExistWaitCmd reports waiting commands of a kind across
		/// all party scripts. It counts commands, not codes: a code merged into an existing batch
		/// does not raise it.
		/// </summary>
		private static int[] m_CmdRefCount = new int[(int)eCmd.Max];

		public FldComPartyScript() : base(IFldNetComManager.Instance) {
			m_Table = new List<StackScriptCommand>();
			m_Step = eStep.Check;
		}

		public ComItemUpState GetUpItemState() {
			return m_UpUserData;
		}

		public static bool IsExistWaitCmd(eCmd cmd) {
			return (m_CmdRefCount[(int)cmd] > 0);
		}

		private void CmdIncCnt( eCmd cmd ) {
			m_CmdRefCount[(int)cmd]++;
		}

		#region Callback
		/// <summary>
		/// Each decrement wrapper runs after the caller's own callback in the command's delegate
		/// chain. It clamps at zero and warns, so the count never stays negative.
		/// </summary>
		private void CallbackCmdDecCnt_ChangeState(IFldNetComModule pmodule) {
			m_CmdRefCount[(int)eCmd.ChangeState]--;
			if( m_CmdRefCount[(int)eCmd.ChangeState] < 0 ) {
				m_CmdRefCount[(int)eCmd.ChangeState] = 0;
				Debug.LogWarning( "CmdRefCount became to minus "+eCmd.ChangeState );
			}
		}
		private void CallbackCmdDecCnt_ChangeSchedule(IFldNetComModule pmodule) {
			m_CmdRefCount[(int)eCmd.ChangeSchedule]--;
			if( m_CmdRefCount[(int)eCmd.ChangeSchedule] < 0 ) {
				m_CmdRefCount[(int)eCmd.ChangeSchedule] = 0;
				Debug.LogWarning( "CmdRefCount became to minus "+eCmd.ChangeSchedule );
			}
		}
		private void CallbackCmdDecCnt_AddMember(IFldNetComModule pmodule) {
			m_CmdRefCount[(int)eCmd.AddMember]--;
			if( m_CmdRefCount[(int)eCmd.AddMember] < 0 ) {
				m_CmdRefCount[(int)eCmd.AddMember] = 0;
				Debug.LogWarning( "CmdRefCount became to minus "+eCmd.AddMember );
			}
		}
		private void CallbackCmdDecCnt_RemoveMember(IFldNetComModule pmodule) {
			m_CmdRefCount[(int)eCmd.RemoveMember]--;
			if( m_CmdRefCount[(int)eCmd.RemoveMember] < 0 ) {
				m_CmdRefCount[(int)eCmd.RemoveMember] = 0;
				Debug.LogWarning( "CmdRefCount became to minus "+eCmd.RemoveMember );
			}
		}
		
		private void CallbackCmdDecCnt_TouchItem(IFldNetComModule pmodule) {
			m_CmdRefCount[(int)eCmd.TouchItem]--;
			if( m_CmdRefCount[(int)eCmd.TouchItem] < 0 ) {
				m_CmdRefCount[(int)eCmd.TouchItem] = 0;
				Debug.LogWarning( "CmdRefCount became to minus "+eCmd.TouchItem );
			}
		}
		#endregion

		/// <summary>
		/// When FindComCode merges the code into a queued batch, nothing else happens: pcallback is
		/// not attached and no count is raised. Otherwise a new command is built, given the chain
		/// pcallback then the kind's decrement wrapper, and appended to the queue.
		/// </summary>
		public void StackSendCmd(eCmd fcalc, long fkeycode, CallBack pcallback=null) {
			StackScriptCommand wcom = FindComCode( fcalc, fkeycode );

			CallBack wraper = null;
			if( wcom == null ) {
				switch( fcalc ) {
				case eCmd.ChangeState:
					wcom = new ChangeStateCom();
					wraper = new CallBack( CallbackCmdDecCnt_ChangeState );
					break;
				case eCmd.ChangeSchedule:
					wcom = new ChangeScheduleCom();
					wraper = new CallBack( CallbackCmdDecCnt_ChangeSchedule );
					break;
				case eCmd.AddMember:
					wcom = new AddMemberCom();
					wraper = new CallBack( CallbackCmdDecCnt_AddMember );
					break;
				case eCmd.RemoveMember:
					wcom = new RemoveMemberCom();
					wraper = new CallBack( CallbackCmdDecCnt_RemoveMember );
					break;

				case eCmd.TouchItem:
					wcom = new TouchItemCom();
					wraper = new CallBack( CallbackCmdDecCnt_TouchItem );
					break;
				// CallEvt gets no decrement wrapper, and because DummyEventCom refuses extra
				// codes, each such request queues its own entry.
				case eCmd.CallEvt:
					wcom = new DummyEventCom();
					break;
				}

				if( wcom != null ) {
					CmdIncCnt( fcalc );
					// m_NextStep records the kind so FindComCode can match later requests against
					// this command.
					wcom.m_NextStep = fcalc;
					wcom.AddCode( fkeycode );
					wcom.m_Callback = pcallback;
					wcom.m_Callback += wraper;
					m_Table.Add( wcom );
				}
			}
		}

		/// <summary>
		/// Returns the first queued command of this kind that accepts more codes, after already
		/// adding the code to it. A command already being sent at index 0 is skipped.
		/// </summary>
		private StackScriptCommand FindComCode(eCmd fcalc, long fkeycode) {
			{
				int a,i=m_Table.Count;
				for( a=(m_Step == eStep.ComCheck ? 1 : 0); a<i; a++ ) {
					if( m_Table[a].m_NextStep == fcalc ) {
						if( m_Table[a].IsAddCode() ) {
							m_Table[a].AddCode( fkeycode );
							return m_Table[a];
						}
					}
				}
			}
			return null;
		}
		
		public void PlaySend() {
			m_NetMng.AddModule( this );
		}

		/// <summary>
		/// Check sends the head and switches to ComCheck. ComCheck waits until the head's m_Active
		/// is cleared, invokes the inherited m_Callback with this module, removes the head and
		/// returns to Check. This keeps commands strictly in queue order, one at a time. An empty
		/// queue leads to End, and then to false.
		/// </summary>
		public override bool UpFunc() {
			bool bret = true;
			switch(m_Step) {
				case eStep.Check:
					if( m_Table.Count != 0 ) {
						m_Step = eStep.ComCheck;
						EntryCallback( m_Table[0].m_Callback );
						m_Table[0].MakeSendCom( this );
					} else {
						m_Step = eStep.End;
					}
					break;
				case eStep.ComCheck:
					if( !m_Table[0].m_Active ) {
						if( m_Callback != null ) {
							m_Callback( this );
						}
						m_Table.RemoveAt( 0 );
						m_Step = eStep.Check;
					}
					break;
				case eStep.End:
					bret = false;
					break;
			}
			return bret;
		}

		public class StackScriptCommand {
			public eCmd m_NextStep;
			public bool m_Active;

			public CallBack m_Callback;
			
			public StackScriptCommand() {}
			
			/// <summary>
			/// Clears m_Active immediately, so UpFunc removes such a command on its next ComCheck
			/// pass without anything being sent.
			/// </summary>
			public virtual void MakeSendCom(FldComPartyScript pbase) {
				m_Active = false;
			}
			
			public virtual void AddCode(long fkeycode) {}
			
			/// <summary>
			/// Returning false makes each request create a new queue entry. The batch subclasses
			/// return true to accept any number of codes.
			/// </summary>
			public virtual bool IsAddCode() {
				return false;
			}
		}

		public class ChangeStateCom : StackScriptCommand {
			private List<long> m_KeyCode = new List<long>();

			public ChangeStateCom() {}
			
			public override void AddCode(long fkeycode) {
				m_KeyCode.Add( fkeycode );
			}
			
			public override bool IsAddCode() {
				return true;
			}

			public override void MakeSendCom(FldComPartyScript pbase) {
				m_Active = true;
				
				FieldPartyAPISetAll wapi = new FieldPartyAPISetAll();
				wapi.fieldPartyMembers = new WWWTypes.PlayerFieldPartyMember[m_KeyCode.Count];
				// The target slot a is fixed before m_KeyCode[a++] runs: slot 0 gets built from
				// code 0, then a becomes 1, and so on, giving one member entry per code.
				for( int a=0; a<m_KeyCode.Count; wapi.fieldPartyMembers[a] = UserDataUtil.FieldChara.CreateRoomInChara(m_KeyCode[a++]));
				// m_Active stays true until CallbackStateChg runs, which holds this command at the
				// queue head meanwhile.
				pbase.m_NetMng.SendCom( wapi, CallbackStateChg );
			}
			
			private void CallbackStateChg( INetComHandle phandle ) {
				m_Active = false;
			}
		}
		
		
		public class AddMemberCom : StackScriptCommand {
			private List<long> m_KeyCode = new List<long>();
			
			public AddMemberCom() {}
			
			public override void AddCode(long fkeycode) {
				m_KeyCode.Add( fkeycode );
			}
			
			public override bool IsAddCode() {
				return true;
			}
			
			public override void MakeSendCom(FldComPartyScript pbase) {
				m_Active = true;
				
				FieldPartyAPIAddAll wapi = new FieldPartyAPIAddAll();
				wapi.fieldPartyMembers = new WWWTypes.PlayerFieldPartyMember[m_KeyCode.Count];
				for( int a=0; a<m_KeyCode.Count; wapi.fieldPartyMembers[a] = UserDataUtil.FieldChara.CreateRoomInChara(m_KeyCode[a++]));
				pbase.m_NetMng.SendCom( wapi, CallbackPartyAdd );
			}
			
			private void CallbackPartyAdd( INetComHandle phandle ) {
				FieldPartyMemberResponseTypes.AddAll wres = phandle.GetResponse() as FieldPartyMemberResponseTypes.AddAll;
				{
					UserFieldCharaData.RoomInCharaData wkeyc;
					for( int a=0; a<m_KeyCode.Count; a++) {
						wkeyc = UserDataUtil.FieldChara.GetRoomInChara(m_KeyCode[a]);
						// Ids are matched by position. With codes [7, 9] and response ids [100,
						// 101], character 7 gets ServerManageID 100 and character 9 gets 101.
						wkeyc.ServerManageID = wres.managedPartyMemberIds[a];
					}
				}
				m_Active = false;
			}
		}
		
		public class RemoveMemberCom : StackScriptCommand {
			private List<long> m_KeyCode = new List<long>();
			
			public RemoveMemberCom() {}
			
			public override void AddCode(long fkeycode) {
				m_KeyCode.Add( fkeycode );
			}
			
			public override bool IsAddCode() {
				return true;
			}
			
			public override void MakeSendCom(FldComPartyScript pbase) {
				m_Active = true;
				
				FieldPartyAPIRemoveAll wapi = new FieldPartyAPIRemoveAll();
				wapi.managedPartyMemberIds = new long[m_KeyCode.Count];
				// Here the codes are sent directly as managed party member ids, with no character
				// lookup.
				for( int a=0; a<m_KeyCode.Count; wapi.managedPartyMemberIds[a] = m_KeyCode[a++]);
				pbase.m_NetMng.SendCom( wapi, CallbackPartyRemove );
			}
			
			private void CallbackPartyRemove( INetComHandle phandle ) {
				m_Active = false;
			}
		}
		
		public class ChangeScheduleCom : StackScriptCommand {
			private List<long> m_KeyCode = new List<long>();
			
			public ChangeScheduleCom() {}
			
			public override void AddCode(long fkeycode) {
				m_KeyCode.Add( fkeycode );
			}
			
			public override bool IsAddCode() {
				return true;
			}
			
			public override void MakeSendCom(FldComPartyScript pbase) {
				m_Active = true;
				
				FieldPartyAPIChangeScheduleAll wapi = new FieldPartyAPIChangeScheduleAll();
				wapi.changeScheduleMembers = new WWWTypes.ChangeScheduleMember[m_KeyCode.Count];
				for( int a=0; a<m_KeyCode.Count; wapi.changeScheduleMembers[a] = UserDataUtil.FieldChara.CreateRoomInCharaSchedule(m_KeyCode[a++]));
				pbase.m_NetMng.SendCom( wapi, CallbackScheduleChg );
			}

			private void CallbackScheduleChg( INetComHandle phandle ) {
				m_Active = false;
			}
		}

		public class TouchItemCom : StackScriptCommand {
			private FldComPartyScript m_parent;

			private long	m_KeyCode;
			
			public TouchItemCom() {}
			
			public override void AddCode(long fkeycode) {
				m_KeyCode = fkeycode;
			}
			
			/// <summary>
			/// Returning false means every touch queues its own command holding a single code.
			/// </summary>
			public override bool IsAddCode() {
				return false;
			}

			public override void MakeSendCom(FldComPartyScript pbase) {
				m_Active = true;
				// Kept so the response callback can store its result on the owning script.
				m_parent = pbase;

				FieldPartyAPIItemUp wapi;
				UserFieldCharaData.RoomInCharaData wcp = UserDataUtil.FieldChara.GetRoomInChara(m_KeyCode);
				wapi = new FieldPartyAPIItemUp();
				// The member is identified by the ServerManageID that an AddMemberCom response
				// stored. The amount is fixed at 1 per touch.
				wapi.managedPartyMemberId = wcp.ServerManageID;
				wapi.touchItemResultNo = wcp.TouchItemResultNo;
				wapi.amount = 1;
				wapi.flag = wcp.Flags;
				pbase.m_NetMng.SendCom( wapi, CallbackPartyItemUp );
			}
			
			private void CallbackPartyItemUp( INetComHandle phandle ) {
				FieldPartyMemberResponseTypes.Itemup wres = phandle.GetResponse() as FieldPartyMemberResponseTypes.Itemup;

				// Each response replaces the previous state object, so GetUpItemState returns only
				// the latest result.
				m_parent.m_UpUserData = new ComItemUpState();
				m_parent.m_UpUserData.CalcPlayerDataNewParam( wres.player );
				
				m_parent.m_UpUserData.CalcPlayerItemNewParam( wres.itemSummary );
				m_parent.m_UpUserData.CalcNamedFriendShipNewParam( wres.managedNamedTypes );

				// The player data from the response is also written into the game's global user
				// data.
				APIUtility.wwwToUserData( wres.player, GameSystem.Inst.UserDataMng.UserData );

				m_Active = false;
			}
		}

		public class DummyEventCom : StackScriptCommand {
			public DummyEventCom() {}
			
			/// <summary>
			/// Sends nothing. Clearing m_Active lets UpFunc run this command's callbacks and remove
			/// it on the next update.
			/// </summary>
			public override void MakeSendCom(FldComPartyScript pbase) {
				m_Active = false;
			}
		}
	}
}
