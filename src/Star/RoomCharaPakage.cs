/*
 * Keeps one room character in step with its field schedule. RoomCharaPakage queues target states,
 * each with an optional RoomActionCommand, into a small first-in-first-out stack queue; schedule
 * callbacks and sleep or wake requests fill it. UpdatePakage then works through it at most one
 * entry per call while it builds, links and removes the character model and its room object.
 * Queued changes take effect only while something keeps calling UpdatePakage.
 * RoomFriendCharaManager keeps a growable table of RoomCharaModels for a friend's room, fills it
 * from the list held by RoomFriendFieldCharaIO, and advances every non-null entry on each update.
 */
using Star.UI.Room;
using Star.UI.Tutorial;

namespace Star
{
	// キャラ管理とUIの一体化処理SubSystem化はしてない
	public class RoomCharaPakage
	{
		/// <summary>
		/// One queued request: the state UpdatePakage should move to, plus the room command to send
		/// when that happens.
		/// </summary>
		private class StackActCommand
		{
			public RoomCharaPakage.eState	m_StackState;
			/// <summary>
			/// Null when the request was queued with eActionCode.Non, so no room command is sent
			/// for it.
			/// </summary>
			public RoomActionCommand	m_SetUpCmd;
		}

		// キャラクターモデルに関するメンバー変数
		public long				m_ManageID;
		public int				m_RoomID;
		public int				m_AccessKey;
		/// <summary>
		/// Read from the character parameters in the constructor and passed to AttachSortObject in
		/// BuildLink as the draw sort priority.
		/// </summary>
		public eCharaNamedType	m_Named;
		/// <summary>
		/// True when FieldMapManager had schedule state for this ID at construction; BuildLink then
		/// takes the sleeping or idle pose from that schedule.
		/// </summary>
		private bool			m_IsSchedule;
		/// <summary>
		/// Set to 0 in the constructor and not changed in this class, so BuildLink places the
		/// character using floor 0's grid.
		/// </summary>
		private int				m_FloorID;
		public CharacterHandler	m_Handle;
		public RoomObjectCtrlChara	m_RoomObj;
		
		// 変更情報の保存
		// キャラ描画のStack処理状態割り当て
		private RoomCharaManager	m_Manager;
		/// <summary>
		/// Fixed-size FIFO: index 0 is the head, m_StackQueNum counts the filled slots, and slots
		/// at or beyond that count are null or stale.
		/// </summary>
		private	RoomCharaPakage.StackActCommand[] m_StackQue;
		private	short		m_StackQueNum;
		/// <summary>
		/// Capacity of m_StackQue; StackActCmd drops any push made while four entries are already
		/// waiting.
		/// </summary>
		private short	STACK_QUE_MAX = 4;
		
		// 処理状態を記録
		private RoomCharaPakage.eState	m_State;
		private RoomCharaPakage.eState	m_SleepKick;

		/// <summary>
		/// Main path is Non, SetUp, SetUpWait, Update; Sleep and WakeUp branch off Update, and End
		/// returns to Non.
		/// </summary>
		private	enum eState
		{
			Non = 0,		//!<リストに乗っているだけ
			SetUp,			//!<描画準備
			SetUpWait,		//!<描画セットアップ待ち
			Update,			//!<描画中
			Sleep,			//!<寝室への帰宅中
			WakeUp,			//!<Idleへの起床中
			End,			//!<処理終了
		};
		
		// 初期化
		public RoomCharaPakage(
			long fmngid, 
			int froomid, 
			RoomCharaManager pmanager
		){
			m_Manager =	pmanager;
			m_Handle = null;
			m_ManageID = fmngid;
			m_RoomID = froomid;
			m_IsSchedule = false;
			m_RoomObj = null;
			m_State = eState.Non;
			m_FloorID = 0;

			m_StackQue = new RoomCharaPakage.StackActCommand[STACK_QUE_MAX];
			m_StackQueNum = 0;
			
			// Registering the feedback callback here lets later schedule stay changes reach
			// FeedBackCharaCallBack, which fills the stack queue.
			FieldObjHandleChara tscd = FieldMapManager.GetCharaState( m_ManageID );
			m_Named = eCharaNamedType.None;
			if( tscd != null ){
				tscd.LinkFeedBackCall( new FeedBackCharaCallBack( FeedBackCharaCallBack ) );
				m_IsSchedule = true;
			}

			{	//!< 特別処理要素に対する追加処理

				//!< キャラクターの表示優先順処理を入れてみる
				m_Named = ( eCharaNamedType )UserCharaUtil.GetCharaParam(m_ManageID).m_NamedType;
			}
		}

		public bool IsScheduleChara()
		{
			return m_IsSchedule;
		}
		
		public bool IsRoomIn()
		{
			// True in every state except Non, including SetUp and End.
			return ( m_State == eState.Non )? false : true;
		}

		public void AttachObjectHandle( CharacterHandler fhandle, RoomObjectCtrlChara proomobj )
		{
			m_Handle = fhandle;
			m_RoomObj = proomobj;
			// Skips SetUp, so the next UpdatePakage call waits for preparation and then runs
			// BuildLink.
			m_State = eState.SetUpWait;
		}

		public void SetUpRoomCharaObject( CharacterParam fsetup, int fresid, UnityEngine.Transform parent )
		{
			CharacterHandler tcharah;	
			// キャラクターハンドル生成
			tcharah = GameSystem.Inst.CharaMng.InstantiateCharacter(
				fsetup,
				null,
				null,
				eCharaResourceType.Player,
				fresid,
				CharacterDefine.eMode.Room,
				true,
				CharacterDefine.eFriendType.None,
				("CHARA_" + m_ManageID),
				parent
			);

			if( tcharah != null ){
				tcharah.Prepare();
				// Parks the new model far away until SetFreePosition in BuildLink moves it onto a
				// free grid tile.
				tcharah.CacheTransform.localPosition = new UnityEngine.Vector3( -10000.0f, -10000.0f, -10000.0f );

				RoomObjectCtrlChara proom;
				proom = ( RoomObjectCtrlChara )RoomObjectControllCreate.CreateCharaObject( tcharah.gameObject );
				proom.SetManageID( m_ManageID );
				// Runs only if instantiation succeeded; otherwise m_Handle stays null and the
				// SetUp step tries again on the next call.
				AttachObjectHandle( tcharah, proom );
			}
		}
		
        public bool IsPreparing()
        {
            bool ret = false;

            if (m_Handle != null)
            {
				// False when no model exists yet, so IsBuild does not wait on characters that have
				// not started building.
				ret = m_Handle.IsPreparing();
            }

            return ret;
        }

		public void UpdatePakage( RoomBuilder pbuilder )
		{
			RoomCharaPakage.StackActCommand tstack;
			
			// One step of the state machine per call; the caller must call this repeatedly,
			// because a queued change needs several calls (for example Non, then SetUp, then
			// SetUpWait, then BuildLink).
			switch(m_State){
			case eState.Non:
				// StackCmd処理
				if( IsStackActCmd() == true ){
					// Copies the head's state but leaves the entry queued; BuildLink dequeues it
					// later and sends its command.
					tstack = GetStackQue();
					m_State = tstack.m_StackState;
				}
				break;
			case eState.SetUp:
				// 描画構築
				SetUpRoomCharaObject(UserCharaUtil.GetCharaData(m_ManageID).Param, UserCharaUtil.GetCharaParam(m_ManageID).m_ResourceID, pbuilder.CacheTransform );
				// SetUpRoomCharaObject already sets SetUpWait through AttachObjectHandle; this
				// repeats it, and a null handle keeps the state at SetUp for a retry.
				if( m_Handle != null ){
					m_State = eState.SetUpWait;
				}
				break;
			case eState.SetUpWait:
				// 描画構築完了待ち
				if( m_Handle.IsPreparing() == true ){
					break;
				}
				
				// BuildLink moves the state to Update or Sleep and consumes the head entry queued
				// with SetUp.
				BuildLink( pbuilder );
				break;
			case eState.Update:
			case eState.WakeUp:
				// StackCmd処理
				if( IsStackActCmd() == true ){
					tstack = GetStackQue();
					// CheckStateChange switches state and forwards the entry's command; SetNextQue
					// then removes that entry.
					CheckStateChange( tstack.m_StackState, tstack );
					SetNextQue();
				}
				break;
			case eState.Sleep:
				// StackCmd処理
				if( IsStackActCmd() == true ){
					tstack = GetStackQue();
					CheckStateChange( tstack.m_StackState, tstack );
					SetNextQue();

					// 処理中に状態更新を行ったためSleep終了
					if( m_State != eState.Sleep ){
						// The dequeued entry moved the character out of Sleep, so the manager's
						// sleep-floor mark for this ID is cleared.
						m_Manager.ClrSleepFloor( m_ManageID, true );
					}
				}
				break;
			case eState.End:
				// 描画削除待ち
				if( m_RoomObj != null ){

					// By now the End entry has been dequeued, so the head read below is whatever
					// was queued after it.
					m_RoomObj.SetObjectLinkCut();
		
					// StackCmd処理
					tstack = GetStackQue();
					if( tstack != null ){
						// Whatever state is set here is replaced by Non below; the head stays
						// queued, so the Non case picks it up again on a later call.
						m_State = tstack.m_StackState;

						// 続けて再度Roomに出現
						if( tstack.m_SetUpCmd != null ){
							m_RoomObj.RequestIrqCommand( tstack.m_SetUpCmd );
						}
					}
					m_RoomObj.UpdateObj();
					
					if( m_RoomObj != null ){
						m_RoomObj.ReleaseEntry();
					}
				}

				// Dropping the room object reference makes a later SetUp build a fresh model and
				// room object.
				m_RoomObj = null;
				m_State = eState.Non;
				break;
			}
		}

		private void CheckStateChange( eState fstate, StackActCommand pque )
		{
			switch( fstate ){
			case eState.Non:
				break;
			case eState.SetUp:
				break;
			case eState.SetUpWait:
				break;
			case eState.Update:
				break;
			case eState.WakeUp:
				break;
			case eState.Sleep:
				// Entering Sleep also triggers the manager's sleep greeting check for this
				// character.
				m_Manager.CheckAction( RoomGreet.eCategory.Sleep, m_ManageID );
				break;
			case eState.End:
				break;
			}

			// オブジェクト処理連携
			if( pque.m_SetUpCmd != null ){
				if( m_RoomObj != null ){
					m_RoomObj.RequestIrqCommand( pque.m_SetUpCmd );
				}
			}
			// The state changes only after the command has been forwarded, and it changes even
			// when no room object exists.
			m_State = fstate;
		}

		public bool IsScheduleOfRoom()
		{
			FieldObjHandleChara tchunit = FieldMapManager.GetCharaState(m_ManageID);
			bool ret = false;
			if( tchunit != null ){
				// Returns false when FieldMapManager has no state for this ID.
				switch( tchunit.GetStayScene() ){
				case eCharaStay.Room:
				case eCharaStay.Sleep:
					ret = true;
					break;
				case eCharaStay.Content:
				case eCharaStay.Buf:
				case eCharaStay.Menu:
					// Content, Buf and Menu count as being in the room only when the stay has no
					// building ID (-1).
					if( tchunit.GetStayBuildMngID() == -1 ){
						ret = true;	//!<ユーザスケジュールないをRoom滞在に切り替える
					}
					break;
				}
			}
			return ret;
		}

		public void Clear( RoomBuilder pbuilder )
		{
			// A character cleared while asleep gives up its sleep-floor mark; the stack queue is
			// not emptied here.
			if( ( m_Manager != null )&&( m_State == eState.Sleep ) ){
				m_Manager.ClrSleepFloor( m_ManageID, true );
			}

			if( m_RoomObj != null )
			{
				m_RoomObj.AbortObjEventMode();
				m_RoomObj.ReleaseObj();
			}

			if( m_Handle != null )
			{
				GameSystem.Inst.CharaMng.DestroyChara(m_Handle);
			}

			m_Handle = null;
			m_RoomObj = null;
			// Back to Non, so IsRoomIn turns false and a later SetUp entry rebuilds the character.
			m_State = eState.Non;
		}

		public void BuildLink( RoomBuilder pbuilder )
		{
			// カートン状態を初期化
			if( m_RoomObj != null )
			{
				m_RoomObj.LinkManager( pbuilder, m_Manager );
				m_RoomObj.Setup( m_Handle );
				// m_Named sets the sort priority, so named characters take their draw order from
				// their parameter value.
				pbuilder.AttachSortObject( m_RoomObj, (int)m_Named );

				AttachCharaHud( pbuilder.GetHUDObject() );
				// Places the character on a free grid point before the schedule branch below, so
				// both Sleep and Update start from a valid tile.
				SetFreePosition( pbuilder.GetGridStatus(m_FloorID), pbuilder );

				if( m_IsSchedule == true ){
					FieldObjHandleChara tscd = FieldMapManager.GetCharaState(m_ManageID);
					// A character already asleep in its schedule starts in Sleep and marks its
					// sleep floor instead of idling.
					if( tscd.GetStayScene() == eCharaStay.Sleep ){
						m_Manager.SetSleepFloor( m_ManageID, true );
						m_State = eState.Sleep;
						m_RoomObj.RequestSleep( 2 );
					}else{
						m_RoomObj.RequestIdleMode( 0.0f );
						m_State = eState.Update;
					}
				}else{
					m_State = eState.Update;
				}
				
				// StackCmd処理
				RoomCharaPakage.StackActCommand tstack = GetStackQue();
				if( tstack != null ){
					if( tstack.m_SetUpCmd != null ){
						m_RoomObj.RequestIrqCommand( tstack.m_SetUpCmd );
					}
					SetNextQue();
				}
			}
		}

		private void SetFreePosition( RoomGridState pgrid, RoomBuilder pbuilder )
		{
			if( m_RoomObj != null )
			{
				UnityEngine.Vector2 tgridpos;
				// The free grid point is used three ways: to initialise the object, to set its
				// tile position, and to set the grid it stands on.
				tgridpos = pgrid.CalcFreeMovePoint();
				m_RoomObj.Initialize( (int)tgridpos.x, (int)tgridpos.y );
				UnityEngine.Vector2 tpos = RoomUtility.GridToTilePos( tgridpos.x, tgridpos.y );
				m_RoomObj.SetCurrentPos( 
					new UnityEngine.Vector3( tpos.x, tpos.y, 0.0f ),
					(int)tgridpos.x, (int)tgridpos.y
					);
				// BuildLink may replace this idle request with a sleep request or with an idle
				// delay of zero.
				m_RoomObj.RequestIdleMode( 1.0f );
			}
		}
		
		// フキダシオブジェクト生成
		public void AttachCharaHud( UnityEngine.GameObject phudobj )
		{
			UnityEngine.GameObject tplaneobj;
			// Each character gets its own copy of the HUD template, switched active because the
			// template itself may be inactive.
			tplaneobj = ( UnityEngine.GameObject )UnityEngine.Object.Instantiate( phudobj );
			tplaneobj.SetActive( true );
			m_RoomObj.AttachHud( tplaneobj.GetComponent< RoomCharaHud >() );
		}
	
		// コールバックで呼ばせる
		public void FeedBackCharaCallBack( eCallBackType ftype, FieldObjHandleChara punit )
		{
			// Only StayChange events act here. Each branch checks m_State as it is now, not the
			// queued states, and pushes entries that UpdatePakage applies in order later.
			if( ftype == eCallBackType.StayChange ){
				switch( punit.GetStayScene() ){
				case eCharaStay.Sleep:
					if( m_State != eState.Sleep ){

						// 初入室時に帰宅発生させる
						if( m_State == eState.Non ){
							// A character not yet in the room is first queued for SetUp, so the
							// Sleep entry below runs after it is built.
							StackActCmd( eState.SetUp, RoomActionCommand.eActionCode.Non );
							m_Manager.CheckAction( RoomGreet.eCategory.GoHome, m_ManageID );	//!<帰宅演出発生
							m_Manager.AddScheduleCharacter( m_ManageID );	// スケジュールキャラ登録
						}
				
						// 起床状態のリセットを行って睡眠に戻す
						if( m_RoomObj != null ){
							m_RoomObj.SetWakeUpAction( false );
						}

						// 睡眠状態の挿入
						m_Manager.SetSleepFloor( m_ManageID, true );
						// Example from Non: the queue becomes SetUp then Sleep, and UpdatePakage
						// builds the character before putting it to sleep.
						StackActCmd( eState.Sleep, RoomActionCommand.eActionCode.Sleep );
					}
					break;
				case eCharaStay.Content:
					// 起床初期化
					if( ( m_State == eState.Sleep ) ){
						if( m_RoomObj != null ){
							m_RoomObj.SetWakeUpAction( true );
						}
						// A sleeping character queues WakeUp and then, because its state is still
						// Sleep rather than Non, also the End entry below.
						StackActCmd( eState.WakeUp, RoomActionCommand.eActionCode.Non );
						m_Manager.CheckAction( RoomGreet.eCategory.WakeUp, m_ManageID );
					}
					
					// 去る
					if( m_State != eState.Non ){
						// Queues removal with a locked Erase command keyed 2003; the GoTown
						// greeting check runs at queue time, not when End is reached.
						StackActCmd( eState.End, RoomActionCommand.eActionCode.Erase, 2003, true );
						m_Manager.CheckAction( RoomGreet.eCategory.GoTown, m_ManageID );
					}
					break;
				case eCharaStay.Buf:
					// 起床初期化
					if( ( m_State == eState.Sleep ) ){
						if( m_RoomObj != null ){
							m_RoomObj.SetWakeUpAction( true );
						}
						StackActCmd( eState.WakeUp, RoomActionCommand.eActionCode.Non );
						m_Manager.CheckAction( RoomGreet.eCategory.WakeUp, m_ManageID );
					}
					
					// 去る
					if( m_State != eState.Non ){
						StackActCmd( eState.End, RoomActionCommand.eActionCode.Erase, 2003, true );
						m_Manager.CheckAction( RoomGreet.eCategory.GoTown, m_ManageID );
					}
					break;
				case eCharaStay.Room: 
					// 起床初期化
					if( ( m_State == eState.Sleep ) ){
						if( m_RoomObj != null ){
							m_RoomObj.SetWakeUpAction( true );
						}
						// A sleeping character only wakes here; a character not in the room is
						// queued to be built and registered as a schedule character.
						StackActCmd( eState.WakeUp, RoomActionCommand.eActionCode.Non );
						m_Manager.CheckAction( RoomGreet.eCategory.WakeUp, m_ManageID );
					}else if( m_State == eState.Non ){
						StackActCmd( eState.SetUp, RoomActionCommand.eActionCode.Non );
						m_Manager.CheckAction( RoomGreet.eCategory.GoHome, m_ManageID );	//!<帰宅演出発生
						m_Manager.AddScheduleCharacter( m_ManageID );	// スケジュールキャラ登録
					}
					break;
				case eCharaStay.Menu:
					// 起床初期化
					if( m_State == eState.Sleep ){
						if( m_RoomObj != null ){
							m_RoomObj.SetWakeUpAction( true );
						}
						StackActCmd( eState.WakeUp, RoomActionCommand.eActionCode.Non );
						m_Manager.CheckAction( RoomGreet.eCategory.WakeUp, m_ManageID );
					}
					
					// 去る
					if( m_State != eState.Non ){
						StackActCmd( eState.End, RoomActionCommand.eActionCode.Erase, 2003, true );
						m_Manager.CheckAction( RoomGreet.eCategory.GoTown, m_ManageID );
					}
					break;
				}
			}
		}

		public bool SetSleep()
		{
			// 睡眠への遷移を試行する
			if( m_Manager.CheckAction( RoomGreet.eCategory.Sleep, m_ManageID ) == true ){
				m_Manager.SetSleepFloor( m_ManageID, true );
				StackActCmd( eState.Sleep, RoomActionCommand.eActionCode.Sleep );
				return true;
			}
			return false;
		}

		public void SetWakeUp()
		{
			// 起床の状態を作成
			if( m_RoomObj != null ){
				// Only flags the room object; unlike the callback paths, no WakeUp state entry is
				// queued.
				m_RoomObj.SetWakeUpAction( true );
			}
		}

		// フレンドルーム用
		public void SetUpInRoom( UnityEngine.Transform parent, bool faction )
		{
			// 外観取得
			SetUpRoomCharaObject(UserCharaUtil.GetCharaData(m_ManageID).Param, UserCharaUtil.GetCharaParam(m_ManageID).m_ResourceID, parent );
		}

		public void DropOutRoom()
		{
			// Queues the same locked Erase removal as the schedule callbacks, but without a
			// greeting check.
			StackActCmd( eState.End, RoomActionCommand.eActionCode.Erase, 2003, true );
		}

		// ------------------------
		// StackQue処理
		// ------------------------
		private void	StackActCmd( eState fstate, RoomActionCommand.eActionCode fcmd, int fkey = 0, bool flock = false )
		{
			// Pushes at the tail while there is room; when the queue is full the request is
			// dropped without notice.
			if( m_StackQueNum < STACK_QUE_MAX ){
				RoomActionCommand tcmd = null;
				// Only real actions get a RoomActionCommand; fkey goes to m_ParamI1 and flock to
				// m_Lock.
				if( fcmd != RoomActionCommand.eActionCode.Non ){
					tcmd = new RoomActionCommand();
					tcmd.m_Command = fcmd;
					tcmd.m_ParamI1 = fkey;
					tcmd.m_Lock = flock;
				}
						
				m_StackQue[m_StackQueNum] = new StackActCommand();
				m_StackQue[m_StackQueNum].m_StackState = fstate;
				m_StackQue[m_StackQueNum].m_SetUpCmd = tcmd;
				m_StackQueNum += 1;
			}
		}
		
		private bool	IsStackActCmd()
		{
			// Nonzero count means the head at index 0 is valid.
			return ( ( m_StackQueNum == 0 )? false : true );
		}

		private StackActCommand	GetStackQue()
		{
			// Returns the head without removing it; this is null when the queue is empty, which
			// BuildLink and the End step check for.
			return m_StackQue[0];
		}

		private void	SetNextQue()
		{
			short i;
			
			// Needs at least one entry. For example, [a,b,c] with count 3 becomes [b,c,null] with
			// count 2; the head's command reference is cleared first.
			m_StackQue[0].m_SetUpCmd = null;
			for( i = 1; i < m_StackQueNum; i++ ){
				m_StackQue[i-1] = m_StackQue[i];
			}
			m_StackQueNum -= 1;
			m_StackQue[m_StackQueNum] = null;
		}
	}
	
	// 協力キャラ用管理クラス
	public class RoomFriendCharaManager : IRoomCharaManager
	{
		[UnityEngine.SerializeField]
		public RoomCharaModels[] m_CharaTable;
		public int m_EntryNum;	//!<登録キャラ数
		public int m_EntryMax;	//!<登録キャラ最大数
		
		
		private int					m_PlayFloorID;

		/// <summary>
		/// Starts with an empty table, so entries are added through CheckEntryCharaManager and
		/// AddRoomCharaModels, and stores the builder's floor number as the floor shown.
		/// </summary>
		public override void SetLinkManager( RoomBuilder pbuilder )
		{
			m_CharaTable = new RoomCharaModels[0];
			m_PlayFloorID = pbuilder.GetFloorNO();

			base.SetLinkManager( pbuilder );
		}

		public override bool IsBuild()
		{
			int i;
			
			// The room counts as built once no non-null entry is still preparing; an empty table
			// counts as built.
			for( i = 0; i < m_CharaTable.Length; i++ ){
				if( m_CharaTable[i] != null ){
					if( m_CharaTable[i].IsPreparing() ){
						return false;
					}
				}
			}
			return true;
		}

		private void Update()
		{
			int i;
			
			// Advances each non-null entry one step, using m_Builder.
			for( i = 0; i < m_CharaTable.Length; i++ ){
				if( m_CharaTable[i] != null ){
					m_CharaTable[i].UpdatePakage( m_Builder );
				}
			}
		}

		public override void DeleteChara()
		{
			int i;
			
			// Resets the count, then clears and removes every entry; the array keeps its length.
			m_EntryNum = 0;
			for( i = 0; i < m_CharaTable.Length; i ++ ){
				if( m_CharaTable[i] != null ){
					m_CharaTable[i].Clear( m_Builder );
					m_CharaTable[i] = null;
				}
			}
		}
		
		// キャラクターリストを指定して削除・entryNumの整理を行う
		public void  DeleteCharacterS( int fcharaid, bool fcutout = false )
		{
			int			i, j;
			bool		tflag;
			
			tflag = false;
			// Removes the first entry with a matching character ID, then compacts the table.
			for( i = 0; i < m_EntryMax; i++ ){
				if( m_CharaTable[i] != null ){
					// キャラが居たら削除
					if( m_CharaTable[i].m_CharaID == fcharaid ){
						m_CharaTable[i].Clear( m_Builder );
						m_CharaTable[i] = null;
						tflag = true;	//!<要素がnullになったので切り詰め発生
						break;
					}
				}
			}
			if( tflag == true ){
				i = 0;
				// Shifts later entries down over each null slot. For example, [A,null,B] with
				// count 3 becomes [A,B,null] with count 2, and the loop stays on the same index
				// after a shift.
				while( i < m_EntryNum ){
					// NULLが続く場合の対策。NULLなら次のデータを持ってきて入れる
					if( m_CharaTable[i] == null ){
						for( j = i+1; j < m_EntryNum; j ++ ){
							m_CharaTable[j-1] = m_CharaTable[j];
						}
						m_EntryNum -= 1;	//!<要素数が最大なので最後をnullで終端
						m_CharaTable[m_EntryNum] = null;
					}else{
						i += 1;	//!<１キャラつまりならそのまま先に
					}
				}
			}
		}

		private void CheckRoomInManageChara( int fcharaid, int froomid, bool fcutout )
		{
			int i;

			// Acts only on the first entry with a matching ID whose room differs from froomid: it
			// adds the character when froomid is the floor shown, otherwise it removes it.
			for( i = 0; i < m_EntryMax; i++ ){
				if( m_CharaTable[i] != null ){
					if( m_CharaTable[i].m_CharaID == fcharaid ){

						if( m_CharaTable[i].m_RoomID != froomid ){
							if( froomid == m_PlayFloorID ){
								CheckEntryCharaManager( fcharaid, froomid ); //!< 現在のフロアへ出現
							}else{
								// 現在処理中のフロアからいなくなるとき
								DeleteCharacterS( fcharaid, fcutout );	//!< 現在のフロアから消す
							}
						}
						break;
					}
				}
			}
		}

		public override void ResetState()
		{
			int i;
			
			for( i = 0; i < m_CharaTable.Length; i++ ){
				if( ( m_CharaTable[i] != null )&&( m_CharaTable[i].m_RoomObj != null ) ){
					// Gives each placed character floor 0's current grid status and runs its
					// floor-0 occupancy check again.
					m_CharaTable[i].m_RoomObj.SetNewGridStatus( m_Builder.GetGridStatus(0) );
					m_CharaTable[i].m_RoomObj.CheckExistAnyOnCurrent( 0 );
				}
			}
		}

		public override void AbortAllCharaObjEventMode( UnityEngine.Vector2 fsetpos, UnityEngine.Vector2 frect )
		{
			int i;
			
			for( i = 0; i < m_CharaTable.Length; i++ ){
				// Only characters on floor 0 are checked; the position and rectangle arguments are
				// not used here.
				if( ( m_CharaTable[i] != null )&&
					( m_CharaTable[i].m_RoomObj != null )&&
					( m_CharaTable[i].m_RoomObj.FloorID == 0 ) ){
					
					m_CharaTable[i].m_RoomObj.CheckExistAnyOnCurrent( 0 );
				}
			}
		}
		
		public override void SetUpRoomCharacter()
		{
			int i, cnt;
			// Looks for the component on this object or an ancestor; RoomNetComManager adds it in
			// its FriendPartyGet step. No characters are added if it is absent.
			RoomFriendFieldCharaIO target = gameObject.GetComponentInParent<RoomFriendFieldCharaIO>();
			if( target != null ){
				cnt = target.m_ListUp.GetRoomInCharaNum();
				for( i = 0; i < cnt; i++ ){
					CheckEntryCharaManager( ( int )target.m_ListUp.GetRoomInCharaAt(i).CharacterID, m_PlayFloorID );
				}
			}
		}

		//!< リストをチェックしてルームモデルを構築する
		public RoomCharaModels CheckEntryCharaManager( int fcharaid, int froomid )
		{
			int		i;
			// Reuses the first null slot below m_EntryMax; if there is none, the table grows
			// through AddRoomCharaModels.
			RoomCharaModels tmodel = new RoomCharaModels( fcharaid, froomid, this );

			for( i = 0; i < m_EntryMax; i ++ ){
				if( m_CharaTable[i] == null ){
					m_CharaTable[i] = tmodel;
					m_EntryNum += 1;
					return tmodel;
				}
			}
			AddRoomCharaModels( tmodel );
			return tmodel;
		}
		
		public void AddRoomCharaModels( RoomCharaModels pakage )
		{
			int i;

			// 拡張が必要?
			if( m_EntryNum >= m_EntryMax ){
				// Grows by five slots. For example, with m_EntryMax 5 and all slots full, a
				// 10-slot array receives the five old entries and the new one goes at index 5.
				RoomCharaModels[] titems = new RoomCharaModels[m_EntryMax+5];
				for( i = 0; i < m_EntryMax; i ++ ){
					titems[i] = m_CharaTable[i];
				}
				m_CharaTable = null;
				m_CharaTable = titems;
				m_EntryMax += 5;
			}

			// Appends at index m_EntryNum, so the filled entries must stay packed at the front,
			// which the compaction in DeleteCharacterS keeps true.
			m_CharaTable[m_EntryNum] = pakage;
			m_EntryNum += 1;
		}
	}

	/// <summary>
	/// Holds the friend's field party list; RoomNetComManager passes it to RoomComPlayerFieldParty,
	/// and SetUpRoomCharacter reads m_ListUp.
	/// </summary>
	public class RoomFriendFieldCharaIO : UnityEngine.MonoBehaviour {
	
		public UserFieldCharaData m_ListUp = null;
	}

}// namespace Star
