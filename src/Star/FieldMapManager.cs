/*
 * Runs the town field simulation as one MonoBehaviour whose static entry points act through a
 * single instance, Inst. CheckWakeUpObject sets up the schedule and drop databases and adds the
 * component disabled. IsSetUp is polled until those databases report ready; it then builds the
 * command queue, request manager, build map and character table once and enables the component.
 * Each Update advances character schedules, sends party commands and passes the requests that
 * characters raise to the build map. The static building edits change the map and then ask
 * characters whose schedules depend on buildings to recompute them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star {
	public class FieldMapManager : MonoBehaviour { 
		/// <summary>
		/// Set by CheckWakeUpObject and cleared only in OnDestroy. Many static entry points
		/// dereference it without checking, so they need CheckWakeUpObject to have run, and most
		/// also need IsSetUp to have succeeded.
		/// </summary>
		static private FieldMapManager Inst = null;
		
		FieldBuildMapReq m_ReqManage = null;

		/// <summary>
		/// Holds the characters currently in rooms. It starts with 4 slots and grows by 4 when
		/// full. A removed character leaves a null slot that AddFldCharacter reuses, so every loop
		/// over the table skips nulls.
		/// </summary>
		FieldObjHandleChara[] m_CharaTable = null;
		FieldBuildMap m_BuildMap = null;

		FieldBuildCmdQue m_ComQue = null;

		/// <summary>
		/// Makes SetResToBuildData run once, because IsSetUp calls it every time the databases
		/// report ready.
		/// </summary>
		bool m_InitSetUp = false;
		long m_StartTime = 0;					//起動時間
		/// <summary>
		/// Update treats this as the start of each simulated span and sets it to the current second
		/// at the end of every frame.
		/// </summary>
		long m_UpdateTime = 0;					//最後に計算を入れた時間

		/// <summary>
		/// Does nothing once Inst exists, so repeated calls never add a second component. The
		/// component starts disabled because Update reads m_CharaTable and m_BuildMap, which stay
		/// null until IsSetUp succeeds.
		/// </summary>
		public static void CheckWakeUpObject(GameObject plink){
			if(Inst == null){
				ScheduleNameUtil.DatabaseSetUp();
				ScheduleDataBase.DatabaseSetUp();
				TownItemDropDatabase.DatabaseSetUp();
				SystemScheduleLinkManager.GetManager();		//ここでインスタンスを作ってOK

				TownDefine.CalcRoomManageID();

				FieldMapManager fcompo = plink.AddComponent< FieldMapManager >();
				Inst = fcompo;
				Inst.SetUpUserDataToManageData();
				Inst.enabled = false;
			}
		}

		/// <summary>
		/// Returns false and changes nothing until all three databases are ready. On success it
		/// builds the field data (only the first time) and enables Update.
		/// </summary>
		public static bool IsSetUp(){
			if(ScheduleNameUtil.IsSetUp() && ScheduleDataBase.IsSetUp() && TownItemDropDatabase.IsSetUp()){
				Inst.SetResToBuildData();
				Inst.enabled = true;
				return true;
			}

			return false;
		}
			
		// Whatever reads the manager may still run in this frame, so Inst stays until the component is gone.
		public static void StoreRelease(){
			if(Inst != null){
				Destroy(Inst);
			}
		}

		void OnDestroy(){
			if(Inst == this){
				Inst = null;
			}
		}

		/// <summary>
		/// Forwards both callbacks to the build map. m_BuildMap is null until IsSetUp has
		/// succeeded.
		/// </summary>
		public static void EntryBuildCallback(BuildUpCallback pbuildup,BuildUpCallback pchangeup){
			Inst.m_BuildMap.EntryCallbackBuildUp(pbuildup,pchangeup);
		}
		
		/// <summary>
		/// An unknown manage ID attaches no callback and raises no error.
		/// </summary>
		public static void EntryBuildState(long fmanageid,FeedBackResultCallback pcallback){
			FieldObjHandleBuild fstate = Inst.m_BuildMap.GetFieldBuildState(fmanageid);
			if(fstate != null){
				fstate.m_Callback = pcallback;
			}
		}

		public static FieldObjHandleBuild GetBuildState(long fmanageid){
			return Inst.m_BuildMap.GetFieldBuildState(fmanageid);
		}

		public static FieldObjHandleChara GetCharaState(long fmanageid){
			return Inst.GetFieldCharaState(fmanageid);
		}

		//起動時間設定
		private void SetUpUserDataToManageData(){
			//起動時間を保存
			ScheduleTimeUtil.SetMarkingTime();
		}

		//要素がロードされた際処理
		private void SetResToBuildData(){
			// The queue and request manager are created first because the build map is constructed
			// around them. ChkRoomInCharaManage runs with no callback, so the first fill of the
			// table raises no Add events. InitRoomInCharaToBuild must follow SetUpTownData, since
			// it looks up build points in the finished map.
			if(!m_InitSetUp){
				m_ComQue = new FieldBuildCmdQue();
				m_ReqManage = new FieldBuildMapReq();
				m_BuildMap = new FieldBuildMap(m_ReqManage,m_ComQue);
				m_BuildMap.SetUpTownData();

				m_CharaTable = new FieldObjHandleChara[4];
				ChkRoomInCharaManage(null);
						
				InitRoomInCharaToBuild();
				
				//最終更新時間を決める
				long fnowtime = SystemScheduleLinkManager.GetChkUpPlayTime();
				m_UpdateTime = fnowtime;
				SystemScheduleLinkManager.ChkUpPlayTime(fnowtime);

				m_InitSetUp = true;
			}
		}
		
		//キャラが変化した
		public void ChkRoomInCharaManage(CharaBuildState pcallback){
			int i,fnum;

			ClearSearchFlag();
			fnum = UserDataUtil.FieldChara.GetRoomInCharaNum();
			
			for(i = 0;i < fnum;i++){
	            UserFieldCharaData.RoomInCharaData froominchara = UserDataUtil.FieldChara.GetRoomInCharaAt(i);

				if(SearchChara(froominchara.ManageID)){
					CheckChangeRoomChara(froominchara.ManageID,froominchara.RoomID,pcallback);
				}
				else{
					AddFldCharacter(froominchara.ManageID,froominchara.RoomID,pcallback);
				}
			}

			DeleteCharaCheck(pcallback);
		}
		
		/// <summary>
		/// Registers each room-in character as a resident of the build point named by its
		/// TownBuildManageID. Characters whose build point is not in the map are skipped.
		/// </summary>
		public void InitRoomInCharaToBuild(){
			int i,fnum;
			
			fnum = UserDataUtil.FieldChara.GetRoomInCharaNum();
			for(i = 0;i < fnum;i++){
	            UserFieldCharaData.RoomInCharaData froominchara = UserDataUtil.FieldChara.GetRoomInCharaAt(i);
				FieldObjHandleBuild fbuildstate = m_BuildMap.GetBuildPointState(froominchara.TownBuildManageID);
				if(fbuildstate != null){
					fbuildstate.AddCharaManageID(froominchara.ManageID);
				}
			}
		}

		void Update() 
      {
			ScheduleTimeUtil.SetMarkingTime();
			long fnowtime = ScheduleTimeUtil.GetSystemTimeSec();
			int i,fnum;
			long old2;
			FieldObjHandleChara fstate;
			CharaScheduleTimeSimulate fsimulate = null;
			
			fnum = m_CharaTable.Length;

			bool local = false;

			// These are the day keys of the last computed time and of now; each character's last
			// schedule day is compared against today's key below.
			old2 = ScheduleTimeUtil.GetDayKey(m_UpdateTime);
			long now2 = ScheduleTimeUtil.GetDayKey( fnowtime);

			//日が変わっていたら再度スケジュールを計算
			List<FieldObjHandleChara> list = null;
			
			for(i = 0;i < fnum;i++){
				fstate = m_CharaTable[i];

				if(fstate != null){
					long llastupdateday = fstate.GetLastScheduleSettingTime();
					// A character needs a full reschedule when its last schedule day is not
					// today's key or its room data reserves a recreation. The reservation is
					// cleared as soon as the character is listed, so it triggers only once.
					if(now2 != llastupdateday ||
						(UserCharaUtil.GetRoomChara(fstate.m_ManageID) != null &&  UserCharaUtil.GetRoomChara(fstate.m_ManageID).IsReservedReCreateSchedule() == true)){
						if(list == null) list = new List<FieldObjHandleChara>();
						
						if(UserCharaUtil.GetRoomChara(fstate.m_ManageID) != null){
							UserCharaUtil.GetRoomChara(fstate.m_ManageID).ClearReservedReCreateSchedule();
						}
						list.Add(fstate);
					}
				}
			}

			
			if(list != null && list.Count > 0){			
				fsimulate = new CharaScheduleTimeSimulate();
				fsimulate.CreateTable(list.Count);
								
				for(int xx=0;xx<list.Count;xx++)
				{
					fstate = list[xx];	
						
					if(fstate != null){
							fsimulate.AddSumilateState(fstate);						//計算対象とする
					}
				}

				//過去の日記分反映（当日は計算しない）
				old2 = ScheduleTimeUtil.GetDayKey(m_UpdateTime);
				// This catch-up pass covers only the listed characters, from the last update up to
				// 0:0 of the day key after old2. m_UpdateTime then moves to 0:0 of today, so the
				// later pass covers only today, and local makes that pass run with its local flag
				// true.
				fsimulate.CalcSimulate2(m_UpdateTime,ScheduleTimeUtil.ChangeUnitTimeSec((int)(old2+1),0,0),m_BuildMap, false,true);
				//更新時間を0:0にセットし直す
				m_UpdateTime = ScheduleTimeUtil.ChangeUnitTimeSec((int)(now2),0,0);
				
				//ローカルは計算をしたと見なす
				local = true;
			}
			else{
				// Without a reschedule, a character is simulated when UpdateTimeChk reports it
				// due, but not while a ChangeSchedule party command is still waiting. The table is
				// sized to the whole character table because any number of characters may qualify.
				for(i = 0;i < fnum;i++){
					fstate = m_CharaTable[i];
	
					if(fstate != null){
						if(fstate.UpdateTimeChk(fnowtime) == true ){		//更新対象（前回より1分前）
							
							if(FldComPartyScript.IsExistWaitCmd(FldComPartyScript.eCmd.ChangeSchedule) == false){
								if(fsimulate == null){
									fsimulate = new CharaScheduleTimeSimulate();
									fsimulate.CreateTable(fnum);
								}
							
								fsimulate.AddSumilateState(fstate);						//計算対象とする
							}
						}
					}
				}	//for end
			}
			
			//ナウを更新
			SystemScheduleLinkManager.ChkUpPlayTime(fnowtime);
			
			if(fsimulate != null){
				FldComPartyScript pccom = new FldComPartyScript();
				// Simulates from m_UpdateTime to now. Party commands are built from the result and
				// sent only when this returns true.
				if(fsimulate.CalcSimulate2(m_UpdateTime,fnowtime,m_BuildMap,local,false) == true){
					
					fsimulate.SetUpPartyCom(pccom);
					pccom.PlaySend();
					
				}
				fsimulate = null;
			}
			
			// Set unconditionally, so the next frame's span starts here even when no character was
			// simulated.
			m_UpdateTime = fnowtime;	//最後に計算した時間の更新

			
			//基本的キャラ側の更新（ビルドへのリクエスト受け付け等)
			for(i = 0;i < m_CharaTable.Length;i++){
				if(m_CharaTable[i] != null){
					m_CharaTable[i].UpdateHandle(m_ReqManage);
				}
			}
			
			if(m_ReqManage.IsRequest() == true){
				m_BuildMap.PlayRequest(m_ReqManage,ScheduleTimeUtil.GetSystemTimeBase());
				m_ReqManage.ClearRequest();
			}
		}

		//ビルド情報の追加
		static public void AddTownBuildObject(int fbuildpoint,int fobjid,long fmanageid){
			// The build point must be above zero and must accept the object. If the manage ID is
			// -1 or has no stored town object, the given object ID and manage ID are passed with
			// the last flag true. When stored data exists, its ObjID and manage ID replace the
			// arguments, with the flag false.
			if(fbuildpoint > 0){
				if(UserTownUtil.CheckPointToBuilding(fbuildpoint,fobjid) == true){	//ビルドのセット先として適切か
					if(fmanageid != -1){
						UserTownObjectData fdata = UserTownUtil.GetTownObjData(fmanageid);

						if(fdata != null){
							Inst.m_BuildMap.AddTownBuildInMakeID(fbuildpoint,fdata.ObjID,fdata.m_ManageID,false);
						}
						else{
							Inst.m_BuildMap.AddTownBuildInMakeID(fbuildpoint,fobjid,fmanageid,true);
						}
					}
					else{
						Inst.m_BuildMap.AddTownBuildInMakeID(fbuildpoint,fobjid,fmanageid,true);
					}
				}
				else{
					Debug.LogWarning("Build Point Not Object\n");
				}
			}
			else{
				Debug.LogWarning("Build Point Error\n");
			}
		}

		/// <summary>
		/// Scans the user's build object data for one placed at the given point, and needs no
		/// instance.
		/// </summary>
		static public bool IsPointToBuilding(int fbuildpoint){
			UserTownData ftowndata = UserDataUtil.TownData;

			for(int i = 0;i < ftowndata.GetBuildObjectDataNum();i++){
				if(ftowndata.GetBuildObjectDataAt(i).m_BuildPointIndex == fbuildpoint){
					return true;
				}
			}

			return false;
		}

		//ビルド情報の組み変え
		static public void ChangeTownBuildObject(int fbuildpoint,int fobjid,long fmanageid){
			// Here CheckBuildToCharaSchedule is handed to the build map as a callback, whereas the
			// edits below call it directly after changing the map.
			Inst.m_BuildMap.ChangeTownBuildObject(fbuildpoint,fobjid,fmanageid,Inst.CheckBuildToCharaSchedule);
		}

		//レベルアップ待ちに設定（ビルドシーンから自動でレベルアップ）
		static public void ChangeTownBuildLevelWait(int fbuildpoint,long fmanageid,bool fopen){
			Inst.m_BuildMap.ChangeBuildLevelUp(fbuildpoint,fmanageid,fopen);
			Inst.CheckBuildToCharaSchedule(true);
		}

		//ビルドを削除する
		static public void RemoveTownBuildObject(long fmanageid,int fbuildpoint,System.Action<bool> callback){
			Inst.m_BuildMap.RemoveTownBuildObject(fmanageid,fbuildpoint,callback);
			Inst.CheckBuildToCharaSchedule(true);
		}

		//エリア交換
		static public void AreaSwapBuild(int fpoint1,int fpoint2){
			int farea1 = TownUtility.GetBuildAreaID(fpoint1);
			int farea2 = TownUtility.GetBuildAreaID(fpoint2);
			Inst.m_BuildMap.AreaSwapBuildTable(farea1,farea2);
			Inst.CheckBuildToCharaSchedule(true);
		}

		//エリア移動
		static public void AreaMoveBuild(int fpoint1,int fpoint2){
			int farea1 = TownUtility.GetBuildAreaID(fpoint1);
			int farea2 = TownUtility.GetBuildAreaID(fpoint2);
			Inst.m_BuildMap.AreaMoveBuild(farea1,farea2);
			Inst.CheckBuildToCharaSchedule(true);
		}

		//ビルドの位置を交換する
		static public void BuildSwapPoint(int fpoint1,int fpoint2){
			Inst.m_BuildMap.BuildSwapPointTable(fpoint1,fpoint2);
			Inst.CheckBuildToCharaSchedule(true);
		}

		//ビルドの位置を変更する
		static public void BuildMovePoint(int fnowpoint,int fnextpoint){
			Inst.m_BuildMap.BuildMovePoint(fnowpoint,fnextpoint);
			Inst.CheckBuildToCharaSchedule(true);
		}

		public void SetInitBuildPoint(long fcharamngid,long fbuildmngid){
			FieldObjHandleBuild fstate = m_BuildMap.GetBuildPointState(fbuildmngid);
			if(fstate != null){
				fstate.AddCharaManageID(fcharamngid);
			}
		}

		static public void RefreshManageChara(CharaBuildState pcallback){
			Inst.ChkRoomInCharaManage(pcallback);
		}

		/// <summary>
		/// Opens the building, stamps its action time in milliseconds and raises its level by one
		/// when a level-up is due. One command then sends a level-up (gem or normal) followed by
		/// ChangeBuild, whose response runs CallbackLevelUpCom. The queued FieldBuildCmdLevelUp
		/// carries pcallback so that handler can complete it. The stored build data must exist,
		/// because fdata is used unchecked.
		/// </summary>
		static public void ActiveBuildObject(long fmanageid,bool fgemup = false,System.Action<bool> pcallback = null){
			UserTownData.BuildObjectData fdata = UserTownUtil.GetTownBuildData(fmanageid);

			//開放フラグを有効にする
			fdata.m_IsOpen = true;
			fdata.SetActionTime(ScheduleTimeUtil.GetSystemTimeMs());

			if(fdata.IsNextLevelUpObj()){
				//レベルアップを加算する
				fdata.AddLevel(1);
			}

			//通常時間経過は０に
			FldComBuildScript fcommand = new FldComBuildScript();
			fcommand.SetMarkTime(fdata.m_ActionTime);

			//レベルアップ（加算と計算類は改めて行う）
			if(fgemup == true){
				fcommand.StackSendCmd(FldComBuildScript.eCmd.GemLevelUpBuild,fmanageid,0,0,null);
			}
			else{
				fcommand.StackSendCmd(FldComBuildScript.eCmd.LevelUpBuild,fmanageid,0,0,null);
			}	
			
			//ビルド更新
			fcommand.StackSendCmd(FldComBuildScript.eCmd.ChangeBuild,fmanageid,0,0, Inst.CallbackLevelUpCom);

			fcommand.PlaySend();	//送信
			
			//コマンドキュー
			FieldBuildCmdLevelUp fupcom = new FieldBuildCmdLevelUp(fmanageid);
			Inst.m_ComQue.AddComQue(fupcom,pcallback);
		}

		//レベルアップのコマンド処理
		private void CallbackLevelUpCom(IFldNetComModule pmodule){
			// Takes the pending level-up from the command queue and does nothing when none is
			// queued. It fires CompBuild before LevelUp on the building's callback and applies the
			// new level's option code. It then reports success to the queued callback and only
			// after that removes the entry.
			FieldObjHandleBuild fstate;
			FieldBuildCmdLevelUp fupcom = m_ComQue.GetQue(typeof(FieldBuildCmdLevelUp)) as FieldBuildCmdLevelUp;
			
			if(fupcom != null){
				fstate = Inst.m_BuildMap.GetFieldBuildState(fupcom.m_ManageID);
				if(fstate != null && fstate.m_Callback != null){
					fstate.m_Callback(eCallBackType.CompBuild,fstate,false);		//完了のコールバック処理
					fstate.m_Callback(eCallBackType.LevelUp,fstate,false);		//上がったレベルのモデルへ
				}

				UserTownData.BuildObjectData fdata = UserTownUtil.GetTownBuildData(fupcom.m_ManageID);
				BuildUpOptionCode(fdata.m_ObjID,fdata.m_Lv);		//上がったレベルの機能拡張
				fupcom.CheckCallback(true);
				m_ComQue.RemoveQue(typeof(FieldBuildCmdLevelUp));		//キューから削除
			}
		}

		//管理IDからキャラの状態を取得
		public FieldObjHandleChara GetFieldCharaState(long fmanageid){
			int i,fnum;
			FieldObjHandleChara fstate = null;

			fnum = m_CharaTable.Length;
			for(i = 0;i < fnum;i++){
				if(m_CharaTable[i] != null && m_CharaTable[i].m_ManageID == fmanageid){
					fstate = m_CharaTable[i];
					break;
				}
			}

			return fstate;
		}

		//キャラの追加
		public void AddFldCharacter(long fmanageid,int froomid,CharaBuildState pcallback,bool fdebug = false){
			// Takes the first null slot. When every slot is full, the table grows by 4 and the
			// character goes into the first new slot; for example, a full 4-slot table becomes 8
			// with the character at index 4. The slot index goes to SetUpChara, and the entry is
			// marked found so that a sweep in progress keeps it.
			int i;
			FieldObjHandleChara fstate;
			bool fempty = false;
			int findex = 0;

			for(i = 0;i < m_CharaTable.Length;i++){
				if(m_CharaTable[i] == null){
					findex = i;
					fempty = true;
					break;
				}
			}

			//空きがなければテーブルを拡張する
			if(fempty == false){
				FieldObjHandleChara[] fnewtable = new FieldObjHandleChara[m_CharaTable.Length+4];
				for(i = 0;i < m_CharaTable.Length;i++){
					fnewtable[i] = m_CharaTable[i];
				}
				findex = m_CharaTable.Length;
				m_CharaTable = null;
				m_CharaTable = fnewtable;
			}

			fstate = new FieldObjHandleChara(fmanageid,froomid);
			m_CharaTable[findex] = fstate;
			fstate.SetUpChara(findex,fmanageid,ScheduleTimeUtil.GetSystemTimeSec());
			fstate.m_SearchActive = true;

			if(pcallback != null){
				pcallback(eCharaBuildUp.Add,fmanageid,froomid);
			}
		}

		//キャラの部屋変更チェック
		public bool CheckChangeRoomChara(long fmanageid,int froomid,CharaBuildState pcallback,bool fdebug = false){
			int i;
			bool fchange = false;

			for(i = 0;i < m_CharaTable.Length;i++){
				if(m_CharaTable[i] != null && m_CharaTable[i].m_ManageID == fmanageid && m_CharaTable[i].m_RoomID != froomid){
					m_CharaTable[i].m_RoomID = froomid;
					if(pcallback != null){
						pcallback(eCharaBuildUp.ChangeRoom,fmanageid,froomid);
					}
					fchange = true;
					break;
				}
			}

			return fchange;
		}

		private void ClearSearchFlag(){
			for(int i = 0;i < m_CharaTable.Length;i++){
				if(m_CharaTable[i] != null){
					m_CharaTable[i].m_SearchActive = false;
				}
			}
		}

		/// <summary>
		/// Marks the first match as found for the current sweep.
		/// </summary>
		private bool SearchChara(long fid){
			for(int i = 0;i < m_CharaTable.Length;i++){
				if(m_CharaTable[i] != null && m_CharaTable[i].m_ManageID == fid){
					m_CharaTable[i].m_SearchActive = true;
					return true;
				}
			}

			return false;
		}

		//検索されなかったキャラを削除
		private bool DeleteCharaCheck(CharaBuildState pcallback){
			int i;
			bool fdelete = false;

			for(i = 0;i < m_CharaTable.Length;i++){
				if(m_CharaTable[i] != null && m_CharaTable[i].m_SearchActive == false){
					if(pcallback != null){
						pcallback(eCharaBuildUp.Del,m_CharaTable[i].m_ManageID,-1);
					}
					m_CharaTable[i].ReleaseParam();
					m_CharaTable[i] = null;
					fdelete = true;
				}
			}

			return fdelete;
		}

		//キャラのスケジュールUI情報を作成
		static public ScheduleUIDataPack GetCharaManageIDToScheduleUIData(long fmanageid){
			ScheduleUIDataPack fdata = null;
			int i,fnum;

			fnum = Inst.m_CharaTable.Length;
			for(i = 0;i < fnum;i++){
				if(Inst.m_CharaTable[i] != null && Inst.m_CharaTable[i].m_ManageID == fmanageid){
					FieldObjHandleChara fstate = Inst.m_CharaTable[i];
					fdata = fstate.CreateScheduleUIData();
					break;
				}
			}

			return fdata;
		}

		//建物アップグレード時の機能拡張用コード処理
		static public void BuildUpOptionCode(int fobjid,int flevel){
			TownObjectListDB_Param fparam = TownObjectListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB, fobjid);
			TownObjectLevelUpDB_Param fobjlvparam = TownObjectLevelUpDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjLvUpDB, fparam.m_LevelUpListID, flevel);


			RoomComUnlockDefault fnetcom;

			switch((eXlsTownUseResourceType)fobjlvparam.m_BuildOptionFunc){
				case eXlsTownUseResourceType.RoomAdd:
					fnetcom = new RoomComUnlockDefault(1);
					fnetcom.PlaySend();
					break;
			}
		}
		
		//ビルド変化時にスケジュールの変更を行うチェック（現状はキャラへのスケジュール更新しかしない）
		private void CheckBuildToCharaSchedule(bool fsuccess = true){
			FldComPartyScript pccom = null;
			
			//変化通知をキャラに送信する
			for(int i = 0;i < m_CharaTable.Length;i++){
				if(m_CharaTable[i] != null && m_CharaTable[i].IsBuildToScheduleChange() == true){
					if(pccom == null){
						pccom = new FldComPartyScript();
					}
					
					pccom.StackSendCmd(FldComPartyScript.eCmd.ChangeSchedule,m_CharaTable[i].m_ManageID,null);		//送信
				}
			}

			if(pccom != null){
				pccom.PlaySend();	//送信
			}
		}


		//メンバー変化のチェック
		public class MemberComCheck{
			bool m_Send = false;
			FldComPartyScript m_ComScript = null;

			public MemberComCheck(){
				m_Send = false;
				m_ComScript = new FldComPartyScript();
			}

			public void CallbackEvent(UserFieldCharaData.eUpState finout,UserFieldCharaData.RoomInCharaData pchara){
				switch(finout){
					case UserFieldCharaData.eUpState.In:
							// A newly arrived character gets its default schedule set at the
							// current second before AddMember is stacked. Its room data is fetched
							// again by manage ID from the user data manager.
							UserFieldCharaData.RoomInCharaData froominchara = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserFieldChara.GetRoomInChara(pchara.ManageID);
							
							//初登場キャラはデフォルトスケジュールを設定を行う
							long fnowtime = ScheduleTimeUtil.GetSystemTimeSec();
							froominchara.CheckDefaultScheduleUp(fnowtime);
						m_ComScript.StackSendCmd(FldComPartyScript.eCmd.AddMember,pchara.ManageID,null);
						break;
						
					case UserFieldCharaData.eUpState.StateChg://スケジュールを変更リクエストを送る
						m_ComScript.StackSendCmd(FldComPartyScript.eCmd.ChangeState,pchara.ManageID,null);
						break;
		                
					case UserFieldCharaData.eUpState.Out:
						// Removal is keyed by ServerManageID, whereas the other cases use
						// ManageID.
						m_ComScript.StackSendCmd(FldComPartyScript.eCmd.RemoveMember,pchara.ServerManageID,null);
						break;
				}
				
				m_Send = true;
			}
			
			public void SendComCheck(){
				if(m_Send == true){
					m_ComScript.PlaySend();
					m_ComScript = null;
				}
			}
		}

		//ビルド変化時のイベント
		public class CBuildStateEvent {
			/// <summary>
			/// Pairs a building with the kind of change it raised.
			/// </summary>
			public FieldObjHandleBuild m_Base;
			public eCallBackType m_Type;

			public CBuildStateEvent(FieldObjHandleBuild pbase,eCallBackType ftype){
				m_Base = pbase;
				m_Type = ftype;
			}
		}
	}
}	//namespace star end
