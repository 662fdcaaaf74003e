/*
 * Holds one town building's field state: the characters lodged in it against its entry limit, a
 * feedback callback, a queue of stacked events, and production worked out from the time since the
 * building's stored action time. FieldMapManager and the build map call in to add and remove
 * residents. When the building is removed, each resident is sent back to its room through the
 * manager's character lookup. SendDropItemCom turns elapsed time into item counts, advances the
 * stored action time and sends one ItemUp per result.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star{
//*********************************************
//Build class
//*********************************************
public class FieldObjHandleBuild{
	public int m_BuildPoint;						//ドロップ中の時はドロップ施設のマネージIDが入る
	
	public int m_TownObjectID;						//施設アイテムID
	
	/// <summary>
	/// Only entries below m_StoreNum are valid. The array grows by 2 whenever it is full, and
	/// m_StoreMax tracks its length.
	/// </summary>
	public long[] m_StoreCharaMngID;				//管理対象のキャラ
	
	public int m_StoreNum = 0;						//現在の管理中の数
	public int m_StoreMax = 2;						//管理できる最大数
	
	public long m_UserMngID;						//建物にあてがわれた管理ＩＤ
	
	public int m_BuildInEntryMax;					//ビルドにキャラが入れる数

	public FeedBackResultCallback m_Callback = null;

	public bool m_StateUp = false;

	public List<StackEventQue> m_StackQue;
	public short m_StackQueNum;

	public FieldObjHandleBuild(){
		m_StackQue = new List<StackEventQue>();
		m_StackQueNum = 0;
		m_StoreCharaMngID = new long[2];
		m_StoreMax = 2;
	}

	//管理中の入居者をくわえる
	public void AddCharaManageID(long fcharamngid){
		// Appends without checking for duplicates; a full table grows by 2, so a third resident
		// turns 2 slots into 4. m_StateUp is set on every change.
		if(m_StoreNum >= m_StoreMax){
			int i;
			long[] fnewalloc = new long[m_StoreMax+2];
			
			//大きくしてつめる
			for(i = 0;i < m_StoreMax;i++){
				fnewalloc[i] = m_StoreCharaMngID[i];
			}
			
			//新テーブルにする
			m_StoreCharaMngID = null;
			m_StoreCharaMngID = fnewalloc;
			
			m_StoreMax += 2;
		}
		
		m_StoreCharaMngID[m_StoreNum] = fcharamngid;
		m_StoreNum += 1;
		
		m_StateUp = true;
	}
	
	//監視テーブルから削除する処理
	public void DelCharaManageID(long fcharamngid){
		// Removes the first match by shifting later entries down one place and writing -1 into the
		// freed last slot. An absent ID changes nothing.
		int i,k;
		
		for(i = 0;i < m_StoreNum;i++){
			if(m_StoreCharaMngID[i] == fcharamngid){
				
				for(k = (i+1);k < m_StoreNum;k++){
					m_StoreCharaMngID[k-1] = m_StoreCharaMngID[k];
				}
				
				m_StoreNum -= 1;
				m_StoreCharaMngID[m_StoreNum] = -1;
				m_StateUp = true;
				break;
			}
		}
	}

	//ビルドに行ったキャラがいるので削除を通知する処理
	public void BackBuildToRemove(FieldBuildMapReq prequest,bool fcallevt = false){
		FieldObjHandleChara fstate;
		
		//解体の告知
		for(int i = 0;i < m_StoreNum;i++){
			fstate = FieldMapManager.GetCharaState(m_StoreCharaMngID[i]);
			if(fstate != null){
				fstate.BackRoomMove(prequest);
			}
		}
		
		//コールバック処理がある場合
		if(m_Callback != null && fcallevt == true){
			m_Callback(eCallBackType.RemoveBuild,this,false);
		}
	}


	/// <summary>
	/// A character already lodged here may stay; otherwise entry needs a free place. For example,
	/// with m_BuildInEntryMax 2 and two residents, a third is refused.
	/// </summary>
	public bool CheckBuildInChara(long fmanageid){
		for(int i = 0;i < m_StoreNum;i++){
			if(m_StoreCharaMngID[i] == fmanageid){
				return true;
			}
		}

		return (m_BuildInEntryMax > m_StoreNum);	//入ってかまわない
	}

	//初期設定
	public void SetUpBuild(long fmngid,int fbuildpoint){
		UserTownData.BuildObjectData fbuilddata;

		m_UserMngID = fmngid;

		m_BuildPoint = fbuildpoint;
		
		// Without stored build data, the object ID and entry limit keep their earlier values.
		fbuilddata = UserTownUtil.GetTownBuildData(m_UserMngID);
		if(fbuilddata != null){
			m_TownObjectID = fbuilddata.m_ObjID;

			m_BuildInEntryMax = UserTownUtil.GetTownResouceData(m_TownObjectID).m_EntryCharaNum;
		}
	}

	//ユーザー情報作らないほうの初期化
	public void SetUpSystemBuild(long fmngid,int fbuildpoint,int fresid){
		m_UserMngID = fmngid;
		
		m_BuildPoint = fbuildpoint;

		m_TownObjectID = fresid;

		m_BuildInEntryMax = UserTownUtil.GetTownResouceData(m_TownObjectID).m_EntryCharaNum;
	}

	//ドロップ方式のアイテム計算取得
	public bool CalcDropItemListNum(ref FieldObjDropItem.DropItemInfo pstate){
		//保存
		long fnowtime;
		long ffirsttime;
		bool fsuccess = false;
		
		// Fills pstate only for an open building whose nonzero action time lies in the past, with
		// the gap measured in milliseconds. It returns false when any of these fail or when no
		// drop table exists for the level.
		UserTownData.BuildObjectData fbuilddata = UserTownUtil.GetTownBuildData(m_UserMngID);
		
		if(fbuilddata != null && fbuilddata.m_IsOpen == true && fbuilddata.m_ActionTime != 0){
			ffirsttime = fbuilddata.m_ActionTime;
			fnowtime = ScheduleTimeUtil.GetSystemTimeMs();
			
			long fgapnumber = (fnowtime - ffirsttime);
			if(fgapnumber > 0){
				TownObjectListDB_Param fdb = UserTownUtil.GetTownResouceData(m_TownObjectID);
				
				//計算されるテーブルがあれば
				if(TownItemDropDatabase.CalcDropPeformsnce(ref pstate, fdb.m_LevelUpListID, fbuilddata.m_Lv) != null){
					pstate.CalcTimeToUp(fgapnumber);
					fsuccess = true;
				}
			}
		}
		
		return fsuccess;
	}
	
	//ドロップ方式のアイテム計算
	private bool CalcDropItemList(FieldObjDropItem plist){
		//保存
		long fgapnumber;
		int fotherlv;
		bool fsuccess = false;

		long fnowtime;

		int fitem;
		int fnum;
		
		UserTownData.BuildObjectData fbuilddata = UserTownUtil.GetTownBuildData(m_UserMngID);
		
		if(fbuilddata != null && fbuilddata.m_IsOpen == true && fbuilddata.m_ActionTime != 0){
			fnowtime = ScheduleTimeUtil.GetSystemTimeMs();
			
			fgapnumber = (fnowtime - fbuilddata.m_ActionTime);
			if(fgapnumber > 0){
				TownObjectListDB_Param fdb = UserTownUtil.GetTownResouceData(m_TownObjectID);
				TownItemDropDatabase.DropItemTool ftool;

				//計算されるテーブルがあれば
				ftool = TownItemDropDatabase.CalcDropPeformsnce(ref plist.m_Info, fdb.m_LevelUpListID, fbuilddata.m_Lv);
				if(ftool != null){
					// Unlike CalcDropItemListNum, this also picks one item from the table chosen
					// by m_TableID and records the whole count under that item's result number.
					// All units counted in one call therefore yield the same item.
					plist.m_Info.CalcTimeToUp(fgapnumber);

					fnum = plist.m_Info.m_CalcNum;
					fotherlv = plist.m_Info.m_TableID;

					fitem = ftool.m_Table[fotherlv].CalcItemIndex();
	
					plist.CheckDropItem(ftool.m_Table[fotherlv].m_Table[fitem].m_ResultNo,fnum);
					
					//ユーザーデータを整理
					// Moved on by the whole intervals counted, keeping the time toward the next item; at the limit, from now.
					fbuilddata.SetActionTime(plist.m_Info.m_Max ? fnowtime : fbuilddata.m_ActionTime + fnum * plist.m_Info.m_UpTime);

					fsuccess = true;
				}
			}
		}

		return fsuccess;
	}

	//コールバックを挿入する処理
	public void LinkFeedBackCall(FeedBackResultCallback pback){
		m_Callback = pback;
	}

	//情報リセット
	public void Destroy(){
	}
		
	//管理更新時の処理
	public void UpdateHandle(){
	}

	public int GetStackQueNum(){
		return m_StackQueNum;
	}

	public StackEventQue GetIndexToQue(int findex){
		return m_StackQue[findex];
	}

	//消去フラグの立ったキューを削除
	public void ClearQue(){
		// Removes erased entries in place and stays on the same index after a removal, so the
		// entry shifted into it is also checked; m_StackQueNum is kept in step.
		int i = 0;
		int fnum = m_StackQue.Count;

		while(i < fnum){
			if(m_StackQue[i].m_Erase){
				m_StackQue.RemoveAt(i);
				fnum = m_StackQue.Count;
				m_StackQueNum -= 1;
			}
			else{
				i++;
			}
		}
	}

	private void StackQue(eQueType ftype,int fkeyid,int fnum){
		StackEventQue fque = new StackEventQue();
		fque.m_Type = ftype;
		fque.m_KeyID = fkeyid;
		fque.m_Num = fnum;
		m_StackQue.Add(fque);
		m_StackQueNum += 1;
	}

	//ドロップアイテムの送信
	public void SendDropItemCom(IFldNetComModule.CallBack pcallback){
		FldComBuildScript fcommand = new FldComBuildScript();

		FieldObjDropItem flist = new FieldObjDropItem();
		CalcDropItemList(flist);

		// m_List is set whenever the calculation succeeded, even with a count of zero. The mark
		// time is read after CalcDropItemList has advanced the action time.
		if(flist.m_List != null){
			fcommand.SetMarkTime(UserTownUtil.GetTownBuildData(m_UserMngID).m_ActionTime);
			for(int i = 0;i < flist.m_List.Length;i++){
				fcommand.StackSendCmd(FldComBuildScript.eCmd.ItemUp,m_UserMngID,flist.m_List[i].m_ResultNo,flist.m_List[i].m_AddNum,pcallback);
			}
			fcommand.PlaySend();	//送信
		}
	}

	public class StackEventQue{
		public eQueType m_Type;
		public bool m_Erase;
		public int m_KeyID;
		public int m_Num;
	}

	public enum eQueType{
		Event,
		Item,
		Money,
	}
}
	
}
