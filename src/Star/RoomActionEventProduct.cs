/*
 * Character actions in the room, all behind ICharaRoomAction, follow one lifecycle:
 * RequestObjEventMode once to set up, UpdateObjEventMode each frame until it returns false,
 * EventCancel to interrupt, and Release to drop references. The script-driven classes pass a fresh
 * RoomPartsActionPakage and their CallbackActionEvent to SetUpPlayScene. PlayScene then advances
 * the script and calls back on key events, which queue RoomPartsMove paths into that package.
 * CharaActionSleep instead runs its own step machine: it moves into bed, sleeps, wakes, slides out
 * and is placed back on the grid. Any link between character and object made on request is undone
 * when the action finishes or is cancelled.
 */
using UnityEngine;

namespace Star {
	//	エラーダミー
	public class CharaActionDummy : ICharaRoomAction
	{
		public CharaActionDummy()
		{

		}

		//	起床なしイベント
		public void RequestObjEventMode( IRoomObjectControll roomObjHndl , RoomObjectCtrlChara pOwner , Star.RoomEventParameter psetup )
		{
		}

		/// <summary>
		/// Returning false ends this placeholder action on its first update.
		/// </summary>
		public bool UpdateObjEventMode( RoomObjectCtrlChara hbase )
		{
			return false;
		}

		//	中断処理
		public bool EventCancel( RoomObjectCtrlChara hbase , bool fcancel )
		{
			return true;
		}

		//	破棄要求
		public void Release()
		{
		}
	}

	//	ロビーアクション：エレベーター
	public class CharaActionLift : RoomActionScriptPlay , ICharaRoomAction
	{
		public CharaActionLift()
		{

		}

		//	起床なしイベント
		public void	RequestObjEventMode( IRoomObjectControll roomObjHndl , RoomObjectCtrlChara pOwner , Star.RoomEventParameter psetup )
		{
			//	アクションリセット
			m_PartsAction = new RoomPartsActionPakage();
			// The package is handed to SetUpPlayScene so that moves queued by the callback run
			// through it.
			SetUpPlayScene( roomObjHndl , pOwner , psetup , new ActionSciptCallBack( CallbackActionEvent ) , m_PartsAction );

			// The character stays linked to the lift object for the whole ride; the link is
			// removed when the scene ends or is cancelled.
			m_Base.SetLinkObject( m_Target , true );
			m_AnimePlay.SetBlink( false );
		}

		public bool UpdateObjEventMode( RoomObjectCtrlChara hbase )
		{
			bool	ret = true;

			// This class advances the package before the script; CharaActionPlayAnime does the
			// reverse.
			m_PartsAction.PakageUpdate();
			ret = PlayScene( hbase );

			if ( !ret )
			{
				m_Base.SetLinkObject( m_Target , false );
			}

			return ret;
		}

		bool CallbackActionEvent( CActScriptKeyProgramEvent pcmd )
		{
			// The lift handles no key events and always lets the script continue.
			return true;
		}

		//	中断処理
		public bool EventCancel( RoomObjectCtrlChara hbase , bool fcancel )
		{
			m_Base.SetLinkObject( m_Target , false );
			CancelPlay();

			return true;
		}

		//	破棄要求
		public void Release()
		{
			ReleasePlay();
			// UpdateObjEventMode dereferences m_PartsAction, so it must not be called after
			// Release.
			m_PartsAction = null;
		}
	}

	//	ロビーアクション：アニメ
	public class CharaActionPlayAnime : RoomActionScriptPlay , ICharaRoomAction
	{
		/// <summary>
		/// Bind point computed once at request time and reused by the move in event 0.
		/// </summary>
		Transform	m_TargetTrs;
		/// <summary>
		/// True when the character started at or to the right of the target's x; event 2 uses it to
		/// pick the facing direction.
		/// </summary>
		bool		m_MarkPoint;
		/// <summary>
		/// Position where the character began its approach, which event 2 walks back to.
		/// </summary>
		Vector3		m_BackTagMark;

		public CharaActionPlayAnime()
		{

		}

		//	起床なしイベント
		public void	RequestObjEventMode( IRoomObjectControll roomObjHndl , RoomObjectCtrlChara pOwner , Star.RoomEventParameter psetup )
		{
			//	アクションリセット
			m_PartsAction = new RoomPartsActionPakage();
			SetUpPlayScene( roomObjHndl , pOwner , psetup , new ActionSciptCallBack( CallbackActionEvent ) , m_PartsAction );

			m_Base.SetDir( Star.RoomUtility.CalcObjectLockDir( roomObjHndl , pOwner.GetHandle() ));

			if ( m_ActionScript != null )
			{
				// m_LinkDir picks the link direction: 0 calls SetLinkObject on the target with the
				// character, and 1 calls it on the character with the target. Any other value
				// links neither. The same branch is repeated on finish and on cancel to undo
				// exactly this link.
				if ( m_ActionScript.m_LinkDir == 0 )
				{
					m_Target.SetLinkObject( m_Base , true );
				}
				else
				if ( m_ActionScript.m_LinkDir == 1 )
				{
					m_Base.SetLinkObject( m_Target , true );
				}

				// Both sides exchange action-send objects only when a script is present.
				m_Target.SetActionSendObj( m_Base );
				m_Base.SetActionSendObj( m_Target );
			}

			m_TargetTrs = CalcTargetTrs();
		}

		public bool UpdateObjEventMode( RoomObjectCtrlChara hbase )
		{
			// The script is advanced first, so a move entered by a callback this frame is updated
			// in the same call.
			bool	ret = PlayScene( hbase );

			m_PartsAction.PakageUpdate();

			if ( !ret )
			{
				if ( m_ActionScript != null )
				{
					if ( m_ActionScript.m_LinkDir == 0 )
					{
						m_Target.SetLinkObject( m_Base , false );
					}
					else
					if ( m_ActionScript.m_LinkDir == 1 )
					{
						m_Base.SetLinkObject( m_Target , false );
					}
				}
			}

			return ret;
		}

		bool CallbackActionEvent( CActScriptKeyProgramEvent pcmd )
		{
			switch( pcmd.m_EventID )
			{
				case	0:	//	移動開始イベント
				{
					RoomPartsMove		linepath;

					// Equal x counts as the right side. For example, with the character at x 3 and
					// the target at x 1, m_MarkPoint becomes true.
					if ( m_Base.trs.position.x >= m_Target.trs.position.x )
					{
						m_MarkPoint = true;
					}
					else
					{
						m_MarkPoint = false;
					}

					m_BackTagMark = m_Owner.CacheTransform.position;
					linepath = new RoomPartsMove( m_Owner.CacheTransform , m_Owner.CacheTransform.position , m_TargetTrs.position , pcmd.m_EvtTime , RoomPartsMove.ePathType.Linear );
					m_PartsAction.EntryAction( linepath , 0u );
					// The script's key time is set to the length of the move just queued.
					m_MoveKeyTime = pcmd.m_EvtTime;
				}
				break;

				case	1:	//	到着アニメイベント
				break;

				case	2:	//	復帰アクション開始イベント
				{
					Vector3		pos = m_BackTagMark;
					RoomPartsMove		linepath;

					if ( m_MarkPoint )
					{
						// A character that started at or to the right of the target faces left
						// during the return move.
						m_Base.SetDir( CharacterDefine.eDir.L );
					}
					else
					{
						m_Base.SetDir( CharacterDefine.eDir.R );
					}
					
					m_MoveKeyTime = pcmd.m_EvtTime;

					linepath = new RoomPartsMove( m_Owner.CacheTransform , m_Owner.CacheTransform.position , pos , pcmd.m_EvtTime , RoomPartsMove.ePathType.Linear );
					m_PartsAction.EntryAction( linepath , 0u );
				}
				break;
			}

			return true;
		}


		//	中断処理
		public bool EventCancel( RoomObjectCtrlChara hbase , bool fcancel )
		{
			// When fcancel is false nothing is undone and false is returned, so the action keeps
			// running. When it is true, the script and queued moves are cancelled and the link is
			// removed.
			if ( fcancel )
			{
				CancelPlay();
				m_PartsAction.CancelAction();

				if ( m_ActionScript != null )
				{
					if ( m_ActionScript.m_LinkDir == 0 )
					{
						m_Target.SetLinkObject( m_Base , false );
					}
					else
					if ( m_ActionScript.m_LinkDir == 1 )
					{
						m_Base.SetLinkObject( m_Target , false );
					}
				}
			}

			return fcancel;
		}

		//	破棄要求
		public void Release()
		{
			ReleasePlay();
			m_PartsAction = null;
			m_TargetTrs = null;
		}
	}

	//	ロビーアクション：座る
	public class CharaActionSit : RoomActionScriptPlay , ICharaRoomAction
	{
		Transform	m_TargetTrs;

		public CharaActionSit()
		{

		}

		//	起床なしイベント
		public void	RequestObjEventMode( IRoomObjectControll roomObjHndl , RoomObjectCtrlChara pOwner , Star.RoomEventParameter psetup )
		{
			//	アクションリセット
			m_PartsAction = new RoomPartsActionPakage();
			SetUpPlayScene( roomObjHndl , pOwner , psetup , new ActionSciptCallBack( CallbackActionEvent ) , m_PartsAction );

			// Sitting links the target to the character, the opposite of the lift, and allows
			// blinking.
			m_Target.SetLinkObject( m_Base , true );
			m_AnimePlay.SetBlink( true );
			m_TargetTrs = CalcTargetTrs();
		}

		public bool UpdateObjEventMode( RoomObjectCtrlChara hbase )
		{
			bool	ret = true;

			m_PartsAction.PakageUpdate();
			ret = PlayScene( hbase );

			if ( !ret )
			{
				m_Target.SetLinkObject( m_Base , false );
			}

			return ret;
		}

		bool CallbackActionEvent( CActScriptKeyProgramEvent pcmd )
		{
		 	bool	breq = true;

			switch( pcmd.m_EventID )
			{
				case	0:	//	登りアクション開始イベント
				{
					RoomPartsMove		linepath;
					Vector3		initpos;
					Vector3		tarpos;
					Vector3		p0;

					initpos = m_Owner.CacheTransform.position;
					tarpos = m_TargetTrs.position;

					// The climb passes four points: the start, 0.2 above the start, 0.2 above the
					// seat, and the seat. For a start y of 0 and a seat y of 0.5, that gives y
					// values 0, 0.2, 0.7 and 0.5, covered in the event's time.
					p0 = initpos;
					p0.y += 0.2f;	//	床から少し上がったら補正
					tarpos.y += 0.2f;
					linepath = new RoomPartsMove( m_Owner.CacheTransform , initpos , p0 , tarpos , m_TargetTrs.position , pcmd.m_EvtTime );
					m_PartsAction.EntryAction( linepath , 0u );
				}
				break;

				case	1:	//	テーブルの上
				break;

				case	2:	//	降りるアクションイベント
				{
					RoomPartsMove		linepath;

					Vector3		initpos;
					Vector3		tarpos;
					Vector3		p0;

					initpos = m_Owner.CacheTransform.position;
					// Getting down mirrors the climb, ending at m_BackUpPos instead of the seat.
					tarpos = m_BackUpPos;

					p0 = initpos;
					p0.y += 0.2f;	//	床から少し上がったら補正
					tarpos.y += 0.2f;

					linepath = new RoomPartsMove( m_Owner.CacheTransform , initpos , p0 , tarpos , m_BackUpPos , pcmd.m_EvtTime );
					m_PartsAction.EntryAction( linepath , 0u );
				}
				break;
			}

			return breq;
		}

		//	中断処理
		public bool EventCancel( RoomObjectCtrlChara hbase , bool fcancel )
		{
			// Cancel is always accepted here, whatever fcancel says.
			m_Target.SetLinkObject( m_Base , false );
		
			CancelPlay();
			return true;
		}

		//	破棄要求
		public void Release()
		{
			ReleasePlay();
			m_PartsAction = null;
			m_TargetTrs = null;
		}
	}

	//	ロビーアクション：机の本を読む
	public class CharaActionSitBook : RoomActionScriptPlay , ICharaRoomAction
	{
		Transform	m_TargetTrs;
		bool		m_MarkPoint;

		public CharaActionSitBook()
		{

		}

		//	起床なしイベント
		public void	RequestObjEventMode( IRoomObjectControll roomObjHndl , RoomObjectCtrlChara pOwner , Star.RoomEventParameter psetup )
		{
			//	アクションリセット
			m_PartsAction = new RoomPartsActionPakage();
			SetUpPlayScene( roomObjHndl , pOwner , psetup , new ActionSciptCallBack( CallbackActionEvent ) , m_PartsAction );

			m_Target.SetLinkObject( m_Base , true );
			m_AnimePlay.SetBlink( true );
			m_TargetTrs = CalcTargetTrs();
		}

		public bool UpdateObjEventMode( RoomObjectCtrlChara hbase )
		{
			bool	ret;

			m_PartsAction.PakageUpdate();

			ret = PlayScene( hbase );

			if ( !ret )
			{
				m_Target.SetLinkObject( m_Base , false );
			}

			return ret;
		}

		bool CallbackActionEvent( CActScriptKeyProgramEvent pcmd )
		{
			switch( pcmd.m_EventID )
			{
				case	0:	//	移動開始イベント
				{
					RoomPartsMove		linepath;

					if ( m_Base.trs.position.x >= m_Target.trs.position.x )
					{
						m_MarkPoint = true;
					}
					else
					{
						m_MarkPoint = false;
					}

					linepath = new RoomPartsMove( m_Owner.CacheTransform , m_Owner.CacheTransform.position , m_TargetTrs.position , pcmd.m_EvtTime , RoomPartsMove.ePathType.Linear );
					m_PartsAction.EntryAction( linepath , 0u );
					m_MoveKeyTime = pcmd.m_EvtTime;
				}
				break;

				case	1:	//	到着アニメイベント
				break;

				// Stops beside the desk, one block step away on the side the character came from.
				// With the target at x 5, stepsize.x of 0.6 and m_MarkPoint true, the stop is at x
				// 5.6 facing left.
				case	2:	//	ブロックサイズから少し離した位置で停止する
				{
					Vector3		pos;
					Vector2		stepsize;
					RoomPartsMove		linepath;

					stepsize = RoomUtility.GetBlockSize( 1.2f , 0 );

					pos = m_Target.CacheTransform.position;

					if ( m_MarkPoint == true )
					{
						pos.x = pos.x + stepsize.x;
						m_Base.SetDir( CharacterDefine.eDir.L );
					}
					else
					{
						pos.x = pos.x - stepsize.x;
						m_Base.SetDir( CharacterDefine.eDir.R );
					}

					pos.y = pos.y + stepsize.y;			//	座ってるので体を少し低い位置にシフト
					m_MoveKeyTime = pcmd.m_EvtTime;

					linepath = new RoomPartsMove( m_Owner.CacheTransform , m_Owner.CacheTransform.position , pos , pcmd.m_EvtTime , RoomPartsMove.ePathType.Linear );
					m_PartsAction.EntryAction( linepath , 0u );
							
				}
				break;
			}

			return true;
		}

		//	中断処理
		public bool EventCancel( RoomObjectCtrlChara hbase , bool fcancel )
		{
			m_Target.SetLinkObject( m_Base , false );
			CancelPlay();
			return true;
		}

		//	破棄要求
		public void Release()
		{
			ReleasePlay();
			m_PartsAction = null;
			m_TargetTrs = null;
		}
	}

	//	ロビーアクション：寝る
	public class CharaActionSleep : ICharaRoomAction
	{
		/// <summary>
		/// Steps normally run Init, HudAction, SleepIn, Sleep, SleepMoveOut, SleepOut, MainMove,
		/// Wake, End. FloorUp places the character straight into the lying pose and jumps to Sleep.
		/// </summary>
		public enum eSleepStep
		{
			FloorUp = 0,
			Init,
			HudAction,
			SleepIn,
			Sleep,
			SleepMoveOut,
			SleepOut,
			MainMove,
			Wake,
			End,
		}

		eSleepStep			m_Step;				//	動作状態
		CharacterHandler	m_Owner;			//	モデルオブジェクトのハンドラ
		RoomObjectCtrlChara	m_Base;				//	制御元本体
		RoomAnimAccessMap	m_AnimeMap;
		CharacterAnim		m_AnimePlay;
		RoomPartsActionPakage	m_PartsAction;
		RoomBuilder				m_Builder;
		Transform			m_BindTrs;
		IRoomObjectControll	m_Target;
		Vector2				m_MainOwnerPos;		//	アクション割り込まれ状態の時に座標を復旧させる為の座標控え
		
		Vector3				m_BackUpPos;		//	表示位置の戻し位置
		bool				m_EventQue;			//	イベントメッセージ表示があるか判定
		bool				m_FloorChg;			//	フロアチェンジの有無 無しはその場で寝る
		float				m_TimeChk;
		int					m_SleepFloor;		//	寝るフロア番号

		/// <summary>
		/// Tweet ID from the optional second table entry; 0 means no wake-up popup.
		/// </summary>
		int					m_OverlapMessgeID;	

		public CharaActionSleep()
		{

		}

		//	起床なしイベント
		public void	RequestObjEventMode( IRoomObjectControll roomObjHndl , RoomObjectCtrlChara pOwner , Star.RoomEventParameter psetup )
		{
			m_Step = eSleepStep.Init;
			m_Target = roomObjHndl;
			m_Owner = pOwner.GetHandle();
			m_Base = pOwner;
			m_PartsAction = new RoomPartsActionPakage();
			m_AnimeMap = m_Base.GetAnimeMap();
			m_AnimePlay = m_Owner.CharaAnim;
			m_Builder = pOwner.GetBuilder();
			// The target's link key stays locked until SleepOut, or until a cancel before
			// MainMove.
			m_Target.LinkKeyLock( true );

			m_OverlapMessgeID = 0;
			if ( psetup.m_Table.Length >= 2 )
			{
				m_OverlapMessgeID = psetup.m_Table[1];
			}

			//	タイプによって起し方が違うので見る
			m_EventQue = false;
			m_FloorChg = false;

			// The first table entry must exist. When m_EventQue is true the Sleep step wakes by
			// itself once no popup remains; otherwise it waits for an external wake request.
			// m_FloorChg decides whether MainMove sends the character to a free point on floor 0
			// or back to its saved grid position.
			switch( psetup.m_Table[0] )
			{
				case	0:	//	フロアチェンジが起床なし
				m_FloorChg = true;
				break;

				case	1:	//	フロアチェンジはなし、その場で起床なし、準備到来
				m_EventQue = true;
				m_FloorChg = true;
				break;

				case	2:	//	スナップショット用
				m_Step = eSleepStep.FloorUp;
				m_FloorChg = true;
				break;

				default:	//	その場で起床して準備到来
				m_EventQue = true;
				break;
			}

			m_Base.SetBlink( false );			//	瞬き禁止

			// Saved before any floor change so that, without one, the character returns here.
			m_MainOwnerPos = m_Base.GetGridPos();

			m_SleepFloor = m_Target.FloorID;

			// Needs m_Target and m_Base set above, because the attach point depends on the
			// character's grid position.
			CalcTargetTrs();
		}

		public bool UpdateObjEventMode( RoomObjectCtrlChara hbase )
		{
			bool	ret = true;
			string	animkey;

			switch( m_Step )
			{
			//	寝るフロアにあがる
			case	eSleepStep.FloorUp:
				ChangeSleepFloor();

				animkey = m_AnimeMap.GetAnimeGroup( 1 , m_Base.GetDir() );
				// FloorUp snaps to the bind point with no travel.
				m_Owner.CacheTransform.position = m_BindTrs.position;
				m_AnimePlay.PlayAnim( animkey , WrapMode.ClampForever , 0.0f , 0.0f );
						
				// Object motions are named by the CRC32 of a short key.
				m_Target.PlayMotion( (int)CRC32.Calc( "lp" ) , WrapMode.ClampForever , 1.0f );

				m_Step = eSleepStep.Sleep;
				break;

			case	eSleepStep.Init:
				// Init only plays idle for one frame before HudAction moves the character.
				m_Owner.CharaAnim.PlayAnim( m_AnimeMap.GetAnimeKey( RoomDefine.eAnim.Idle , m_Base.GetDir() ) , WrapMode.Loop , 0.0f , 0.0f );
				m_Owner.CharaAnim.SetBlink( false );
				m_Step = eSleepStep.HudAction;
				break;

			case	eSleepStep.HudAction:
				ChangeSleepFloor();
				animkey = m_AnimeMap.GetAnimeGroup( 0 , m_Base.GetDir() );
				m_AnimePlay.PlayAnim( animkey , WrapMode.ClampForever , 0.0f , 0.0f );
						
				//	座標を乗せる
				RoomPartsMove	linepath;

				// The character slides to the bind point over 7/6 s while animation group 0 plays.
				linepath = new RoomPartsMove( m_Owner.CacheTransform , m_Owner.CacheTransform.position , m_BindTrs.position , 7.0f / 6.0f , RoomPartsMove.ePathType.Linear );
				m_PartsAction.EntryAction( linepath , 0u );

				m_Target.PlayMotion( (int)CRC32.Calc( "st" ) , WrapMode.ClampForever , 1.0f );

				m_Step = eSleepStep.SleepIn;
				break;

			case	eSleepStep.SleepIn:
				// Waits for animation group 0 to finish before switching to the sleeping loop.
				if ( m_AnimePlay.IsPlayingAnim( m_AnimeMap.GetAnimeGroup( 0 , m_Base.GetDir() ) ) == false )
				{
					m_Target.PlayMotion( (int)CRC32.Calc( "lp" ) , WrapMode.ClampForever , 1.0f );

					SetBedComforterView( true );

					animkey = m_AnimeMap.GetAnimeGroup( 1 , m_Base.GetDir() );
					m_AnimePlay.PlayAnim( animkey , WrapMode.ClampForever , 0.0f , 0.0f );
					m_Step = eSleepStep.Sleep;

					//	起床時のメッセージポップアップ表示をすぐに開始する
					if ( m_EventQue )
					{
						// The popup is queued now so it shows while the character sleeps. The
						// Sleep step then waits until it has left the package.
						SetUpHudPopUp();
					}
				}
				break;

			case	eSleepStep.Sleep:
				if ( m_AnimePlay.IsPlayingAnim( m_AnimeMap.GetAnimeGroup( 1 , m_Base.GetDir() ) ) == false )
				{
					if ( m_EventQue )	//	寝床なしの準備到来待ち受け
					{
						// If no popup was queued (ID 0, no HUD, or IsPopMessage false), waking
						// starts as soon as animation group 1 stops.
						if ( m_PartsAction.GetAction( typeof( RoomPartsPopUp ) ) == null )
						{
							animkey = m_AnimeMap.GetAnimeGroup( 2 , m_Base.GetDir() );
							m_AnimePlay.PlayAnim( animkey , WrapMode.ClampForever , 0.0f , 0.0f );
							// Sliding out begins after 11/30 s, about 0.37 s.
							m_TimeChk = 11.0f / 30.0f;		//	寝床から移動開始

							m_Target.PlayMotion( (int)CRC32.Calc( "ed" ) , WrapMode.ClampForever , 1.0f );

							m_Step = eSleepStep.SleepMoveOut;
						}
					}
					else
					{
						if ( m_Base.IsWakeUpAction() )		//	外部からの起床指定命令
						{
							// The external request is cleared so that it wakes the character only
							// once.
							m_Base.SetWakeUpAction( false );
							animkey = m_AnimeMap.GetAnimeGroup( 2 , m_Base.GetDir() );
							m_AnimePlay.PlayAnim( animkey , WrapMode.ClampForever , 0.0f , 0.0f );
							m_TimeChk = 11.0f / 30.0f;		//	寝床から移動開始

							m_Target.PlayMotion( (int)CRC32.Calc( "ed" ) , WrapMode.ClampForever , 1.0f );

							m_Step = eSleepStep.SleepMoveOut;
						}
					}
				}
				break;

			case	eSleepStep.SleepMoveOut:	//	寝床から移動半分ぐらいから開始
				// At 60 fps, the 11/30 s delay lasts about 22 frames.
				m_TimeChk -= Time.deltaTime;
				if ( m_TimeChk <= 0.0f )
				{
					// The slide back to the bedside position takes 23/30 s.
					linepath = new RoomPartsMove( m_Owner.CacheTransform , m_Owner.CacheTransform.position , m_BackUpPos , 23.0f / 30.0f , RoomPartsMove.ePathType.Linear );
					m_PartsAction.EntryAction( linepath , 0u );
					m_Step = eSleepStep.SleepOut;
				}
				break;

			case	eSleepStep.SleepOut:
				if ( m_AnimePlay.IsPlayingAnim( m_AnimeMap.GetAnimeGroup( 2 , m_Base.GetDir() ) ) == false )
				{
					m_AnimeMap.SetMarkingGroup( RoomDefine.eAnim.Idle );
					m_AnimePlay.PlayAnim( m_AnimeMap.GetAnimeGroup( 0 , m_Base.GetDir() ) , WrapMode.ClampForever , 0.0f , 0.0f );
					m_Step = eSleepStep.MainMove;

					// The lock and link are released here, which is why a later cancel skips
					// releasing them again.
					m_Target.LinkKeyLock( false );
					m_Target.SetLinkObject( m_Base , false );
				}
				break;
					
			case	eSleepStep.MainMove:
				if ( m_FloorChg )
				{
					// With a floor change, the character goes to a free point on floor 0;
					// otherwise it goes back to its saved grid position.
					RoomGridState	topgrid = m_Builder.GetGridStatus( 0 );

					//	一回フロア番号を更新して次のフロアに補正させる
					m_Base.ChangeFloor( 0 );

					//	寝ているチャラリビングまで移動
					Vector2		pos = topgrid.CalcFreeMovePoint();
					m_Base.SetGridPosition( (int)pos.x , (int)pos.y , 0 );
				}
				else
				{
					m_Base.SetGridPosition( (int)m_MainOwnerPos.x , (int)m_MainOwnerPos.y , 0 );
				}

				m_Step = eSleepStep.Wake;
				break;

			case	eSleepStep.Wake:
				// Wake only adds one frame before End.
				m_Step = eSleepStep.End;
				break;

			case	eSleepStep.End:
				// Returning false tells the caller that the action is over.
				ret = false;
				break;
			}

			// The package is updated on every call, after the step logic, so moves and popups
			// entered this frame start at once.
			m_PartsAction.PakageUpdate();
							
			return ret;
		}

		//	起床OK時のチャラのメッセージ表示アクション
		void	SetUpHudPopUp()
		{
			// A popup appears only when the ID is positive, a HUD exists and IsPopMessage accepts
			// the message.
			if ( m_OverlapMessgeID > 0 )
			{
				Star.UI.Room.RoomCharaHud	hud;

				hud = m_Base.GetUIHud();
				if ( hud != null )
				{
					if ( RoomActionScriptPlay.IsPopMessage( m_Owner.CharaResource.TweetListDB , m_OverlapMessgeID ) )
					{
						TweetListDB_Param	tweetparam = m_Owner.CharaResource.TweetListDB.GetParam( m_OverlapMessgeID );
						hud.GetCharaTweet().Open( tweetparam.m_Text );

						int	voiceid = -1;
						// A voice is requested only for a cue name longer than one character;
						// otherwise -1 is passed to the popup.
						if ( tweetparam.m_VoiceCueName != null && tweetparam.m_VoiceCueName.Length > 1 )
						{
							voiceid = GameSystem.Inst.VoiceCtrl.Request( (eCharaNamedType)GameSystem.Inst.DbMng.CharaListDB.GetParam( m_Owner.CharaID ).m_NamedType , tweetparam.m_VoiceCueName , false );
						}

						RoomPartsPopUp	tweetact = new RoomPartsPopUp( hud , 10.0f , voiceid );
						m_PartsAction.EntryAction( tweetact , 0u );
					}
				} 
			} 
		}

		//	寝床へ降りる→対象Objの目の前へ移動
		public void ChangeSleepFloor()
		{
			// The bedside cell depends on the bed's direction. For a bed at (4,6) facing R, the
			// character is placed at (6,5); for any other direction it goes to (3,8).
			Vector2	linkpos = m_Target.BlockData.Pos;
			
			//	目の飛び出し防止に寝床からの向きにあわせて座標を登録
			m_Target.SetLinkObject( m_Base , true );
			// The character faces the direction that ChangeObjectDir derives from the bed's
			// direction.
			m_Base.SetDir( RoomUtility.ChangeObjectDir( m_Target.GetDir() ) );

			if ( m_SleepFloor != m_Base.FloorID )
			{
				m_Base.ChangeFloor( m_SleepFloor );
			}

			if ( m_Target.GetDir() == CharacterDefine.eDir.R )
			{
				m_Base.SetGridPosition( (int)linkpos.x + 2 , (int)linkpos.y - 1 , m_SleepFloor );
			}
			else
			{
				m_Base.SetGridPosition( (int)linkpos.x - 1 , (int)linkpos.y + 2 , m_SleepFloor );
			}

			m_AnimeMap.SetMarkingGroup( CRC32.Calc( "Sleep" ) );

			// Recorded after placement, so it is the bedside position that SleepMoveOut slides
			// back to.
			m_BackUpPos = m_Owner.CacheTransform.position;
		}

		//	相対位置座標系バインド対象の座標計算
		public void	CalcTargetTrs()
		{
			Transform	ptag;

			// The attach point is chosen from the character's grid cell; the object's own
			// transform is used when none is found.
			ptag = m_Target.GetAttachTransform( m_Base.GetGridPos() );

			if ( ptag == null )
			{
				m_BindTrs = m_Target.CacheTransform;
			}
			else
			{
				m_BindTrs = ptag;
			}
		}

		//	羽布団のメッシュ表示切り替え
		void SetBedComforterView( bool fview )
		{
			Transform	pttag;

			// If the child named obj_0 is not found, the comforter's visibility is left unchanged.
			pttag = RoomUtility.FindTransform( m_Target.CacheTransform , "obj_0" , 16 );

			if ( pttag != null )
			{
				pttag.gameObject.SetActive( fview );
			}
		}

		//	中断処理
		public bool EventCancel( RoomObjectCtrlChara hbase , bool fcancel )
		{
			// fcancel is ignored. The cancel is accepted only when the action wakes by itself or
			// the target is no longer available; otherwise false is returned and the sleep
			// continues.
			if ( m_EventQue || !m_Target.IsAvailable() )
			{
				// Before MainMove the lock and link are still held and must be released here.
				if ( (int)m_Step < (int)eSleepStep.MainMove )
				{
					m_Target.LinkKeyLock( false );
					m_Target.SetLinkObject( m_Base , false );
				}

				// The comforter is shown again unless the action has already ended.
				if ( (int)m_Step < (int)eSleepStep.End )
				{
					SetBedComforterView( true );
				}

				// The character is placed as MainMove would place it, so a cancelled sleep ends in
				// the same spot as a finished one.
				if ( m_FloorChg )
				{
					m_Base.ChangeFloor( 0 );

					RoomGridState	topgrid = m_Builder.GetGridStatus( 0 );

					//	一回フロア番号を更新して次のフロアに補正させる
					m_Base.ChangeFloor( 0 );

					//	寝ているチャラリビングまで移動
					Vector2		pos = topgrid.CalcFreeMovePoint();
					m_Base.SetGridPosition( (int)pos.x , (int)pos.y , 0 );
				}
				else
				{
					m_Base.SetGridPosition( (int)m_MainOwnerPos.x , (int)m_MainOwnerPos.y , 0 );
				}

				return true;
			}
			
			return false;
		}

		//	破棄要求
		public void Release()
		{
		}
	}
}
