/*
 * Loads a schedule-name table asset into a static holder, looks rows up by ID, and turns a
 * schedule tag into at most one drop key on a room character. DatabaseSetUp must run before the
 * lookups, IsSetUp returns the holder's m_Active flag, and DatabaseRelease clears the holder. The
 * drop calculation makes two rolls from 0 to 99: the first is checked against the row's wake-up
 * chance, and the second is walked across the row's per-result weights to pick a key.
 */
using System;
using UnityEngine;


/////////////////////////////////////////////////////////////
// Scheduleしたときの結果を取得するための処理
//

namespace Star
{
	public class ScheduleNameUtil
	{
		public class	ScheduleNameData : IDataBaseResource
		{
			public	ScheduleNameDB	m_DB;

			///////////////
			//IDataBaseResource
			//Dbのデータが設定された時、呼ばれるコールバック関数
			public	override void SetUpResource(UnityEngine.Object pdataobj)
			{
				m_DB = pdataobj as ScheduleNameDB;
			}
		};
		public static ScheduleNameData	ms_ScheduleNameDB = null;

		public static void DatabaseSetUp()
		{
			// The table is built and loaded only once; later calls do nothing until
			// DatabaseRelease sets the holder back to null.
			if(ms_ScheduleNameDB == null){
				ms_ScheduleNameDB = new ScheduleNameData();
				ms_ScheduleNameDB.LoadResInManager("Prefab/FldDB/ScheduleName", ".asset");
			}
		}

		public static bool IsSetUp()
		{
			// Throws if DatabaseSetUp has not run, because the holder is still null.
			return ms_ScheduleNameDB.m_Active;
		}

		//----------
		//予定計画Tag
		public static ScheduleNameDB_Param GetScheduleNameTag(int fkeyid)
		{
			int	i;
			// An unknown ID returns the first row instead of null, and an empty table throws here.
			ScheduleNameDB_Param	ppram = ms_ScheduleNameDB.m_DB.m_Params[0];

			for(i=0;i<ms_ScheduleNameDB.m_DB.m_Params.Length;i++){
				if(ms_ScheduleNameDB.m_DB.m_Params[i].m_ID == fkeyid){
					ppram = ms_ScheduleNameDB.m_DB.m_Params[i];
					break;
				}
			}

			return ppram;
		}

		public static ScheduleNameDB GetScheduleDataBase()		{	return ms_ScheduleNameDB.m_DB;	}

		public static void DatabaseRelease()
		{
			if(ms_ScheduleNameDB != null){
				ms_ScheduleNameDB.Release();
				ms_ScheduleNameDB.m_DB = null;
			}
			ms_ScheduleNameDB = null;
		}

		public static void	CalcScheduleTagToDropItemKey(UserFieldCharaData.RoomInCharaData pchara, int fscheduletagid, int fscheduletagtime, int fcharaid, eTownMoveState fupmove)
		{
			int	i, j, k;
			int	setno = -1;
			int	resno;
			float	rate = -1.0f;

			// TargetMove gives the full chance and NearmissMove gives half; any other state leaves
			// rate at -1, so nothing drops.
			if(fupmove == eTownMoveState.TargetMove){
				rate = 1.0f;
			}else if(fupmove == eTownMoveState.NearmissMove){
				rate = 0.5f;
			}

			if(rate > 0.0f){
				resno = UnityEngine.Random.Range(0, 100);
				for(i=0;i<ms_ScheduleNameDB.m_DB.m_Params.Length;i++){
					if(ms_ScheduleNameDB.m_DB.m_Params[i].m_ID == fscheduletagid){
						// Example: m_DropMakeWakeUp 40 at half rate takes 20 off the roll, so
						// rolls 0 to 20 pass (21 in 100). If no row matches, setno stays -1.
						resno -= (int)(ms_ScheduleNameDB.m_DB.m_Params[i].m_DropMakeWakeUp*rate);
						if(resno <= 0){
							setno = i;
						}
						break;
					}
				}

				if(setno >= 0){
					resno = UnityEngine.Random.Range(0, 100);
					// The loop runs to the shorter of the two arrays, so both m_DropResultNo and
					// m_DropWakeUp are read at every index up to that length.
					k = ms_ScheduleNameDB.m_DB.m_Params[setno].m_DropResultNo.Length;
					if(k > (int)ms_ScheduleNameDB.m_DB.m_Params[setno].m_DropWakeUp.Length){
						k = (int)ms_ScheduleNameDB.m_DB.m_Params[setno].m_DropWakeUp.Length;
					}
					for(j=0;j<k;j++){
						// Example: weights 30 and 70 with a roll of 45 give 15, then -55, which
						// picks index 1. If the weights sum below the roll, no key is set.
						resno -= ms_ScheduleNameDB.m_DB.m_Params[setno].m_DropWakeUp[j];
						if(resno <= 0){
							switch((eXlsDropCalcType)(int)ms_ScheduleNameDB.m_DB.m_Params[setno].m_Flags){
							case	eXlsDropCalcType.normal:	//汎用：ScheduleNameで設定されたDropKeyのものを設置する
								pchara.SetScheduleDropKey((int)ms_ScheduleNameDB.m_DB.m_Params[setno].m_DropResultNo[j], 1.0f);
								break;
							case	eXlsDropCalcType.chara:	//キャラ出現：ScheduleNameで設定されたDropKey＋キャラ固有DropKeyのものを設置する
								int	tkeyno = (int)ms_ScheduleNameDB.m_DB.m_Params[setno].m_DropResultNo[j];
								UserScheduleData.DropState	pstate;
		
								// Adds the character's own key offset to the row's key, and sets a
								// key only if that sum has a drop state.
								tkeyno += UserCharaUtil.GetCharaIDToNameParam(fcharaid).m_DropItemKey;
								pstate = UserTownUtil.GetFieldDropItems(tkeyno);
								if(pstate != null){
									if(pstate.m_Category == UserScheduleData.eDropCategory.Money){
										FieldObjDropItem.DropItemInfo	pinfo = new FieldObjDropItem.DropItemInfo();
	
										// A money drop adds a money building's table ID after
										// CalcTimeToUp; if there is no such building, the plain
										// key is used.
										if(UserTownUtil.FindTownBuildToDropItemState(ref pinfo, eTownObjectCategory.Money)){
											pinfo.CalcTimeToUp(fscheduletagtime);
											pchara.SetScheduleDropKey((tkeyno + pinfo.m_TableID), 1.0f);
										}else{
											pchara.SetScheduleDropKey(tkeyno, 1.0f);
										}
									}else{
										pchara.SetScheduleDropKey(tkeyno, 1.0f);
									}
								}
								break;

							case	eXlsDropCalcType.build:	//施設出現：ScheduleNameで設定されたDropKey＋Build固有DropKeyのものを設置する
								FieldObjDropItem.DropItemInfo	pinfo2 = new FieldObjDropItem.DropItemInfo();

								// Nothing is set when the character's managed building gives no
								// drop state.
								if(UserTownUtil.CalcTownBuildToDropItemState(ref pinfo2, pchara.TownBuildManageID)){
									pinfo2.CalcTimeToUp(fscheduletagtime);
									pchara.SetScheduleDropKey(((int)ms_ScheduleNameDB.m_DB.m_Params[setno].m_DropResultNo[j] + pinfo2.m_TableID), 1.0f);
								}
								break;
							}
							// Leaves the weight loop after the first chosen index.
							break;
						}
					}
				}
			}

			return;
		}
	}
}
