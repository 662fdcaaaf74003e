/*
 * Follows one character through its daily schedule and moves it between the room and town
 * buildings. UpdateTimeChk advances the active schedule segment as time passes. ScheduleEventFunc
 * turns a segment into a target stay and raises m_ChangeCheckPoint, and UpdateHandle then sends a
 * move request whose search callback depends on that stay. CallBackTownMove receives the chosen
 * building, writes it back to the character's room record and notifies m_Callback. That record,
 * fetched each time through UserCharaUtil.GetRoomChara(m_ManageID), holds the state that persists.
 */
namespace Star
{
	/// <summary>
	/// フィールドで生成、保持するキャラハンドル
	/// </summary>
	public class FieldObjHandleChara
	{
		/// <summary>
		/// Upper limit on how many base pop-up message ids are kept for one schedule tag.
		/// </summary>
		private const int POP_STACK_MAX = 6;
		public long m_ManageID;
		public int m_RoomID;
		public int m_CharaID;
		//　紐付いおぅ拠点管理ID
		public long m_LinkBuildMngID;
		//　滞在しているビルド内位置
		public eCharaStay m_StayType;
		/// <summary>
		/// Target stay set by ScheduleEventFunc; UpdateHandle acts on it only while
		/// m_ChangeCheckPoint is true.
		/// </summary>
		public eCharaStay m_NextStay;
		public bool m_ChangeCheckPoint;
		public int[] m_PopUpMessageID;
		/// <summary>
		/// Starts at 1 so a random pick before UpScheduleParamerter has run reads slot 0.
		/// </summary>
		public byte m_PopUpMsgMax;
		public int m_SpPopUpMessageID;
		public int m_ScheduleTagID;		//　現在のスケジュールタグ
		public int m_PlayScheduleTag;
		/// <summary>
		/// Segment duration multiplied by 1000, for example 1800 becomes 1800000.
		/// </summary>
		public int m_ScheduleTagTime;
		public bool m_SearchActive;
		private	bool	m_SpPopMode;
		public int m_EntryPoint;
		public FeedBackCharaCallBack m_Callback;
		private UserScheduleData.ListPack m_Schedule;
		/// <summary>
		/// m_PlayIndex is the active segment; m_PlayTagTime is the second of the day at which that
		/// segment started, and m_PlayTimeSec is the last time that was checked.
		/// </summary>
		private int m_PlayIndex;
		private long m_PlayTimeSec;
		private long m_PlayTagTime;
		private long m_LastChangePlayTagTime;

		public FieldObjHandleChara(long fmngid, int froomid)
		{
			m_ManageID = fmngid;
			m_RoomID = froomid;
			m_PopUpMessageID = new int[POP_STACK_MAX];
			m_PopUpMsgMax = 1;
		}

		/// <summary>
		/// InitEventTime must run before InitBuildUpParam, because the latter reads m_Schedule and
		/// m_PlayIndex, which InitEventTime sets.
		/// </summary>
		public void		SetUpChara(int faccesskey, long fmngid, long fsettimesec)
		{
			m_ManageID = fmngid;
			m_PlayTimeSec = fsettimesec;
			m_CharaID = UserCharaUtil.GetCharaData(m_ManageID).Param.CharaID;
			InitEventTime(fsettimesec, UserCharaUtil.GetCharaParam(m_ManageID).m_NamedType);
			InitBuildUpParam();
		}

		public void		LinkFeedBackCall(FeedBackCharaCallBack pback)
		{
			m_Callback = pback;
		}
		public long		GetStayBuildMngID()
		{
			return	m_LinkBuildMngID;
		}

		public void ReleaseParam()
		{
		}

		public eCharaStay GetStayScene()
		{
			return m_StayType;
		}

		/// <summary>
		/// Takes the linked building and tag from the room record and sets both the current and the
		/// next stay from the active segment's type. An End segment leaves the stay unchanged. The
		/// return value is false on every path.
		/// </summary>
		public bool InitBuildUpParam()
		{
			bool	bret = false;
			m_LinkBuildMngID = TownDefine.ROOM_ACCESS_MNG_ID;
			//　オブジェクト管理テーブルの生成オプション情報
			UserScheduleData.Seg	ptable;

			UserFieldCharaData.RoomInCharaData	pdata = UserCharaUtil.GetRoomChara(m_ManageID);
			m_LinkBuildMngID = pdata.TownBuildManageID;
			m_PlayScheduleTag = pdata.PlayScheduleTagID;
			ptable = m_Schedule.GetTable(m_PlayIndex);
			switch(ptable.m_Type){
				case UserScheduleData.eType.Non:
				case UserScheduleData.eType.Room:
					m_StayType = eCharaStay.Room;
					m_NextStay = eCharaStay.Room;
				break;
				case UserScheduleData.eType.Office:
					m_StayType = eCharaStay.Content;
					m_NextStay = eCharaStay.Content;
				break;
				case UserScheduleData.eType.Sleep:
					m_StayType = eCharaStay.Sleep;
					m_NextStay = eCharaStay.Sleep;
				break;
				case UserScheduleData.eType.Town:
					m_StayType = eCharaStay.Buf;
					m_NextStay = eCharaStay.Buf;
				break;
				case UserScheduleData.eType.System:
					m_StayType = eCharaStay.Menu;
					m_NextStay = eCharaStay.Menu;
				break;
			}
			// The tag and duration come from the same segment, and the pop-up list is rebuilt for
			// that tag.
			ptable = m_Schedule.GetTable(m_PlayIndex);
			m_ScheduleTagID = ptable.m_TagNameID;
			m_ScheduleTagTime = ptable.m_UseTime*1000;
			UpScheduleParamerter();
			return	bret;
		}

		public void		Destroy()
		{
		}

		public void BackRoomMove(FieldBuildMapReq preqmng)
		{
			// Forces the schedule back to a no-point move and clears the drop key, then requests a
			// move whose first callback targets the room access point directly.
			m_PlayScheduleTag = UserScheduleUtil.MoveToScheduleStateUp( m_Schedule ,eTownMoveState.NonPointMove ,m_PlayIndex, -1 );
			UserFieldCharaData.RoomInCharaData	pdata = UserCharaUtil.GetRoomChara(m_ManageID);
			pdata.SetScheduleDropKey(-1,0.0f);
			preqmng.CharaMoveBuildPoint(m_ManageID, m_LinkBuildMngID, CallbackRoomMove, CallBackTownMove);
		}

		public void UpdateHandle(FieldBuildMapReq preqmng)
		{
			// Sleep and Room go straight to the room access point; Buf, Content and Menu search
			// for a building. The stay set here can still be overridden by CallBackTownMove when
			// the move resolves.
			if (m_ChangeCheckPoint){
				switch(m_NextStay){
				case eCharaStay.Sleep://　仮想処理
					m_StayType = m_NextStay;
					preqmng.CharaMoveBuildPoint(m_ManageID, m_LinkBuildMngID, CallbackRoomMove, CallBackTownMove);
					break;
				case eCharaStay.Room:
					m_StayType = m_NextStay;
					preqmng.CharaMoveBuildPoint(m_ManageID, m_LinkBuildMngID, CallbackRoomMove, CallBackTownMove);
					break;
				case eCharaStay.Buf:
					preqmng.CharaMoveBuildPoint(m_ManageID, m_LinkBuildMngID, CalcBackTownSearch, CallBackTownMove);
					m_StayType = m_NextStay;
					break;
				case eCharaStay.Content:
					preqmng.CharaMoveBuildPoint(m_ManageID, m_LinkBuildMngID, CalcBackContentSearch, CallBackTownMove);
					m_StayType = m_NextStay;
					break;
				case eCharaStay.Menu:
					preqmng.CharaMoveBuildPoint(m_ManageID, m_LinkBuildMngID, CalcBackMenuSearch, CallBackTownMove);
					m_StayType = m_NextStay;
					break;
				}
				if (m_Callback != null){
					m_Callback(eCallBackType.StayChange, this);
				}
				// Cleared after the request is sent, so each ScheduleEventFunc call leads to at
				// most one move.
				m_ChangeCheckPoint = false;
			}
		}


		//　拠点検索前
		private	bool	CallbackRoomMove( FieldBuildMap	pmng ,ref TownSearchResult presult )
		{
			presult.m_MoveTargetMngID = TownDefine.ROOM_ACCESS_MNG_ID;
			presult.m_UpState = eTownMoveState.TargetMove;
			return	true;
		}
		private	bool	CalcBackContentSearch( FieldBuildMap	pmng ,ref TownSearchResult presult )
		{
			return	pmng.GetCheckBuildAreaMngID(m_ManageID, m_ScheduleTagID, ref presult);
		}
		//　拠点検索前
		private	bool	CalcBackTownSearch( FieldBuildMap	pmng ,ref TownSearchResult presult )
		{
			return	pmng.GetFreeBufAccessMngID(m_ManageID, m_ScheduleTagID, ref presult);
		}
		//　拠点検索前
		private	bool	CalcBackMenuSearch( FieldBuildMap	pmng ,ref TownSearchResult presult )
		{
			return	pmng.GetCheckBuildMenuMngID( m_ManageID ,m_ScheduleTagID ,ref presult);
		}

		//　移動先決定
		void CallBackTownMove(eTownMoveState fupmove, long fnextpointmngid, long ftimekey)
		{
			UserFieldCharaData.RoomInCharaData	pdata = UserCharaUtil.GetRoomChara(m_ManageID);
			// The result is written to the room record before the fallback below; when the move
			// finds no point or lands at the room, the character counts as in its room unless it
			// is going to sleep. For example, a failed town search (NonPointMove) with a Buf
			// target ends as Room.
			m_LinkBuildMngID = fnextpointmngid;
			m_PlayScheduleTag = UserScheduleUtil.MoveToScheduleStateUp( m_Schedule ,fupmove, m_PlayIndex, fnextpointmngid);
			pdata.ChangeBuildPoint(m_LinkBuildMngID, m_ScheduleTagID ,m_PlayScheduleTag,m_ScheduleTagTime, m_CharaID, ftimekey, fupmove);
			if ((fupmove == eTownMoveState.NonPointMove) || (m_LinkBuildMngID == TownDefine.ROOM_ACCESS_MNG_ID)){
				if (m_NextStay == eCharaStay.Sleep){
					m_StayType = m_NextStay;
				}else{
					m_StayType = m_NextStay = eCharaStay.Room;
				}
				m_LinkBuildMngID = TownDefine.ROOM_ACCESS_MNG_ID;
			}
			if (m_Callback != null){
				m_Callback(eCallBackType.MoveBuild, this);
			}
		}


		public void ScheduleEventFunc(UserScheduleData.eType ftype, UserScheduleData.Seg pdata)
		{
			// Non does nothing and End has no case; every other type copies the segment's tag and
			// duration, picks the matching stay and flags a move for the next UpdateHandle.
			switch(ftype){
				case UserScheduleData.eType.Non:
					break;
				case UserScheduleData.eType.Sleep:
				{
					m_ScheduleTagID = pdata.m_TagNameID;
					m_ScheduleTagTime = pdata.m_UseTime*1000;
					m_NextStay = eCharaStay.Sleep;
					m_ChangeCheckPoint = true;
				}
				break;
				case UserScheduleData.eType.Office:
				{
					m_ScheduleTagID = pdata.m_TagNameID;
					m_ScheduleTagTime = pdata.m_UseTime*1000;
					m_NextStay = eCharaStay.Content;
					m_ChangeCheckPoint = true;
				}
				break;
				case UserScheduleData.eType.Town:
				{
					m_ScheduleTagID = pdata.m_TagNameID;
					m_ScheduleTagTime = pdata.m_UseTime*1000;
					m_NextStay = eCharaStay.Buf;
					m_ChangeCheckPoint = true;
				}
				break;
				case UserScheduleData.eType.Room:
				{
					m_ScheduleTagID = pdata.m_TagNameID;
					m_ScheduleTagTime = pdata.m_UseTime*1000;
					m_NextStay = eCharaStay.Room;
					m_ChangeCheckPoint = true;
				}
				break;
				case UserScheduleData.eType.System:
				{
					m_ScheduleTagID = pdata.m_TagNameID;
					m_ScheduleTagTime = pdata.m_UseTime*1000;
					m_NextStay = eCharaStay.Menu;
					m_ChangeCheckPoint = true;
				}
				break;
			}
		}
		//　スケジュールクエで行き先が変わって来た時の通知
		private void ScheduleQueFunc( UserScheduleData.Seg pdata)
		{
			// Listeners are notified first and the pop-up ids are refreshed afterwards.
			if ( m_Callback != null){
				m_Callback( eCallBackType.ScheduleChange ,this );
			}
			UpScheduleParamerter();
		}
		//　スケジュールタグの情報を整理する
		public void UpScheduleParamerter()
		{
			ScheduleNameDB_Param	pt;
			pt = ScheduleNameUtil.GetScheduleNameTag( m_ScheduleTagID);
			int	i;
			// Copies at most POP_STACK_MAX ids, for example 8 base messages keep the first 6;
			// slots beyond the new count keep their old values.
			int	max = pt.m_BaseMessage.Length;
			if(max > POP_STACK_MAX){
				max = POP_STACK_MAX;
			}
			m_PopUpMsgMax = (byte)max;
			for(i=0;i<max;i++){
				m_PopUpMessageID[i] = pt.m_BaseMessage[i];
			}
		}

		/// <summary>
		/// ドロップアイテムを拾った時の専用のキャラ切り替えチェック
		/// </summary>
		/// <returns><c>true</c>, if schedule change tag was ised, <c>false</c> otherwise.</returns>
		public bool		IsScheduleChangeTag()
		{
			UserFieldCharaData.RoomInCharaData	pdat = UserCharaUtil.GetRoomChara( m_ManageID);
			return	pdat.m_ChangeScheduleTag;
			
		}
		public int		GetScheduleTagItemLevel()
		{
			UserFieldCharaData.RoomInCharaData	pdat = UserCharaUtil.GetRoomChara( m_ManageID);
			return	pdat.m_ScheduleDropItemIcon;
		}
		public bool		IsTouchItemNew()
		{
			UserFieldCharaData.RoomInCharaData	pdat = UserCharaUtil.GetRoomChara( m_ManageID);
			return	pdat.m_TouchItemNew;
		}
		/// <summary>
		/// Returns 1 when the touched item is the special kind and 0 otherwise.
		/// </summary>
		public int		GetTouchItemNewLevel()
		{
			UserFieldCharaData.RoomInCharaData	pdat = UserCharaUtil.GetRoomChara( m_ManageID);
			if(pdat.m_TouchItemSp == true){
				return	1;
			}
			return	0;
		}

		public void		SetScheduleChangeTagUp()
		{
			UserFieldCharaData.RoomInCharaData	pdat = UserCharaUtil.GetRoomChara( m_ManageID);
			pdat.m_ChangeScheduleTag = false;
		}

		public int		GetStayToTownObjectID()
		{
			int	retobjid = 0;
			int	i;
			UserTownData	pTownData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;
			// Linear search of the town's build objects for the linked building; returns 0 when
			// none matches.
			for(i = 0;i<pTownData.GetBuildObjectDataNum();i++){
				if(pTownData.GetBuildObjectDataAt(i).m_ManageID == m_LinkBuildMngID){
					retobjid = pTownData.GetBuildObjectDataAt(i).m_ObjID;
					break;
				}
			}
			return	retobjid;
		}

		public bool		CalcScheduleChangeTagDrop(IFldNetComModule.CallBack pcallback)
		{
			bool	bretdrop = false;
			UserFieldCharaData.RoomInCharaData	pdat = UserCharaUtil.GetRoomChara( m_ManageID);
			m_SpPopMode = false;
			// The touch-item command is sent only when a new touch item is pending, and only then
			// is the result true; the event is cleared before sending, and special mode records
			// whether the item was the special kind.
			if(pdat.m_TouchItemNew == true){
				FldComPartyScript	pscript = new FldComPartyScript();
				m_SpPopMode = false;
				if(pdat.m_TouchItemSp == true){
					m_SpPopMode = true;
				}
				pdat.ClearTouchItemEvent();
				pscript.StackSendCmd( FldComPartyScript.eCmd.TouchItem ,pdat.ManageID ,pcallback);
				bretdrop = true;
				pscript.PlaySend();
			}

			// Picks a special message on every call, whether or not an item was sent; Unity's
			// integer Random.Range excludes the upper bound, so the index is 0..max-1, and with no
			// special messages the id is 0.
			ScheduleNameDB_Param	pt;
			pt = ScheduleNameUtil.GetScheduleNameTag( m_ScheduleTagID);
			int	i;
			int	max = pt.m_SpMessage.Length;
			if(max > 0){
				i = UnityEngine.Random.Range(0,max);
				m_SpPopUpMessageID = pt.m_SpMessage[i];
			}else{
				m_SpPopUpMessageID = 0;
			}
			return	bretdrop;
		}
		public bool		IsPopUpKeySpMode()
		{
			return	m_SpPopMode;
		}
		public void		ClearDropItemState()
		{
			UserFieldCharaData.RoomInCharaData	pdat = UserCharaUtil.GetRoomChara( m_ManageID);
			pdat.ClearTouchItemNew();
			m_SpPopMode = false;
		}

		public int GetScheduleToPopMessageID()
		{
			int	ret = 0;
			{
				int	idx;
				// The index is 0..m_PopUpMsgMax-1 because the upper bound is exclusive.
				idx = UnityEngine.Random.Range(0,m_PopUpMsgMax);
				ret = m_PopUpMessageID[idx];
			}
			return	ret;
		}

		public int GetTagDropMessageID()
		{
			return	m_SpPopUpMessageID;
		}

		public long		GetLastScheduleSettingTime()
		{
			if(m_Schedule == null){
				return	0;
			}
			// The stored setting time is divided by 10,000,000, the same factor SetStateChangeTime
			// multiplies seconds by, before it is turned into a day key.
			return	ScheduleTimeUtil.GetDayKey(m_Schedule.m_SettingTime / 10000000L );
		}

		public long		GetLastPlayScheduleTagTime()
		{
			if(m_Schedule == null){
				return	0;
			}
			return	m_LastChangePlayTagTime;
		}

		public bool		IsMatchIdealSchedule()
		{
			if(m_Schedule == null){
				return	true;
			}
			//　今いる時間に該当するスケジュールのオプションと一致するかどうか
			for(int i = 0;i<m_Schedule.GetListNum();i++){
				UserScheduleData.Seg	p = m_Schedule.GetTable(i);
				int	tsec = ScheduleTimeUtil.GetDayTimeSec( m_PlayTimeSec);
				if((tsec >= p.m_WakeTime)&&(tsec < p.m_WakeTime + p.m_UseTime)){
					if((p.m_TagNameID != m_ScheduleTagID)||(p.m_TagNameID != m_PlayScheduleTag)||(i != m_PlayIndex)){
						return	false;
					}
				}
			}
			return	true;
		}

		private void	ForceChangePlayIdx(int idx)
		{
			// Indexes at or past the end are ignored. The start time is the sum of earlier
			// durations, for example durations 3600 and 1800 with idx 2 give 5400.
			if(idx >= m_Schedule.GetListNum()){
				return;
			}
			m_PlayTagTime = 0;
			m_PlayIndex = idx;
			for(int i=0;i<m_Schedule.GetListNum();i++){
				if(i < idx){
					UserScheduleData.Seg	pd;
					pd = m_Schedule.GetTable(i);
					m_PlayTagTime += pd.m_UseTime;
				}
			}
		}

		public bool UpdateTimeChk(long checkTimeSec)
		{
			bool	bchange = false;
			// A new day resets to the first segment and always counts as a change.
			if(ScheduleTimeUtil.GetDayKey(checkTimeSec) != ScheduleTimeUtil.GetDayKey(m_PlayTimeSec)){
				bchange = true;
				m_PlayIndex = 0;
				m_PlayTagTime = 0;
			}else{
				// dspdat is the number of seconds since the active segment started. Each segment
				// it fully covers advances the index. For example, with tag time 0, durations 3600
				// and 1800 and a time of 4000: 4000 - 3600 = 400 moves to index 1 with tag time
				// 3600, then 400 - 1800 is negative and the loop stops.
				long	dspdat = ScheduleTimeUtil.GetDayTimeSec(checkTimeSec) - m_PlayTagTime;
				if(m_Schedule != null){
					int	max = m_Schedule.GetListNum();
					while(dspdat >= 0){
						UserScheduleData.Seg	pdata = m_Schedule.GetTable(m_PlayIndex);
						dspdat -= pdata.m_UseTime;
						if(dspdat >= 0){
							m_PlayTagTime += pdata.m_UseTime;
							m_PlayIndex++;
							bchange = true;
							if(m_PlayIndex >= max){
								break;
							}
						}
					}
				}
			}
			// The checked time is always persisted, and even without advancing, a mismatch with
			// the ideal schedule is still reported as a change.
			m_PlayTimeSec = checkTimeSec;
			UserFieldCharaData.RoomInCharaData	pdat = UserCharaUtil.GetRoomChara( m_ManageID);
			pdat.SetSchedulePlayTime(m_PlayTimeSec);
			if(bchange == false){
				if(IsMatchIdealSchedule() == false){
					bchange = true;
				}
			}
			return	bchange;
		}


		public void InitEventTime(long fsettingtime, int fnamekey)
		{
			//　デフォルトスケジュールの取得
			UserFieldCharaData.RoomInCharaData	pdat = UserCharaUtil.GetRoomChara( m_ManageID);
			// The default schedule is set up before the list is fetched, and the change time is
			// scaled down to seconds.
			pdat.CheckDefaultScheduleUp(fsettingtime);
			m_Schedule = pdat.GetScheduleList(fsettingtime);
			m_LastChangePlayTagTime = m_Schedule.m_ChangeStateTime / 10000000L;
			m_PlayIndex = 0;
			m_PlayTimeSec = pdat.GetSchedulePlayTime();
			m_PlayTagTime = ScheduleTimeUtil.GetDayTimeSec(m_PlayTimeSec);
			long	wsec = m_PlayTagTime;
			UserScheduleData.Seg	pseg;
			int	max = m_Schedule.GetListNum();
			// Finds the first segment that starts later than now, steps back one and uses that
			// segment's start. For example, with wake times 0, 21600 and 43200 at 30000, index 2
			// is later, so the index becomes 1 and the tag time 21600.
			for(int i=0;i<max;i++){
				pseg = m_Schedule.GetTable(m_PlayIndex);
				if(pseg.m_WakeTime > wsec){
					m_PlayIndex--;
					pseg = m_Schedule.GetTable(m_PlayIndex);
					m_PlayTagTime = pseg.m_WakeTime;
					break;
				}
				m_PlayIndex++;
			}
		}

		/// <summary>
		/// Uses the same start-segment search as InitEventTime, but from a given time, and persists
		/// that time to the room record.
		/// </summary>
		public void FitScheduleTime(long ftimesec)
		{
			m_PlayIndex = 0;
			m_PlayTimeSec = ftimesec;
			m_PlayTagTime = ScheduleTimeUtil.GetDayTimeSec(ftimesec);
			long	wsec = m_PlayTagTime;
			UserScheduleData.Seg	pseg;
			int	max = m_Schedule.GetListNum();
			for(int i=0;i<max;i++){
				pseg = m_Schedule.GetTable(m_PlayIndex);
				if(pseg.m_WakeTime > wsec){
					m_PlayIndex--;
					pseg = m_Schedule.GetTable(m_PlayIndex);
					m_PlayTagTime = pseg.m_WakeTime;
					break;
				}
				m_PlayIndex++;
			}
			UserFieldCharaData.RoomInCharaData	pdat = UserCharaUtil.GetRoomChara( m_ManageID);
			pdat.SetSchedulePlayTime(m_PlayTimeSec);
		}

		public void	RefleshSchedule(long fsystemtime)
		{
			UserFieldCharaData.RoomInCharaData	pdat = UserCharaUtil.GetRoomChara( m_ManageID);
			// Forces the room record to recheck its schedule, then reloads the list and its change
			// time in seconds.
			pdat.ChkUpSchedule(true, fsystemtime);
			m_Schedule = pdat.GetScheduleList(fsystemtime);
			m_LastChangePlayTagTime = m_Schedule.m_ChangeStateTime / 10000000L;
		}

		public void		SetStateChangeTime(long fsystemtime)
		{
			UserFieldCharaData.RoomInCharaData	pdat = UserCharaUtil.GetRoomChara( m_ManageID);
			// The first day entry stores the time multiplied by 10,000,000, while this object
			// keeps it in seconds.
			pdat.m_Schedule.m_DayListUp[0].m_ChangeStateTime = fsystemtime * 1000L * 1000L * 10L;
			m_LastChangePlayTagTime = fsystemtime;
		}
		public void		SetScheduleTime(long fuptime)
		{
			// Realigns to the time, then notifies ScheduleChange and refreshes pop-ups from the
			// new active segment.
			FitScheduleTime(fuptime);
			UserScheduleData.Seg	pseg = m_Schedule.GetTable(m_PlayIndex);
			ScheduleQueFunc( pseg);
		}

		public void PlaySceheduleTag(int ftagno, FieldBuildMapReq preqmng)
		{
			// Jumps to the segment, queues its stay change and sends the move in the same call.
			ForceChangePlayIdx(ftagno);
			UserScheduleData.Seg	pseg = m_Schedule.GetTable(ftagno);
			ScheduleEventFunc( pseg.m_Type ,pseg);
			UpdateHandle(preqmng);
		}

		public UserScheduleData.ListPack GetScheduleList()
		{
			return	m_Schedule;
		}

		public bool		IsBuildToScheduleChange()
		{
			bool	bret = false;
			{
				// Clears the drop key for every remaining segment, from the active one on, that
				// CheckTagToBuilding accepts, and returns true if any did.
				for(int i=m_PlayIndex;i<m_Schedule.GetListNum();i++){
					if(UserScheduleUtil.CheckTagToBuilding(m_Schedule, i) == true){
						UserFieldCharaData.RoomInCharaData	pdata = UserCharaUtil.GetRoomChara(m_ManageID);
						pdata.SetScheduleDropKey(-1,0.0f);
						bret = true;
					}
				}
			}
			return	bret;
		}


		public ScheduleUIDataPack CreateScheduleUIData()
		{
			ScheduleUIDataPack	ppack = new ScheduleUIDataPack();
			int	max = m_Schedule.GetListNum();
			UserScheduleData.Seg	p;
			int i;
			int	num = 0;
			// The first pass counts the entries to show so the array can be sized; both passes
			// must accept the same five types, or the fill pass would index past the array.
			for(i=0;i<max;i++){
				p = m_Schedule.GetTable(i);
				switch(p.m_Type){
					case UserScheduleData.eType.Non://　なし← 何かする時の予約にとっておく
						break;
					case UserScheduleData.eType.Room://　部屋にいる← メモリア
					case UserScheduleData.eType.Office://　事務所にいる人と会える
					case UserScheduleData.eType.Town://　街に出る　← 街にいるキャラを生成、専用スケジュールでクエストに行く
					case UserScheduleData.eType.System://　専用スケジュール←　クエストへ行く
					case UserScheduleData.eType.Sleep://　睡眠中
						num ++;
						break;
					case UserScheduleData.eType.End:
						break;
				}
			}
			ppack.m_Table = new ScheduleUIData[num];
			num = 0;
			for(i=0;i<max;i++){
				p = m_Schedule.GetTable(i);
				bool	bworkset = false;
				eScheduleSegName	workstr;
				eScheduleTypeUIType	worktype = eScheduleTypeUIType.Sleep;
				workstr = eScheduleSegName.Sleep;
				switch(p.m_Type){
					case UserScheduleData.eType.Non://　なし← 何かする時の予約にとっておく
						break;
					case UserScheduleData.eType.Sleep://　睡眠中
						bworkset = true;
						worktype = eScheduleTypeUIType.Sleep;
						workstr = eScheduleSegName.Sleep;
						break;
					case UserScheduleData.eType.Room://　部屋にいる← メモリア
						bworkset = true;
						worktype = eScheduleTypeUIType.Room;
						workstr = eScheduleSegName.Room;
						break;
					case UserScheduleData.eType.Office://　事務所にいる人と会える
						bworkset = true;
						workstr = eScheduleSegName.Office;
						worktype = eScheduleTypeUIType.Office;
						break;
					case UserScheduleData.eType.Town://　街に出る　← 街にいるキャラを生成、専用スケジュールでクエストに行く
						bworkset = true;
						workstr = eScheduleSegName.Buf;
						worktype = eScheduleTypeUIType.Town;
						break;
					case UserScheduleData.eType.System://　専用スケジュール←　クエストへ行く
						bworkset = true;
						workstr = eScheduleSegName.System;
						worktype = eScheduleTypeUIType.System;
						break;
					case UserScheduleData.eType.End:
						break;
				}
				if(bworkset == true){
					// Wake and use times are divided by 60, for example 25200 seconds becomes 420.
					ppack.m_Table[num].m_WakeTime = (p.m_WakeTime / 60);//	目覚まし時間
					ppack.m_Table[num].m_NameTagID = p.m_TagNameID;//		テーブルから設定
					ppack.m_Table[num].m_SegNameID = (int)workstr;//			過程の名前
					ppack.m_Table[num].m_Time = (p.m_UseTime / 60);//			過程の利用時間
					ppack.m_Table[num].m_Type = worktype;
					num++;
				}
			}

			return	ppack;
		}
	
	}
}
