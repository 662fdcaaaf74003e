/*
 * Keeps the per-character state for characters placed in a player's rooms: schedule, flag bits,
 * touch-item result and pending schedule drops. Server records enter through
 * AddRoomInChara(PlayerFieldPartyMember), which decodes the Base64 ASCII JSON schedule. They leave
 * through CreateRoomInChara and CreateRoomInCharaSchedule, which encode it back; the latter also
 * drains the drop list. The Flags int mirrors the booleans: CheckDefaultScheduleUp unpacks it and
 * UserStateFlagUp repacks it. CheckManageCharaID reconciles the list against a placement array and
 * reports entries, moves and exits through a CharaInOutEvent callback.
 */
using System;
using System.Collections.Generic;

namespace Star
{
	/**
	 * @brief フィールドキャラクターユーザデータ
	 */
	public class UserFieldCharaData
	{
		/// <summary>
		/// Callback CheckManageCharaID invokes with In for an added character, StateChg for a moved
		/// one and Out for a removed one.
		/// </summary>
		public delegate void CharaInOutEvent( eUpState finout, RoomInCharaData pchara );

		public enum eUpState : int
		{
			In = 0,				//!< 入室.
			Out = 1,			//!< 退室.
			StateChg = 2,		//!< 状態変更.
		};

		/// <summary>
		/// One placement row fed to CheckManageCharaID; rows whose ManageID is -1 are skipped
		/// there. CreateSetUpData builds an array of these.
		/// </summary>
		public struct UpFieldCharaData
		{
			public long ManageID;			//!< マネージID.
			public int RoomID;				//!< 配置部屋.
			public int LiveIdx;				//!< 配置部屋インデックス.
			public int CharaID;				//!< キャラID.
		};

		/// <summary>
		/// Live state of one placed character; m_Schedule must be non-null before
		/// SetSchedulePlayTime, PushScheduleDropItem or SetScheduleDropKey is called, since they
		/// dereference it directly.
		/// </summary>
		public class RoomInCharaData
		{
			public long ServerManageID;		//!< サーバー管理ID.

			public long ManageID;			//!< フィールドマネージID.
			public int CharacterID;			//!< キャラID.
			public int PlayScheduleTagID;	//!< 現在再生中のスケジュールタグ.
			public int ScheduleTagID;		//!< 行動ID.
			public long TownBuildManageID;	//!< 配置場所.
			public int RoomID;				//!< 部屋No.
			public int LiveIdx;				//!< 部屋内入室位置.

			public int TouchItemResultNo;	//!< タッチアイテム対象クエストID.

			/// <summary>
			/// Bits follow the outer constants: 1 TOUCH_ITEM_NEW, 2 TOUCH_ITEM_SP, 4
			/// CHANGE_SCHEDULE, 8 NEW_SCHEDULE, SCHEDULE_MARK (32) for m_ScheduleBaseUp.
			/// </summary>
			public int Flags;				//!< フラグ.

			/// <summary>
			/// Set true by SetSchedule and set false only when CreateRoomInCharaSchedule serializes
			/// the schedule.
			/// </summary>
			public bool m_NewUpSchedule;	//!< 鯖から持ってきたものを保存する用.

			/// <summary>
			/// Set true by CreateInitCharaSchedule and ReserveReCreateSchedule; cleared at the
			/// start of CheckDefaultScheduleUp and by ClearReservedReCreateSchedule.
			/// </summary>
			public bool m_isNewCreateSchedule = false;  //!< 新規作成用.

			public UserScheduleData.Play m_Schedule;	//!< スケジュール保持.

			public int m_ScheduleDropItemIcon;	//!< スケジュール中ドロップアイテム用.

			public bool m_NewSchedule;			//!< スケジュール更新.
			public bool m_ChangeScheduleTag;	//!< 行動変化.
			public bool m_TouchItemNew;			//!< 新規アイテム入手.
			public bool m_TouchItemSp;			//!< レアアイテム入手.
			public bool m_ScheduleBaseUp;		//!< サーバ側再設計.

			/// <summary>
			/// Filled by PushScheduleDropItem, turned into the server array and emptied by
			/// CreateRoomInCharaSchedule.
			/// </summary>
			public List< ScheduleDropItem > m_DropList;	//!< ドロップリスト.

			/**
			 * @brief コンストラクタ.
			 */
			public RoomInCharaData( long fmanageid, int fcharaid, int froomno, int liveIdx )
			{
				// -1 marks "not set": ServerManageID stays -1 until server data overwrites it, and
				// TouchItemResultNo -1 means no touch item. m_Schedule is left null here.
				ServerManageID = -1;
				TownBuildManageID = -1;
				CharacterID = fcharaid;
				ManageID = fmanageid;
				ScheduleTagID = -1;
				RoomID = froomno;
				LiveIdx = liveIdx;
				TouchItemResultNo = -1;
				Flags = 0;

				m_DropList = new List<ScheduleDropItem>();
			}

			/**
			 * @brief 受信したデータでチェックして、
			 */
			public void CheckDefaultScheduleUp( long ftimes )
			{
				// Cleared first so the flag ends true only when this call builds a fresh schedule.
				m_isNewCreateSchedule = false;

				if (m_Schedule == null) {
					CreateInitCharaSchedule( ftimes );
				}
				// Only sets booleans, never clears them, so flags raised earlier survive. Example:
				// Flags 12 turns on m_NewSchedule (8) and m_ChangeScheduleTag (4).
				if( ( Flags & 8 ) != 0 ) { m_NewSchedule = true; }
				if( ( Flags & 4 ) != 0 ) { m_ChangeScheduleTag = true; }
				if( ( Flags & 1 ) != 0 ) { m_TouchItemNew = true; }
				if( ( Flags & 2 ) != 0 ) { m_TouchItemSp = true; }
				if( ( Flags & SCHEDULE_MARK ) != 0 ) { m_ScheduleBaseUp = true; }
			}

			/**
			 * @brief 初期設定生成.
			 */
			public void CreateInitCharaSchedule( long fsystemtime )
			{
				// Builds a day list for ManageID at the given time, passing whether RoomID is
				// above 1, then runs TimeToScheduleStateUp with the SetUp state.
				UserScheduleData.ListPack wSchePack = new UserScheduleData.ListPack();
				ScheduleDataBase.GetScheduleSetUpDB().CreateList( ManageID, fsystemtime, ref wSchePack, ( ( RoomID > 1 ) ? true : false ) );
				UserScheduleUtil.TimeToScheduleStateUp( wSchePack, eTownMoveState.SetUp, fsystemtime );

				//! 初期スケジュール生成.
				SetSchedule( wSchePack );

				// Must follow SetSchedule, which creates m_Schedule when it is null; the play-time
				// setter does not.
				SetSchedulePlayTime( fsystemtime );

				// Places the character from the segment that covers the current time.
				SetLinkObjectPack( wSchePack, fsystemtime );

				m_isNewCreateSchedule = true;
			}

			/**
			 * @brief リンクする施設のセットアップ.
			 */
			public void SetLinkObjectPack( UserScheduleData.ListPack pschedule, long fsec )
			{
				int		i;
				int wSize = pschedule.GetListNum();

				// Times are reduced with GetDayTimeSec so they compare against segment wake times.
				fsec = ScheduleTimeUtil.GetDayTimeSec( fsec );
				for( i = 0; i < wSize; i ++ ) {
					UserScheduleData.Seg wseg = pschedule.GetTable( i );
					// A segment covers [WakeTime, WakeTime+UseTime); with wake 3600 and use 1800
					// it matches 3600 through 5399. Only Room and Sleep segments move the
					// character to the room access ID and copy the tag.
					if( wseg.m_WakeTime <= fsec && ( wseg.m_WakeTime + wseg.m_UseTime ) > fsec ) {
						switch( wseg.m_Type ) {
						case UserScheduleData.eType.Room:
							TownBuildManageID = TownDefine.ROOM_ACCESS_MNG_ID;
							ScheduleTagID = PlayScheduleTagID = wseg.m_TagNameID;
							break;
						case UserScheduleData.eType.Sleep:
							TownBuildManageID = TownDefine.ROOM_ACCESS_MNG_ID;
							ScheduleTagID = PlayScheduleTagID = wseg.m_TagNameID;
							break;
						case UserScheduleData.eType.GoOut:
							break;
						case UserScheduleData.eType.Query:
							break;

						case UserScheduleData.eType.TimeState:
						case UserScheduleData.eType.TimeChg:

						default:
							break;
						}

						// Stops at the first covering segment whatever its type, so later
						// overlapping segments are ignored.
						break;
					}
				}
			}

			/**
			 * @brief カレンダー対応中(計画スケジュールが変わっているか確認.
			 */
			public void ChkUpSchedule( bool frefresh, long fsystemtime )
			{
				// Without a schedule a new list is built and state-updated. With one, a list is
				// rebuilt only on frefresh; that path skips TimeToScheduleStateUp and raises
				// m_ScheduleBaseUp.
				UserScheduleData.ListPack wSchePack = null;
				if( m_Schedule == null ) {
					wSchePack = new UserScheduleData.ListPack();
					ScheduleDataBase.GetScheduleSetUpDB().CreateList( ManageID, fsystemtime, ref wSchePack, ( ( RoomID > 1 ) ? true : false ) );
					UserScheduleUtil.TimeToScheduleStateUp( wSchePack, eTownMoveState.SetUp, fsystemtime );

					m_NewSchedule = true;
				}else {
					if( frefresh ) {
						wSchePack = new UserScheduleData.ListPack();
						m_NewSchedule = true;

						ScheduleDataBase.GetScheduleSetUpDB().CreateList( ManageID, fsystemtime, ref wSchePack, ( ( RoomID > 1 ) ? true : false ) );
						m_ScheduleBaseUp = true;
					}
				}

				// m_NewSchedule can already be true from Flags while wSchePack is null (schedule
				// present, no refresh); then nothing is stacked.
				if( m_NewSchedule && wSchePack != null ) {
					SetSchedule( wSchePack );
				}
			}

			/**
			 * @brief スケジュールドロップアイテム設定.
			 */
			private void SetScheduleDropParam( int fscheduletag, int fcharaid, int fscheduletimes, eTownMoveState fupmove )
			{
				// Drops the previous key (-1, 0) before the new tag's key is computed, so an old
				// drop cannot carry over.
				SetScheduleDropKey( -1, 0.0f );
				ScheduleNameUtil.CalcScheduleTagToDropItemKey( this, fscheduletag, fscheduletimes, fcharaid, fupmove );
			}

			/**
			 * @brief ステータスのフラグセット.
			 */
			public void UserStateFlagUp()
			{
				// Rebuilt from zero, so SCHEDULE_CLEAR (16) and any bit without a boolean is
				// dropped. Example: only m_TouchItemNew and m_TouchItemSp true gives 3.
				Flags = 0;
				if( m_NewSchedule ) { Flags |= 8; }
				if( m_ChangeScheduleTag ) { Flags |= 4; }
				if( m_TouchItemNew ) { Flags |= 1; }
				if( m_TouchItemSp ) { Flags |= 2; }
				if( m_ScheduleBaseUp ) { Flags |= SCHEDULE_MARK; }
			}

			/**
			 * @brief 移動.
			 */
			public void ChangeBuildPoint( long fpointmngid, int fscheduletag, int fnewscheudletag, int fscheduletime, int fchrid, long fkeytime, eTownMoveState fupmove )
			{
				//! ドロップリストに追加.
				PushScheduleDropItem( ScheduleTimeUtil.ChangeBaseTimeToDateTime( fkeytime ).Ticks );

				// The drop push above runs first so it records the key of the schedule being left;
				// SetScheduleDropParam then replaces that key. The touch flags reset on every
				// move, but TouchItemResultNo keeps its old value unless a roll below succeeds.
				TownBuildManageID = fpointmngid;
				SetScheduleDropParam( fscheduletag, fchrid, fscheduletime, fupmove );
				m_TouchItemNew = false;
				m_TouchItemSp = false;

				// Touch items are rolled only when the tag actually changes.
				if( ScheduleTagID != fscheduletag ) {
						m_ChangeScheduleTag = true;

						//! アイテム振り分け.
						int				i;
						int				wloop;
						ScheduleNameDB_Param pparam = ScheduleNameUtil.GetScheduleNameTag( fscheduletag );
						// Needs at least two group weights: index 0 for the base group, index 1
						// for the special group.
						if( pparam.m_GroupWakeUp.Length > 1 ) {
							// Range(0,100) on ints yields 0..99. Example with GroupWakeUp {30,10}:
							// roll 25 gives -5 (base group); roll 35 gives 5, then -5 (special
							// group); roll 50 leaves 10 and nothing is won.
							int wtmp = UnityEngine.Random.Range( 0, 100 );
							wtmp -= pparam.m_GroupWakeUp[ 0 ];
							if( wtmp <= 0 ) {
								wloop = pparam.m_ResultBaseNo.Length;
								// Loop count is the shorter array length, so both arrays stay in
								// range; an empty table skips the roll.
								if( pparam.m_WakeBaseUp.Length < wloop ) { wloop = pparam.m_WakeBaseUp.Length; }
								if( wloop > 0 ) {
									// Cumulative pick: with WakeBaseUp {40,0,60}, roll 70 goes 30,
									// 30, -30 and picks index 2. Zero-weight entries are never
									// chosen even when the running value is already at or below
									// zero.
									int wupr = UnityEngine.Random.Range( 0, 100 );
									for( i = 0; i < wloop; i ++ ) {
										wupr -= pparam.m_WakeBaseUp[ i ];
										if( wupr <= 0 && pparam.m_WakeBaseUp[ i ] != 0 ) {
											m_TouchItemNew = true;
											TouchItemResultNo = pparam.m_ResultBaseNo[ i ];
											break;
										}
									}
								}
							}else {
								wtmp -= pparam.m_GroupWakeUp[ 1 ];
								if( wtmp <= 0 ) {
									wloop = pparam.m_ResultSpNo.Length;
									if( pparam.m_WakeSpUp.Length < wloop ) { wloop = pparam.m_WakeSpUp.Length; }
									if( wloop > 0 ) {
										int wupr = UnityEngine.Random.Range( 0, 100 );
										for( i = 0; i < wloop; i ++ ) {
											wupr -= pparam.m_WakeSpUp[ i ];
											if( wupr <= 0 && pparam.m_WakeSpUp[ i ] != 0 ) {
												m_TouchItemSp = true;
												// A special win also counts as new, so bits 1 and 2
												// are both set.
												m_TouchItemNew = true;
												TouchItemResultNo = pparam.m_ResultSpNo[ i ];
												break;
											}
										}
									}
								}
							}
						}
				}

				// Assigned only after the comparison above, which needs the old tag.
				ScheduleTagID = fscheduletag;
				PlayScheduleTagID = fnewscheudletag;
				UserStateFlagUp();
			}

			/**
			 * @brief THインベントアイコンクリア.
			 */
			public void ClearTouchItemEvent()
			{
				// Clears only the new-item flag; the rare flag and TouchItemResultNo stay.
				m_TouchItemNew = false;
				UserStateFlagUp();
			}

			/**
			 * @brief タッチアイテム新規取得クリア.
			 */
			public void ClearTouchItemNew()
			{
				m_TouchItemNew = false;
				m_TouchItemSp = false;
				TouchItemResultNo = -1;
				UserStateFlagUp();
			}

			/**
			 * @brief ドロップリスト作成.
			 */
			public WWWTypes.DropPresent[] CreateDropItemList()
			{
				// One DropPresent per recorded drop, in push order; an empty list gives an empty
				// array.
				WWWTypes.DropPresent[] wlist = new WWWTypes.DropPresent[ m_DropList.Count ];

				for( int i = 0; i < m_DropList.Count; i ++ ) {
					wlist[ i ] = new WWWTypes.DropPresent();
					wlist[ i ].itemNo = m_DropList[ i ].m_ItemNo;
					wlist[ i ].presentAt = m_DropList[ i ].m_DropTime;
					wlist[ i ].magnification = m_DropList[ i ].m_Mag;
				}

				return wlist;
			}

			/**
			 * @brief スケジュール再作成予約セット.
			 */
			public void ReserveReCreateSchedule()
			{
				m_isNewCreateSchedule = true;
			}

			/**
			 * @brief 予約に変更が無いか調べる.
			 */
			public bool IsReservedReCreateSchedule()
			{
				return m_isNewCreateSchedule;
			}

			/**
			 * @brief 作成予約クリア.
			 */
			public void ClearReservedReCreateSchedule()
			{
				m_isNewCreateSchedule = false;
			}


			/// <summary>
			/// Creates the Play object lazily and stacks the list onto it, then marks it for
			/// upload.
			/// </summary>
			public void SetSchedule( UserScheduleData.ListPack pschedule )
			{
				if (m_Schedule == null) {
					m_Schedule = new UserScheduleData.Play();
				}
				m_Schedule.StackList (pschedule);
				m_NewUpSchedule = true;
			}

			/// <summary>
			/// Returns the first day list of the current schedule, or null when there is none.
			/// </summary>
			public UserScheduleData.ListPack GetScheduleList(long fsettingtime)
			{
				if (m_Schedule == null) {
					return null;
				}
				return m_Schedule.m_DayListUp [ 0 ];
			}

			/// <summary>
			/// 0 stands for "no schedule".
			/// </summary>
			public long GetSchedulePlayTime()
			{
				if (m_Schedule == null) {
					return 0L;
				}
				return m_Schedule.m_PlayTime;
			}

			public void SetSchedulePlayTime(long fplaytime)
			{
				m_Schedule.m_PlayTime = fplaytime;
			}

			/**
			 * @brief ドロップアイテム記録.
			 */
			public void PushScheduleDropItem( long fdroptime )
			{
				// Records a drop only when a key is pending (not -1); fdroptime is DateTime ticks,
				// as ChangeBuildPoint passes. The key is reset afterwards in every case, so each
				// key is recorded at most once.
				if( m_Schedule.m_DropItemID != -1 ) {
					System.DateTime	wdt = new System.DateTime( fdroptime );
					UnityEngine.Debug.Log( "Present For You!!!!!!! " + m_Schedule.m_DropItemID + " (" + wdt + ")" );
					ScheduleDropItem wdp = new ScheduleDropItem();

					wdp.m_ItemNo = m_Schedule.m_DropItemID;
					wdp.m_DropTime = fdroptime;
					wdp.m_Mag = m_Schedule.m_DropMagKey;
					m_DropList.Add( wdp );
				}

				//! リセット.
				m_Schedule.m_DropItemID = -1;
				m_Schedule.m_DropMagKey = 0f;
			}

			/**
			 * @brief 作業時間計算.
			 */
			public void SetScheduleDropKey( int fdropkey, float fmagkey )
			{
				m_Schedule.m_DropItemID = fdropkey;
				m_Schedule.m_DropMagKey = fmagkey;
			}

			/**
			 * @brief ドロップリストクリア.
			 */
			public void ClearDropItemList()
			{
				m_DropList.Clear();
			}
		};

		/// <summary>
		/// One recorded drop: item number, tick time and magnification.
		/// </summary>
		public class ScheduleDropItem
		{
			public int m_ItemNo;
			public long m_DropTime;
			public float m_Mag;
		};

		/// <summary>
		/// Bit values used in RoomInCharaData.Flags.
		/// </summary>
		public const int TOUCH_ITEM_NEW			= (1<<0);		//!< アイテムステータス確認フラグ(新規に入っています).
		public const int TOUCH_ITEM_SP			= (1<<1);		//!< 新規アイテムステータス(レアを含む場合).
		public const int CHANGE_SCHEDULE		= (1<<2);		//!< スケジュールの行動が変わっているかチェック(家事->食事とかタイムスケジュールが変更した時).
		public const int NEW_SCHEDULE			= (1<<3);		//!< サーバ鯖から許可込のスケジュール設定が飛んできた時（スケジュール画面でスケジュールの予約変えると新しく鯖から評価したスケジュールが飛んでくる).
		public const int SCHEDULE_CLEAR			= (1<<4);		//!< スケジュールイベントクリアしたぜ.
		public const int SCHEDULE_MARK			= (1<<5);		//!< サーバ側設計処理変更時のチェック.

		public const int ROOM_CATEGORY_MAIN		= 1;			//!< メインの部屋.
		public const int ROOM_CATEGORY_SUB		= 2;			//!< サブの部屋.

		/// <summary>
		/// CreateSetUpData puts the first 5 characters in room 1 and the rest in room 2.
		/// </summary>
		public const int ROOM_LIVE_MAX			= 5;			//!< 1部屋あたりの最大人数.
		public const int ROOM_NUM_MAX			= 2;			//!< 最大部屋数.

		public const int Version = 0;

		// ver1 - 施設スケジュール小分け対応、ドロップはScheduleタグではなくスケジュールの時間になった.
		public const int ScheduleVersion = 1;

		/// <summary>
		/// Insertion order is the order GetRoomInCharaAt indexes.
		/// </summary>
		private List< RoomInCharaData > m_RoomInChara = new List< RoomInCharaData >();	//!< 部屋にいるキャラ.

		/// <summary>
		/// Compared by ClearAll to decide whether the list is kept.
		/// </summary>
		public long MngID = -1L;	//!< このバージョンの管理ID.

		public long ScheduleTime;	//!< スケジュールチェック時間.

		/**
		 * @brief コンストラクタ.
		 */
		public UserFieldCharaData()
		{
		}

		/// <summary>
		/// When characterId is not positive it is looked up through the managed character; if that
		/// lookup returns null, the non-positive ID is kept. Flags are copied raw; the booleans
		/// stay unset until CheckDefaultScheduleUp.
		/// </summary>
		public void AddRoomInChara(WWWTypes.PlayerFieldPartyMember pwwwfldchara)
		{
			int wcharaid = pwwwfldchara.characterId;

			if (wcharaid <= 0) {
				UserCharacterData ucd = UserCharaUtil.GetCharaData (pwwwfldchara.managedCharacterId);
				if (ucd != null) {
					wcharaid = ucd.Param.CharaID;
				}
			}

			RoomInCharaData wdata = new RoomInCharaData(pwwwfldchara.managedCharacterId, wcharaid, pwwwfldchara.roomId, pwwwfldchara.liveIdx);

			wdata.ServerManageID = pwwwfldchara.managedPartyMemberId;
			wdata.PlayScheduleTagID = pwwwfldchara.scheduleId;
			wdata.ScheduleTagID = pwwwfldchara.scheduleTag;
			wdata.TouchItemResultNo = pwwwfldchara.touchItemResultNo;
			wdata.TownBuildManageID = pwwwfldchara.managedFacilityId;
			wdata.Flags = pwwwfldchara.flag;
			// A missing running tag (0 or less) falls back to the schedule tag.
			if (wdata.PlayScheduleTagID <= 0) {
				wdata.PlayScheduleTagID = wdata.ScheduleTagID;
			}
			// スケジュールデータ読み込み.
			// サーバにあったデータを入れる.
			if (pwwwfldchara.scheduleTable != null) {
				// Reverses the encoding in CreateRoomInChara: Base64 to ASCII JSON to Play.
				string outstr = System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(pwwwfldchara.scheduleTable));
				wdata.m_Schedule = Newtonsoft.Json.JsonConvert.DeserializeObject<UserScheduleData.Play> (outstr);
			}

			// 加える.
			m_RoomInChara.Add ( wdata );
		}


		/// <summary>
		/// fchrmngid must be in the list; the lookup result is used without a null check.
		/// </summary>
		public WWWTypes.PlayerFieldPartyMember CreateRoomInChara(long fchrmngid)
		{
			RoomInCharaData wdata = GetRoomInChara(fchrmngid);
			WWWTypes.PlayerFieldPartyMember wwwdata = new WWWTypes.PlayerFieldPartyMember ();

			wwwdata.managedPartyMemberId = wdata.ServerManageID;		//!< 管理ID.
			wwwdata.managedCharacterId = wdata.ManageID;			// キャラ管理id.
			wwwdata.characterId = wdata.CharacterID;				// charaid.
			wwwdata.scheduleId = wdata.PlayScheduleTagID;			// 実行中スケジュール.
			wwwdata.scheduleTag = wdata.ScheduleTagID;			// タグid
			wwwdata.managedFacilityId = wdata.TownBuildManageID;		//!< 施設管理id.
			wwwdata.roomId = wdata.RoomID;							//!< 部屋No.
			wwwdata.liveIdx = wdata.LiveIdx;						//!< 部屋内入室位置.
			wwwdata.touchItemResultNo = wdata.TouchItemResultNo;	//!< タッチアイテム対象クエストid.
			wwwdata.flag = wdata.Flags;								//!< フラグ.

			if( wdata.m_Schedule != null ) {
				// The version is written into the live schedule before serializing, so the
				// in-memory object keeps it.
				wdata.m_Schedule.m_Version = ScheduleVersion;
				string wstr = Newtonsoft.Json.JsonConvert.SerializeObject (wdata.m_Schedule);
				wwwdata.scheduleTable = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(wstr));
			}

			return wwwdata;
		}

		/// <summary>
		/// Drains the drop list, so a second call without new drops sends an empty dropPresent.
		/// Sending the schedule clears m_NewUpSchedule.
		/// </summary>
		public WWWTypes.ChangeScheduleMember CreateRoomInCharaSchedule(long fchrmngid)
		{
			RoomInCharaData wdata = GetRoomInChara(fchrmngid);
			WWWTypes.ChangeScheduleMember wwwdata = new WWWTypes.ChangeScheduleMember();
			
			wwwdata.managedPartyMemberId = wdata.ServerManageID;		//!< 管理ID.
			wwwdata.scheduleId = wdata.PlayScheduleTagID;			// 実行中スケジュール.
			wwwdata.scheduleTag = wdata.ScheduleTagID;			// タグid
			wwwdata.managedFacilityId = wdata.TownBuildManageID;		//!< 施設管理id.
			wwwdata.touchItemResultNo = wdata.TouchItemResultNo;	//!< タッチアイテム対象クエストid.
			wwwdata.flag = wdata.Flags;								//!< フラグ.
			wwwdata.scheduleTable = null;
			wwwdata.dropPresent = wdata.CreateDropItemList ();
			wdata.ClearDropItemList ();

			if( wdata.m_Schedule != null ) {
				wdata.m_Schedule.m_Version = ScheduleVersion;
				string wstr = Newtonsoft.Json.JsonConvert.SerializeObject (wdata.m_Schedule);
				wwwdata.scheduleTable = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(wstr));
				wdata.m_NewUpSchedule = false;
			}

			return wwwdata;
		}

		/**
		 * @brief 全クリア.
		 */
		public void ClearAll(long fmanageid = -1)
		{
			// The list survives only when the same non -1 ID is passed again. Example: MngID 5,
			// ClearAll(5) keeps it; ClearAll(7) clears and sets 7; ClearAll() clears and sets -1.
			if( fmanageid == -1 || fmanageid != MngID ) {
				//! データクリア.
				m_RoomInChara.Clear();
			}

			MngID = fmanageid;
		}

		/**
		 * @brief 検出.
		 */
		public void CheckManageCharaID( UpFieldCharaData[] fcharamngid, CharaInOutEvent pcallback = null )
		{
			// bfunc and len2 cover only the entries present at entry, so characters added in this
			// call are neither searched nor removed later in it. A new ManageID listed twice in
			// the input is therefore added twice.
			int		len = fcharamngid.Length;
			int		len2 = m_RoomInChara.Count;
			int		i, j;
			bool	bfind, bcng;
			bool[]	bfunc = new bool[ m_RoomInChara.Count ];

			//! チェック.
			for( i = 0; i < len; i ++ ) {
				// A -1 row matches nothing, so it cannot keep an existing character alive.
				if( fcharamngid[ i ].ManageID != -1 ) {
					bfind = false;
					for( j = 0; j < len2; j ++ ) {
						if( m_RoomInChara[ j ].ManageID == fcharamngid[ i ].ManageID ) {
							bfunc[ j ] = true;
							bfind = true;
							bcng = false;
							// Room and index are always written, but StateChg fires only when
							// either differed.
							if( m_RoomInChara[ j ].RoomID != fcharamngid[ i ].RoomID || m_RoomInChara[ j ].LiveIdx != fcharamngid[ i ].LiveIdx ) {
								bcng = true;
							}
							m_RoomInChara[ j ].RoomID = fcharamngid[ i ].RoomID;
							m_RoomInChara[ j ].LiveIdx = fcharamngid[ i ].LiveIdx;
							if( bcng && pcallback != null ) {
								pcallback( eUpState.StateChg, m_RoomInChara[ j ] );
							}
							break;
						}
					}
					if( !bfind ) {
						RoomInCharaData wdata = AddRoomInChara( fcharamngid[ i ].ManageID, fcharamngid[ i ].CharaID, fcharamngid[ i ].RoomID, fcharamngid[ i ].LiveIdx );
						if( pcallback != null ) {
							pcallback( eUpState.In, wdata );
						}
					}
				}
			}

			// Walks backwards so RemoveAt does not shift indices still to be checked; Out fires
			// while the entry is still in the list.
			for( i = len2 - 1; i >= 0; i -- ) {
				if( bfunc[ i ] == false ) {
					if( pcallback != null ) {
						pcallback( eUpState.Out, m_RoomInChara[ i ] );
					}
					m_RoomInChara.RemoveAt( i );
				}
			}
			bfunc = null;
		}

		/**
		 * @brief 初期リスト生成.
		 */
		public static UpFieldCharaData[] CreateSetUpData( long[] charaMngIDs )
		{
			// LiveIdx is the global index, not per room. Example with 7 IDs: 0–4 go to room 1, 5
			// and 6 to room 2 with LiveIdx 5 and 6. CharaID stays 0 when no character data is
			// found.
			int i;
			UpFieldCharaData[] pup = new UpFieldCharaData[ charaMngIDs.Length ];

			for( i = 0; i < charaMngIDs.Length; i ++ ) {
				pup[ i ].ManageID = charaMngIDs[ i ];
				if( i < ROOM_LIVE_MAX ) {
					pup[ i ].RoomID = 1;
				}else {
					pup[ i ].RoomID = 2;
				}
				pup[ i ].LiveIdx = i;

				//! キャラ情報を取得.
				UserCharacterData ucd = UserCharaUtil.GetCharaData( charaMngIDs[ i ] );
				if( ucd != null ) {
					pup[ i ].CharaID = ucd.Param.CharaID;
				}
			}

			return pup;
		}

		/// <summary>
		/// Unlike ClearAll, sets the ID without touching the list.
		/// </summary>
		public void UpManageID( long fmanageid )
		{
			MngID = fmanageid;
		}

		/**
		 * @brief キャラ追加.
		 */
		public RoomInCharaData AddRoomInChara( long fmanageid, int fcharaid, int froomno = 0, int liveIdx = 0 )
		{
			// No duplicate check; callers use IsEntryFldChara or GetRoomInChara first if needed.
			RoomInCharaData pdata = new RoomInCharaData( fmanageid, fcharaid, froomno, liveIdx );
			m_RoomInChara.Add( pdata );
			return pdata;
		}

		/**
		 * @brief キャラを取る.
		 */
		public void RemoveRoomInChara( long fmanageid )
		{
			// Removes only the first matching entry.
			for( int i = 0; i < m_RoomInChara.Count; i ++ ) {
				if( m_RoomInChara[ i ].ManageID == fmanageid ) {
					m_RoomInChara.RemoveAt( i );
					break;
				}
			}
		}

		/**
		 * @brief 部屋にいるキャラ数を取得.
		 */
		public	int	GetRoomInCharaNum()
		{
			return	m_RoomInChara.Count;
		}

		/**
		 * @brief 部屋にいるキャラデータ取得.
		 */
		public RoomInCharaData GetRoomInCharaAt( int findex )
		{
			// Out-of-range indices throw ArgumentOutOfRangeException from List.
			return	m_RoomInChara[ findex ];
		}

		/**
		 * @brief 指定した部屋にいるキャラ情報取得.
		 */
		public RoomInCharaData GetRoomInChara( long fmanageid )
		{
			// Linear search returning the first match, or null when none matches.
			int		i;
			int lcount = m_RoomInChara.Count;
			for( i = 0; i < lcount; i++ ) {
				if (m_RoomInChara[i].ManageID == fmanageid) {
						// 見つけたのでそれを返して終了.
						return m_RoomInChara [i];
				}
			}
			return null;
		}

		/**
		 * @brief 室内にいるキャラ一覧取得.
		 */
		public long[] GetRoomInCharaManageID()
		{
			// Ten slots, equal to ROOM_LIVE_MAX × ROOM_NUM_MAX, indexed by LiveIdx; empty slots
			// hold -1. Negative LiveIdx is skipped, a later entry with the same LiveIdx overwrites
			// an earlier one, and LiveIdx 10 or more throws.
			long[] r = new long[10];
			// 初期化.
			for (int i = 0; i < r.Length; ++i) {
				r [i] = -1L;
			}

			int finddata;
			for( finddata = 0; finddata < m_RoomInChara.Count; finddata ++ ){
				// 実体に値が入ったところに入れる.
				if (m_RoomInChara [finddata].LiveIdx >= 0) {
					r [m_RoomInChara [finddata].LiveIdx] = m_RoomInChara [finddata].ManageID;
				}
			}

			return	r;
		}


		/**
		 * @brief 施設マネージIDのキャラマネージID一覧取得.
		 */
		public long[] GetMaskBuildMngIDInCharaManageID( long fbuildmanageid )
		{
			// Two passes, counting then filling, so the array is exactly as long as the matches.
			long[] r;
			int		i, cnt;
			
			cnt = 0;
			for( i = 0; i < m_RoomInChara.Count; i ++ ) {
				if( m_RoomInChara[ i ].TownBuildManageID == fbuildmanageid ) {
					cnt ++;
				}
			}
			
			r = new long[ cnt ];
			cnt = 0;
			for( i = 0; i < m_RoomInChara.Count; i ++ ) {
				if( m_RoomInChara[ i ].TownBuildManageID == fbuildmanageid ) {
					r[ cnt ] = m_RoomInChara[ i ].ManageID;
					cnt ++;
				}
			}
			
			return	r;
		}

		/**
		 * @brief 施設マネージIDのキャラマネージID一覧取得.
		 */
		public long[] GetNoMaskBuildMngIDInCharaManageID( long fbuildmanageid )
		{
			// Complement of the previous method: characters whose facility ID differs.
			long[] r;
			int		i, cnt;
			
			cnt = 0;
			for( i = 0; i < m_RoomInChara.Count; i ++ ) {
				if( m_RoomInChara[ i ].TownBuildManageID != fbuildmanageid ) {
					cnt ++;
				}
			}
			
			r = new long[ cnt ];
			cnt = 0;
			for( i = 0; i < m_RoomInChara.Count; i ++ ) {
				if( m_RoomInChara[ i ].TownBuildManageID != fbuildmanageid ) {
					r[ cnt ] = m_RoomInChara[ i ].ManageID;
					cnt ++;
				}
			}
			
			return	r;
		}

		/**
		 * @brief 存在しているかどうか.
		 */
		public bool IsEntryFldChara( long fmanageid )
		{
			// Same test as GetRoomInChara(fmanageid) != null.
			int			i, l;
			bool		bret = false;
			for( l = GetRoomInCharaNum(), i = 0; i < l; i ++ ) {
				if( GetRoomInCharaAt( i ).ManageID == fmanageid ) {
					bret = true;
					break;
				}
			}
			
			return	bret;
		}

	};
}
