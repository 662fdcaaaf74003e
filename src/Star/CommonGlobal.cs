/*
 * Tracks the room and town objects a user owns and the buildings placed in the town. Room object
 * kinds keep a list of server management IDs, each with a lock flag for placement and a flag for
 * the latest search pass. Search passes follow a fixed order: ClrToListUpUse, then SetListUpToUse
 * for each current ID, then ReleaseListUpNoUse. The static helpers read and change shared state in
 * GameSystem.Inst.UserDataMng (UserTownData and UserTownObjDatas) and master tables in
 * GameSystem.Inst.DbMng. They rewrite schedule segments back to the room entry, work out build
 * times, drops and counts, and wrap the building list as Base64 of JSON chunks for sending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using StarApi.Models;

namespace Star
{
	/// <summary>
	/// One owned room object kind: its category, server object ID, every server instance reported
	/// for it, and how many of those are placed. PlacementNum goes up when an instance is locked
	/// and down when one is freed.
	/// </summary>
	public class UserRoomObjectData
	{
		/// <summary>
		/// Left at 0 by both constructors and written by SetServerData, so it holds the value from
		/// the last instance added.
		/// </summary>
		public int ResourceID;
		public eRoomObjectCategory ObjCategory;	//カテゴリ
		public int ObjID;						//サーバー用のオブジェクトID
		/// <summary>
		/// RemainNum subtracts this from the instance count.
		/// </summary>
		public int PlacementNum;				//現在配置数

		/// <summary>
		/// One server instance. m_LinkUse marks it as locked for placement, and m_SearchUse marks
		/// that the current search pass saw it.
		/// </summary>
		public class RoomObjMngIDState//サーバーから与えられたデータ一つづつの状態管理用。
		{
			public long m_ManageID;			// サーバー管理ID
			public bool m_LinkUse;				// 他での使用可能状態
			public bool m_SearchUse;				// 検索で使用可能状態
		}
		/// <summary>
		/// Initialised inline so both constructors start with an empty list. Every lookup below
		/// scans it linearly and acts on the first match only, so a duplicated management ID would
		/// only ever have its first entry touched.
		/// </summary>
		public List<RoomObjMngIDState> m_MngIDList=new List<RoomObjMngIDState>();

		/**************************************************************/
		public UserRoomObjectData(eRoomObjectCategory objCategory, int objID)
		{
			ObjCategory = objCategory;
			ObjID = objID;
			// A new kind starts with nothing placed; ResourceID stays 0 until SetServerData runs.
			PlacementNum = 0;
		}
		/**************************************************************/
		public UserRoomObjectData()
		{
		}
		/**************************************************************/
		/** 新規サーチリスト構築前に呼び出し		*/
		public void ClrToListUpUse()
		{
			// First of the three search-pass calls. With every flag cleared, only IDs marked again
			// by SetListUpToUse survive ReleaseListUpNoUse.
			for(int i = 0 ; i < m_MngIDList.Count ; i++)
			{
				m_MngIDList[i].m_SearchUse = false;
			}
		}
		/**************************************************************/
		/** 新規サーチリストの存在確認をして使用ステートを更新		*/
		public void SetListUpToUse(long fmanageid)
		{
			for(int i = 0 ; i < m_MngIDList.Count ; i++)
			{
				// An ID not in the list is ignored rather than added, so new instances must come
				// in through SetServerData.
				if(m_MngIDList[i].m_ManageID == fmanageid)
				{
					m_MngIDList[i].m_SearchUse = true;
					break;
				}
			}
		}
		/**************************************************************/
		/** 新規サーチリストで使用されなかったフリーのみを上書き		*/
		public bool ReleaseListUpNoUse()//returnは残数ゼロでないかを判定。
		{
			// Walks backwards so RemoveAt does not shift entries not yet visited. Example: flags
			// [false, true, false] remove index 2, then index 0, leaving the single marked entry.
			for(int i = m_MngIDList.Count - 1 ; i >= 0 ; i--)
			{
				if(m_MngIDList[i].m_SearchUse == false)
				{
					m_MngIDList.RemoveAt(i);
				}
			}

			// True while at least one instance is left; false tells the caller this kind is no
			// longer owned. PlacementNum is not touched here.
			return m_MngIDList.Count != 0;
		}
		/**************************************************************/
		/** フリーな管理IDを返す		*/
		public long GetFreeLinkMngID(bool flock=true)
		{
			// Stays -1 when the list is empty or every instance is already linked.
			long mangeid=-1;
			for(int i = 0 ; i < m_MngIDList.Count ; i++)
			{
				if(m_MngIDList[i].m_LinkUse == false)
				{
					mangeid = m_MngIDList[i].m_ManageID;

					// With flock false this only looks: the first free ID is returned but stays
					// free, and PlacementNum is unchanged, so repeated calls return the same ID.
					m_MngIDList[i].m_LinkUse = flock;
					if(flock == true)
					{
						PlacementNum += 1;
					}
					break;
				}
			}
			return mangeid;
		}
		/**************************************************************/
		/** 使用しているモノのロックを解除 */
		public void SetFreeLinkMngID(long fmanageid)
		{
			// Clears the lock on the first entry with this ID and lowers PlacementNum by one. An
			// unknown ID changes nothing.
			for(int i = 0 ; i < m_MngIDList.Count ; i++)
			{
				if(m_MngIDList[i].m_ManageID == fmanageid)
				{
					m_MngIDList[i].m_LinkUse = false;
					PlacementNum -= 1;
					break;
				}
			}
		}
		/**************************************************************/
		/** 管理IDでロックを強制ロック	 */
		public void LockLinkMngID(long flockmngid)
		{
			for(int i = 0 ; i < m_MngIDList.Count ; i++)
			{
				if(m_MngIDList[i].m_ManageID == flockmngid)
				{
					// An entry that is already locked is skipped, so one ID is not counted twice
					// in PlacementNum.
					if(m_MngIDList[i].m_LinkUse == false)
					{
						m_MngIDList[i].m_LinkUse = true;
						PlacementNum += 1;
					}
					break;
				}
			}
		}
		/**************************************************************/
		/** 管理IDを管理から解除し、リストから削除	*/
		public bool ReleaseLinkMngID(long fmanageid)
		{
			// Drops the first matching instance without adjusting PlacementNum.
			for(int i = 0 ; i < m_MngIDList.Count ; i++)
			{
				if(m_MngIDList[i].m_ManageID == fmanageid)
				{
					m_MngIDList.RemoveAt(i);
					break;
				}
			}
			// True when the list is now empty, including when it was empty already. This is the
			// opposite sense to ReleaseListUpNoUse's result.
			return m_MngIDList.Count == 0;
		}
		/**************************************************************/
		/** 管理IDが存在するか	*/
		public bool IsLinkMngID(long fchkmngid)
		{
			for(int i = 0 ; i < m_MngIDList.Count ; i++)
			{
				if(m_MngIDList[i].m_ManageID == fchkmngid)
				{
					return true;
				}
			}
			return false;
		}
		/**************************************************************/
		/**　所持数を返す	*/
		public int HaveNum
		{
			get
			{
				// Counts every instance owned, whether locked or free.
				return m_MngIDList.Count;
			}
		}
		/**************************************************************/
		/** 残り配置数を返す	*/
		public int RemainNum
		{
			get
			{
				// Example: 3 instances with 1 locked gives 2 still to place.
				return m_MngIDList.Count - PlacementNum;
			}
		}
		/**************************************************************/
		/** サーバー情報を設定		*/
		public void SetServerData(long fmanageid , int resourceid)
		{
			// Appends a new unlocked instance. m_SearchUse takes the bool default, false, and
			// duplicate IDs are not checked.
			RoomObjMngIDState data = new RoomObjMngIDState();

			data.m_ManageID = fmanageid;
			data.m_LinkUse = false;
			m_MngIDList.Add(data);
			ResourceID = resourceid;
		}
	}
}

namespace Star
{
	/// <summary>
	/// Rewrites schedule segments to the room entry (tag 1, type Room). When a segment is
	/// rewritten, the next segment is also reset if its name record links back to the tag just
	/// replaced.
	/// </summary>
	public class UserScheduleUtil
	{
		/**************************************************************/
		/**指定ポジでまず自分を上に持っていく
			@param	eTownMoveState fstate			自分の現在ステート
			@param	int fpoint			自分の持っているポジション
			@param	long fmovemngid		移動先の管理ID。
		*/
		public static int MoveToScheduleStateUp(UserScheduleData.ListPack pschedule , eTownMoveState fstate, int fpoint , long fmovemngid)
		{
			// oldtag stays -1 unless a case below rewrites the segment; that value alone gates the
			// check on the next segment.
			int oldtag = -1;
			int rettag = 1;

			UserScheduleData.Seg pseg = pschedule.GetTable(fpoint);
			// The result is the unchanged tag for TargetMove, 1 for None/NonPointMove/SetUp, or
			// the fail tag for NearmissMove.
			rettag = pseg.m_TagNameID;
		
			switch(fstate)
			{
			// These three states fall through to the same change: the segment becomes the room
			// entry.
			case eTownMoveState.None:					//移動テストの為に無が行くのか
			case eTownMoveState.NonPointMove:			//ポジションがない
			case eTownMoveState.SetUp:					//自分のテーブルを上げる。
				oldtag = pseg.m_TagNameID;
				rettag = pseg.m_TagNameID = 1;		//ルーム向け。

				pseg.m_Type = UserScheduleData.eType.Room;
				break;
			// TargetMove leaves the segment as is, and oldtag stays -1, so the next segment is not
			// checked either.
			case eTownMoveState.TargetMove:
				break;
			case eTownMoveState.NearmissMove:			//パス失敗のバンザイ。 //ここはダミータグのみ。
				oldtag = pseg.m_TagNameID;

				{
					// The fail tag is chosen by ChangeFailTag from the old tag and the title type
					// of the building behind fmovemngid. m_Type is left unchanged in this case.
					UserTownData.BuildObjectData buildrsv = UserTownUtil.GetTownBuildData(fmovemngid);
					TownObjectListDB_Param townparam = UserTownUtil.GetTownResouceData(buildrsv.m_ObjID);

					rettag = pseg.m_TagNameID = ScheduleDataBase.GetScheduleSetUpDB().ChangeFailTag(oldtag , (eTitleType)townparam.m_TitleType);
				}

				break;
			}

			if(oldtag >= 0)//書き換えが発生している場合のみ書き換え候補
			{
				// Only runs when a next segment exists. With 4 segments, fpoint 2 checks index 3,
				// and fpoint 3 checks nothing.
				if(fpoint < pschedule.GetListNum()-1)//自分がまだリストの最後ではない
				{
					pseg = pschedule.GetTable(fpoint+1);

					ScheduleNameDB_Param rsv = ScheduleNameUtil.GetScheduleNameTag(pseg.m_TagNameID);
					// The next segment is reset only if its name record's m_LiinkNo equals the
					// replaced tag, e.g. old tag 12 and a next tag whose link number is 12.
					if(rsv.m_LiinkNo == oldtag)
					{
						pseg.m_TagNameID = 1;			//ルーム向け。

						pseg.m_Type = UserScheduleData.eType.Room;
					}
				}
			}
			return rettag;
		}
		/**************************************************************/
		/**指定ポジでまず自分を上に持っていく
			@param	eTownMoveState fstate			自分の現在ステート
			@param	long fsec			現在の時間
		*/
		public static void TimeToScheduleStateUp(UserScheduleData.ListPack pschedule , eTownMoveState fstate , long fsec)
		{
			int i;
			int lnum = pschedule.GetListNum();

			// fsec is reduced to a time of day before it is compared with the segments' wake
			// times.
			fsec = ScheduleTimeUtil.GetDayTimeSec(fsec);

			//現在の時間に合ったものを逆引き。
			for(i = 0 ; i < lnum ; i++)
			{
				UserScheduleData.Seg pseg = pschedule.GetTable(i);

				// Each segment covers the half-open span [wake, wake + use). Example: wake 3600
				// and use 1800 match 3600 to 5399. Only the first matching segment is rewritten;
				// when none matches, nothing changes.
				if(pseg.m_WakeTime <= fsec && (pseg.m_WakeTime + pseg.m_UseTime) > fsec)
				{
					// The move target is always ROOM_ACCESS_MNG_ID; the target only matters when
					// fstate is NearmissMove.
					MoveToScheduleStateUp(pschedule , fstate , i ,TownDefine.ROOM_ACCESS_MNG_ID);
					break;
				}
			}
		}
		/**************************************************************/
		/**対象のタグが建物スロットに立っているかどうかのはんそう
			@param	int fpoint			自分の持っているポジション
		*/
		public static bool CheckTagToBuilding(UserScheduleData.ListPack pschedule , int fpoint)
		{
			int oldtag = -1;

			UserScheduleData.Seg pseg = pschedule.GetTable(fpoint);

			bool ret = false;

			// Non, Sleep, Room and System segments return false and stay unchanged. Office and
			// Town return true only when no open, placed building of the matching point type
			// accepts the segment's tag, and in that case the segment becomes the room entry.
			switch(pseg.m_Type)
			{
			case UserScheduleData.eType.Non:
			case UserScheduleData.eType.Sleep:
			case UserScheduleData.eType.Room:
				break;
			case UserScheduleData.eType.Office:
				{
					// Office segments are tested only against buildings on POINT_MENU points.
					TownAccessCheck.BuildCheckDataBase checkdb = new TownAccessCheck.BuildCheckDataBase();
					UserTownData townuser = GameSystem.Inst.UserDataMng.UserTownData;

					int buildvolum = townuser.GetBuildObjectDataNum();
					UserTownData.BuildObjectData build;

					// ret starts true, so a town with no qualifying building resets the segment.
					ret = true;

					for(int i = 0 ; i < buildvolum ; i++)
					{
						build = townuser.GetBuildObjectDataAt(i);
						// Index 0 means the building is not on a point and is skipped, as are
						// buildings that are not open.
						if(build.m_BuildPointIndex != 0 &&
							build.m_IsOpen == true)
						{
							if(TownUtility.GetPointToBuildType(build.m_BuildPointIndex) == TownUtility.POINT_MENU)
							{
								checkdb.SetBuildParam(build.m_ManageID);
								// The first building that accepts the tag ends the search with
								// false and leaves the segment as it is.
								if(TownAccessCheck.IsAccessSearchBuild(ref checkdb , pseg.m_TagNameID))
								{
									ret = false;
									break;
								}
							}
						}
					}

					if(ret == true)
					{
						oldtag = pseg.m_TagNameID;
						// Saving oldtag before this reset lets the check on the next segment run.
						pseg.m_TagNameID = 1;			//ルーム向け。

						pseg.m_Type = UserScheduleData.eType.Room;
					}
				}
				break;
			case UserScheduleData.eType.Town:
				{
					// Same test as the Office case, but against buildings on POINT_BUF points.
					TownAccessCheck.BuildCheckDataBase checkdb = new TownAccessCheck.BuildCheckDataBase();
					UserTownData townuser = GameSystem.Inst.UserDataMng.UserTownData;

					int buildvolum = townuser.GetBuildObjectDataNum();
					UserTownData.BuildObjectData build;

					ret = true;

					for(int i = 0 ; i < buildvolum ; i++)
					{
						build = townuser.GetBuildObjectDataAt(i);
						if(build.m_BuildPointIndex != 0 &&
							build.m_IsOpen == true)
						{
							if(TownUtility.GetPointToBuildType(build.m_BuildPointIndex) == TownUtility.POINT_BUF)
							{
								checkdb.SetBuildParam(build.m_ManageID);
								if(TownAccessCheck.IsAccessSearchBuild(ref checkdb , pseg.m_TagNameID))
								{
									ret = false;
									break;
								}
							}
						}
					}

					if(ret == true)
					{
						oldtag = pseg.m_TagNameID;
						pseg.m_TagNameID = 1;			//ルーム向け。

						pseg.m_Type = UserScheduleData.eType.Room;
					}
				}
				break;
			case UserScheduleData.eType.System:
				break;
			}
			
				//書き換えが発生している場合のみ書き換え候補
			if(oldtag >= 0)
			{
				if(fpoint < pschedule.GetListNum()-1)//自分がまだリストの最後ではない
				{
					pseg = pschedule.GetTable(fpoint+1);

					ScheduleNameDB_Param rsv = ScheduleNameUtil.GetScheduleNameTag(pseg.m_TagNameID);
					if(rsv.m_LiinkNo == oldtag)
					{
						pseg.m_TagNameID = 1;			//ルーム向け。

						pseg.m_Type = UserScheduleData.eType.Room;
					}
				}
			}
			
			// True means the segment was reset to the room entry because its tag had nowhere to
			// go.
			return ret;
		}
			
	}

}//namespace END
namespace Star
{
	/// <summary>
	/// Static access to the user's placed buildings (UserTownData), owned town objects
	/// (UserTownObjDatas) and the town master tables.
	/// </summary>
	public class UserTownUtil
	{
		/**************************************************************/
		/** 管理IDの建物オブジェクトデータを返す	*/
		public static UserTownObjectData GetTownObjData(long fmanageid)
		{
			List<UserTownObjectData> listp = GameSystem.Inst.UserDataMng.UserTownObjDatas;
			// Linear search; null when no owned object has this management ID.
			for(int i = 0 ; i < listp.Count ; i++)
			{
				if(listp[i].m_ManageID == fmanageid)
				{
					return listp[i];
				}
			}

			return null;
		}
		/**************************************************************/
		/** 建物のリンクオブジェクトを起動	*/
		public static void LinkTownBuildToObjectData(UserTownData.BuildObjectData pbuild , bool fdebugup=false)
		{
			List<UserTownObjectData> listp = GameSystem.Inst.UserDataMng.UserTownObjDatas;
			for(int i = 0 ; i < listp.Count ; i++)
			{
				// Copies the owned object's level and open state onto the build record and pushes
				// the build's start time and action time into the object. When no object matches,
				// the record is left unlinked.
				if(listp[i].m_ManageID == pbuild.m_ManageID)
				{
					pbuild.m_Object = listp[i];
					pbuild.m_Lv = listp[i].Lv;

					listp[i].BuildTime = pbuild.m_BuildingMs;
					listp[i].ActionTime = pbuild.m_ActionTime;

					listp[i].BuildTime = pbuild.m_BuildingMs;
					listp[i].ActionTime = pbuild.m_ActionTime;

					// Only eOpenState.Open counts as open; any other state marks the building
					// closed.
					if(listp[i].OpenState == UserTownObjectData.eOpenState.Open)
					{
						pbuild.m_IsOpen = true;
					}
					else
					{
						pbuild.m_IsOpen = false;
					}

					break;
				}
			}
		}
		/**************************************************************/
		/** 建物のユーザーデータを起動	*/
		public static UserTownData.BuildObjectData CreateUserTownBuildData(long fmanageid , int fbuildpoint , int fobjid , bool fopen , long ftime = 0 , long facttime=0)
		{
			UserTownData.BuildObjectData ret;

			//建設時間が合ってない場合は、現在時間。
			if(ftime == 0)
			{
				//サーバーから取ってくるデータがほぼないので。
				ftime = ScheduleTimeUtil.GetSystemTimeMs();
			}

			ret = new UserTownData.BuildObjectData(fbuildpoint , fobjid , fopen , ftime , fmanageid , facttime);

			// Linking right away lets the new record take its level and open state from an owned
			// object with the same management ID.
			LinkTownBuildToObjectData(ret);

			return ret;
		}
		//建物データ取得
		public static UserTownData.BuildObjectData GetTownBuildData(long fmanageid)
		{
			return GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildMngID(fmanageid);
		}
		/**************************************************************/
		/** 建物管理IDからドロップテーブルの状態を作る		*/
		public static bool CalcTownBuildToDropItemState(ref FieldObjDropItem.DropItemInfo pstate , long fmanageid)
		{
			UserTownData.BuildObjectData pbuild = GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildMngID(fmanageid);
			// True only when the building exists and CalcDropPeformsnce returns a tool; that call
			// fills pstate.
			if(pbuild != null)
			{
				TownObjectListDB_Param param = TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB , pbuild.m_ObjID);

				TownItemDropDatabase.DropItemTool tool = TownItemDropDatabase.CalcDropPeformsnce(ref pstate , param.m_LevelUpListID , pbuild.m_Lv);
				
				if(tool != null)
				{
					return true;
				}
			}
			return false;
		}
		/**************************************************************/
		/** 建物からドロップタグを検索して配置する。	*/
		//検索方法
//		例：試しに「図書館」と指定する。
//	レベルアップリストから「図書館」のキーを探し、所持している図書館の中でも一番レベルが高いもののみ有効。		

		public static bool FindTownBuildToDropItemState(ref FieldObjDropItem.DropItemInfo pstate , eTownObjectCategory fcategory)
		{
			UserTownData.BuildObjectData pbuild;
			int rspos = -1;
			int lp;
			int num;

			// Starts at -1 so a level-0 building still qualifies.
			int lvrate =-1;

			{
				UserTownData fs_townp = GameSystem.Inst.UserDataMng.UserTownData;
				num = fs_townp.GetBuildObjectDataNum();
				for(lp = 0 ; lp < num ; lp++)
				{
					pbuild = fs_townp.GetBuildObjectDataAt(lp);
					if(pbuild.m_IsOpen == true)
					{
						if(TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB , pbuild.m_ObjID).m_Category == (int)fcategory)
						{
							// Among open buildings of the category, the strict comparison keeps
							// the first building found at the highest level. Example: levels 2, 5,
							// 5 select the first 5.
							if(pbuild.m_Lv > lvrate)
							{
								rspos = lp;
								lvrate = pbuild.m_Lv;
							}
						}
					}
				}
			}

			TownItemDropDatabase.DropItemTool tool;

			if(rspos >= 0)
			{
				// Fetched again by index, which depends on the building list not changing between
				// the two loops.
				pbuild = GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAt(rspos);
				TownObjectListDB_Param param = TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB , pbuild.m_ObjID);

				tool = TownItemDropDatabase.CalcDropPeformsnce(ref pstate , param.m_LevelUpListID , pbuild.m_Lv);
				
				if(tool != null)
				{
					return true;
				}
			}

			return false;
		}
		/**************************************************************/
		/** 建物のユーザーデータを起動	*/
		public static UserTownData.BuildObjectData GetTownPointToBuildData(int fpoint)
		{
			return GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildPointIndex(fpoint);
		}
		/**************************************************************/
		/** 建物のユーザーデータのサーバー送信文字列を作る	*/
		public static string CreateTownBuildListString(UserTownData.BuildObjectUp padd=null)
		{
			// Two layers: the build table goes to JSON, then to ASCII bytes in a type-0 DataChunk;
			// the chunk goes to JSON, then ASCII, then Base64. GetDataChunk and BuildTownBuildList
			// undo the layers in reverse order.
			TownServerForm.Build build = new TownServerForm.Build();
			build.m_Table = GameSystem.Inst.UserDataMng.UserTownData.CreateBuildTable();
			// padd is appended so an object about to be sent appears in the table before it is in
			// the owned list.
			if(padd != null)//今からサーバーに送るのに、所持品リストにデータがない為、テンポラリによるリンク。
			{
				build.m_Table.Add(padd);
			}

			string json = JsonConvert.SerializeObject(build);

			TownServerForm.DataChunk chunk = new TownServerForm.DataChunk();

			chunk.m_Ver = 1;//暫定
			chunk.m_DataType = 0;//建物
			// ASCII encoding is used both ways; on encoding, any non-ASCII character becomes '?'.
			chunk.m_Data = System.Text.Encoding.ASCII.GetBytes(json);

			//これをBase64に。
			string jcode1 = JsonConvert.SerializeObject(chunk);

		    byte[] gbyte = System.Text.Encoding.ASCII.GetBytes(jcode1);
		    return Convert.ToBase64String(gbyte);
		}
		/**************************************************************/
		/** 送受信文字列からデータチャンクの枠組みを起こす。	*/
		//暗号化が必要であれば、先に暗号化し、それを渡して下さい。
		//第一階層!!
		public static TownServerForm.DataChunk GetDataChunk(string fcode)
		{
		    // Undoes the outer layer. A string that is not valid Base64 makes
		    // Convert.FromBase64String throw FormatException.
		    string jsonrsv = System.Text.Encoding.ASCII.GetString(Convert.FromBase64String(fcode));

			return JsonConvert.DeserializeObject<TownServerForm.DataChunk>(jsonrsv);
		}
		/**************************************************************/
		/** 送受信文字列データチャンクから建物リストを起こす。	*/
		//暗号化が必要であれば、先に暗号化し、それを渡して下さい。
		//第二階層!!
		public static TownServerForm.Build BuildTownBuildList(TownServerForm.DataChunk pchunk)
		{
			// Any other type, such as the debug chunk's 1, gives null.
			if(pchunk.m_DataType == 0)//建築物確認
			{
				string jsonrsv = System.Text.Encoding.ASCII.GetString(pchunk.m_Data);
				return JsonConvert.DeserializeObject<TownServerForm.Build>(jsonrsv);
			}
			return null;
		}


		/**************************************************************/
		/** 送るだけ送るデバック送信文字列を作る	*/
		public static string CreateTownDebugPlayString()
		{
			TownServerForm.DebugPlay data = new TownServerForm.DebugPlay();

			// Same chunk layout as the build list but with type 1; BuildTownDebugCode reads it
			// back.
			data.m_DebugPlay = true;			//送りし為の処理。データは特に関係ない。
			data.m_Level = GameSystem.Inst.UserDataMng.UserTownData.Level;

			string json = JsonConvert.SerializeObject(data);

			TownServerForm.DataChunk chunk = new TownServerForm.DataChunk();

			chunk.m_Ver = 1;//暫定
			chunk.m_DataType = 1;	//デバック送信文字
			chunk.m_Data = System.Text.Encoding.ASCII.GetBytes(json);

			//これをBase64に。
			string jcode1 = JsonConvert.SerializeObject(chunk);

		    byte[] gbyte = System.Text.Encoding.ASCII.GetBytes(jcode1);
		    return Convert.ToBase64String(gbyte);
		}
		/**************************************************************/
		/** 送る系、要求の一つなので送る事以外に意味が無い。	*/
		//暗号化が必要であれば、先に暗号化し、それを渡して下さい。
		//第二階層!!
		public static TownServerForm.DebugPlay BuildTownDebugCode(TownServerForm.DataChunk pchunk)
		{
			// Null unless the chunk is type 1.
			if(pchunk.m_DataType == 1)//デバック送信文字
			{
				string jsonrsv = System.Text.Encoding.ASCII.GetString(pchunk.m_Data);
				return JsonConvert.DeserializeObject<TownServerForm.DebugPlay>(jsonrsv);
			}
			return null;
		}

		//指定建物のレベルとオブジェクトIDから建設時間を取得。
		//フィールド時間から立てられる時間は指定秒数が必要で、それ以上の待機は消化される。
		//待機+現在地建設State=建設時間と成る。
		public static long GetBuildUpTime(int fobjid , int flevel)
		{
			// Reads the build-time condition for the next level, flevel + 1, in seconds. If it is
			// 0, the master m_BuildTime is used instead; either value is converted to ms. Example:
			// 30 gives 30000.
			long time = TownUtility.GetTownObjectLevelUpConfirm(
				fobjid, 
				flevel+1, 
				TownDefine.eTownLevelUpConditionCategory.BuildTime);
			if(time == 0)
			{
				// The cast applies before the multiply, so the product is computed in long.
				return (long)TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB , fobjid).m_BuildTime*1000;
			}
			return time*1000;
		}
		/**************************************************************/
		/** 建物に建築時間が立っているかどうか	*/
		public static bool IsBuildMarks(int fobjid)
		{
			// A building kind has a build time only when its master m_BuildTime is above 0.
			return TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB , fobjid).m_BuildTime > 0;
		}
		/**************************************************************/
		/** 指定のオブジェクトは保管出来るのかどうか	*/
		public static bool IsStoreTownObject(int fobjid)
		{
			List<UserTownObjectData> list = GameSystem.Inst.UserDataMng.UserTownObjDatas;
			TownObjectListDB_Param param;
			int i,j=0;

			param = TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB , fobjid);

			// Counts the owned objects with this object ID, whether placed or not.
			for(i = 0 ; i < list.Count ; i++)
			{
				if(list[i].ObjID == fobjid)
				{
					j+=1;
				}
			}

			// True while fewer than m_MaxNum are owned. Example: a max of 3 with 2 owned gives
			// true.
			return (param.m_MaxNum > j);
		}
		/**************************************************************/
		/** 指定のオブジェクトは所持データに加えられるのかどうか	*/
		public static bool IsAddTownObjData(int fobjid)
		{
			List<UserTownObjectData> list = GameSystem.Inst.UserDataMng.UserTownObjDatas;
			TownObjectListDB_Param param;
			int i,j=0;

			param = TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB , fobjid);

			for(i = 0 ; i < list.Count ; i++)
			{
				if(list[i].ObjID == fobjid)
				{
					j+=1;
				}
			}
			// The same count and limit test as IsStoreTownObject.
			return (param.m_MaxNum > j);
		}

		/**************************************************************/
		/** 指定のオブジェクトは保管場所にあるかどうか	*/
		//-1でない場合は管理IDが入ってる
		public static long GetStoreTownObj(int fobjid)
		{
			List<UserTownObjectData> list = GameSystem.Inst.UserDataMng.UserTownObjDatas;
			// Returns the management ID of the first owned object with this ID, placed or not, and
			// -1 when none exists.
			for(int i = 0 ; i < list.Count ; i++)
			{
				if(list[i].ObjID == fobjid)
				{
					return list[i].m_ManageID;
				}
			}
			return -1;
		}
		/**************************************************************/
		/** 所持データを全削除	*/
		public static void ClearTownObjData()
		{
			List<UserTownObjectData> list = GameSystem.Inst.UserDataMng.UserTownObjDatas;

			// The owned list and the store counts are cleared together so they stay consistent.
			for(int i = list.Count-1 ; i >= 0 ; i--)
			{
				list.RemoveAt(i);
			}
			GameSystem.Inst.UserDataMng.UserTownData.GetStoreDatas().Clear();
		}
		/**************************************************************/
		/** 所持データにデータを加える		*/
		public static void AddTownObjData(UserTownObjectData padd)
		{
			List<UserTownObjectData> list = GameSystem.Inst.UserDataMng.UserTownObjDatas;

			list.Add(padd);
			// Every owned object added also raises its store count by one.
			GameSystem.Inst.UserDataMng.UserTownData.AddStoreDataNum(padd.ObjID , 1);
		}
		/**************************************************************/
		/** 所持データを削除する		*/
		public static void RemoveTownObjData(long fmanageid)
		{
			List<UserTownObjectData> list = GameSystem.Inst.UserDataMng.UserTownObjDatas;

			for(int i = 0 ; i < list.Count ; i++)
			{
				if(list[i].m_ManageID == fmanageid)
				{
					// The store count drops only when the ID is found, and only the first match is
					// removed.
					GameSystem.Inst.UserDataMng.UserTownData.AddStoreDataNum(list[i].ObjID , -1);

					list.RemoveAt(i);
					break;
				}
			}
		}
		/**************************************************************/
		/** 指定のオブジェクトIDをどれだけ建てているかを返す。	*/
		public static int GetTownObjBuildNum(int objID)
		{
			int num = GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataNum();
			int buildnum=0;
			// Counts placed buildings with this ID whether or not they are open.
			for(int i = 0 ; i < num ; i++)
			{
				if(GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAt(i).m_ObjID ==objID)
				{
					buildnum+=1;
				}
			}
			return buildnum;
		}
		/**************************************************************/
		/** フィールドにもおいてない建物数を返す	*/
		public static int GetTownObjStockNum()
		{
			UserTownData ud = GameSystem.Inst.UserDataMng.UserTownData;
			List<UserTownObjectData> list = GameSystem.Inst.UserDataMng.UserTownObjDatas;
			int i;
			int cnt=0;
			// Counts owned objects whose management ID appears on no placed building, skipping the
			// PERSHER_BODY and BUILD_WAKU categories. Each object rescans the whole building list.
			for(i = 0 ; i < list.Count ; i++)
			{
				UserTownObjectData uip = list[i];

				int resid = list[i].ObjID;
				TownObjectListDB_Param param = TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB , resid);
				//パーヒャーは配置設定値が甘く、足りない。
				if(param.m_Category == (int)eTownObjectCategory.PERSHER_BODY ||
					param.m_Category == (int)eTownObjectCategory.BUILD_WAKU
					)
				{
					continue;
				}
				//ここのルーチンでフィールド上にないもの。
				int j;
				bool isup=false;
				for(j = 0 ; j < ud.GetBuildObjectDataNum() ; j++)
				{
					if(ud.GetBuildObjectDataAt(j).m_ManageID == uip.m_ManageID)
					{
						isup = true;
						break;
					}
				}
				if(isup == true)
				{
					continue;
				}

				cnt +=1;
			}

			return cnt;
		}

		/**************************************************************/
		/** 空きの管理IDを取得する(!!各位注意建物のみ!! )		*/
		//管理IDの処理をしちゃいます
		public static long MakeBuildObjectToFreeManageID()
		{
			int i,num;
			long max;

			UserTownData fs_townp = GameSystem.Inst.UserDataMng.UserTownData;
			
			// Returns one above the highest building management ID, and 1 when there are no
			// buildings; owned objects are not consulted. Example: IDs 3, 7, 5 give 8.
			max=0;
			num = fs_townp.GetBuildObjectDataNum();
			for(i = 0 ; i < num ; i++)
			{
				if(max < fs_townp.GetBuildObjectDataAt(i).m_ManageID)
				{
					max = fs_townp.GetBuildObjectDataAt(i).m_ManageID;
				}
			}

			return max+1;
		}

		//指定の施設が指定の番頭に立てられるかどうか
		public static bool CheckPointToBuilding(int fbuildpoint , int fobjid)
		{
			TownObjectListDB_Param townparam = GetTownResouceData(fobjid);
			bool ret = false;

			// The point type decides which categories fit: BUF takes SPOT, ACTION or IREGULAR;
			// MENU takes BUILD_WAKU; CONTENT takes MUSIUM; type 0 takes PERSHER_BODY or
			// BUILD_WAKU. Any other type gives false.
			switch(TownUtility.GetPointToBuildType(fbuildpoint))
			{
			case TownUtility.POINT_BUF:

				if(townparam.m_Category == (int)eTownObjectCategory.SPOT ||
					townparam.m_Category == (int)eTownObjectCategory.ACTION ||
					townparam.m_Category == (int)eTownObjectCategory.IREGULAR
					)
				{
					ret = true;
				}
				break;

			case TownUtility.POINT_MENU:
				if(townparam.m_Category == (int)eTownObjectCategory.BUILD_WAKU)
				{
					ret = true;
				}
				break;

			case TownUtility.POINT_CONTENT:
				if(townparam.m_Category == (int)eTownObjectCategory.MUSIUM)
				{
					ret = true;
				}
				break;
			case 0:
				if(townparam.m_Category == (int)eTownObjectCategory.PERSHER_BODY||
					townparam.m_Category == (int)eTownObjectCategory.BUILD_WAKU)
				{
					ret = true;
				}
				break;
			}
			return ret;
		}

		/**************************************************************/
		/** 指定のタウン施設の表示のキーとレベルに対して適切なキーを生成。(The C 項目) */
		//レベルによってはキーが分岐するんでしょみたいな。
		//基本的にレベルアップリストの１が設定
		//対象は施設系特定項目でそれ以外は、Town のほうにそもそもない(今現在)の為、0のまま
		public static int GetSettingOptionKey(int fobjid)
		{
			TownObjectListDB_Param param = TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB , fobjid);

			// Reads level 1 of the object's level-up list.
			TownObjectLevelUpDB_Param lvparam = TownObjectLevelUpDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjLvUpDB , param.m_LevelUpListID , 1);
			if(lvparam.m_TownUseFunc != 0)//0は規定値
			{
				// For function 1, the key is the number of placed buildings on type-0 points plus
				// the step key. Example: 2 such buildings with step key 10 gives 12. Every other
				// function value gives 0.
				if(lvparam.m_TownUseFunc == 1)
				{
					int i;
					int cnt = 0;
					int num;
					UserTownData xuser = GameSystem.Inst.UserDataMng.UserTownData;

					num = xuser.GetBuildObjectDataNum();
					for(i = 0 ; i < num ; i++)
					{
						UserTownData.BuildObjectData juser = xuser.GetBuildObjectDataAt(i);
						if(juser.m_BuildPointIndex != 0)
						{
							if(TownUtility.GetPointToBuildType(juser.m_BuildPointIndex) == 0)
							{
								cnt += 1;
							}
						}
					}
					return cnt+lvparam.m_TownActionStepKey;
				}
			}
			return 0;
		}

		/**************************************************************/
		/** 指定の管理IDが進行中ながら、完成しているかどうかを判定する	*/

		public static bool IsManageIDToPreComplete(long fmanageid)
		{
			UserTownData.BuildObjectData buildp = UserTownUtil.GetTownBuildData(fmanageid);
			// True only for a building that is not yet open and whose elapsed ms since
			// m_BuildingMs has reached the build time for its current level.
			if(buildp.m_IsOpen == false)
			{
				long now;

				now = ScheduleTimeUtil.GetSystemTimeMs();
				if((now - buildp.m_BuildingMs) >= UserTownUtil.GetBuildUpTime(buildp.m_ObjID , buildp.m_Lv))
				{
					return true;
				}
			}
			return false;
		}

		/**************************************************************/
		/** 指定の管理IDがどのくらい建設中かmsで返す	*/
		public static long GetBuildTimeMs(long fmanageid)
		{
			UserTownData.BuildObjectData buildp = UserTownUtil.GetTownBuildData(fmanageid);
			long now;

			now = ScheduleTimeUtil.GetSystemTimeMs();
			// Elapsed ms since the build started, with no cap and no check of open state.
			return now - buildp.m_BuildingMs;
		}
		/**************************************************************/
		/** 指定のアイテム(建物)のリソースIDをから建物マスターを得る	*/
		public static TownObjectListDB_Param GetTownResouceData(int fresid)
		{
			return TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB , fresid);
		}
		/**************************************************************/
		/** 指定のIDが指訂したいまからどれだけ時間が残っているのかを返す。建設時間だけだが。*/
		//fprebuildを入れると、指定のレベルを差し込んで直近にする。
		public static long GetRemainingTime(long fmanageid,int fprebuild=-1)
		{
			UserTownData.BuildObjectData pbuild;
			pbuild = GetTownBuildData(fmanageid);

			long time=0;
			// Remaining time is computed for a closed building or when fprebuild is given;
			// otherwise it is 0.
			if(pbuild.m_IsOpen == false || fprebuild != -1)
			{
				long nowms;
				int tarlv=pbuild.m_Lv;
				// A value below -1 passes the check above but keeps the building's current level.
				if(fprebuild >= 0)
				{
					tarlv = fprebuild;
				}
				
				//現在
				nowms = ScheduleTimeUtil.GetSystemTimeMs() - pbuild.m_BuildingMs;
				long buildtime = GetBuildUpTime(pbuild.m_ObjID , tarlv);

				// Elapsed time is capped at the build time, so a finished build gives 0. Example:
				// 60000 ms to build with 45000 ms elapsed gives 15000; with 70000 ms elapsed it
				// gives 0.
				if(nowms > buildtime)
				{
					nowms = buildtime;
				}
				time = buildtime - nowms;
			}
			return time;
		}
		/**************************************************************/
		/** 指定のIDのアイテム残を消化するのに要する費用を返す	*/
		public static long GetRemainingUseGem(long fmanageid)
		{
			
			// Converts the remaining ms into a gem cost; an open building has 0 remaining.
			long time = GetRemainingTime(fmanageid);

			return StarDefine.CalcRemainGemNum(time);
		}//end:public static long GetRemainingUseGem(long fmanageid)
		/**************************************************************/
		//建物
		public static float CalcScheduleDropPer(float fbase)
		{
			{
				int i,l;
				int cnt=0;
				int j;
				UserTownData fs_ud = GameSystem.Inst.UserDataMng.UserTownData;
				l = fs_ud.GetBuildObjectDataNum();
				for(i = 0 ; i < l ; i++)
				{
					j = TownUtility.GetPointToBuildType(fs_ud.GetBuildObjectDataAt(i).m_BuildPointIndex);
					// Counts buildings whose point resolves to type 0.
					if(j == 0)
					{
						cnt+=1;
					}
				}
				// The multiplier rises 0.1 per building: 0 gives 0.7, 3 gives 1.0, and 6 or more
				// give 1.3. Example: base 10 with 2 buildings gives 9.
				switch(cnt)
				{
				case 0:
					fbase *= 0.7f;
					break;
				case 1:
					fbase *= 0.8f;
					break;
				case 2:
					fbase *= 0.9f;
					break;
				case 3:
					fbase *= 1.0f;
					break;
				case 4:
					fbase *= 1.1f;
					break;
				case 5:
					fbase *= 1.2f;
					break;
				case 6:
				default:
					fbase *= 1.3f;
					break;
				}

			}
			return fbase;
		}
		/**************************************************************/
		public static UserScheduleData.DropState GetFieldDropItems(int fkeyid)
		{
			UserScheduleData.DropState state;
			FieldItemDropListDB_Param record;

			int j;
			int numrecord = GameSystem.Inst.DbMng.FieldItemDropListDB.m_Params.Length;
			state = null;
			// Takes the first record with this ID and reads only index 0 of its arrays. Categories
			// 1 to 5 map to drop kinds; any other category, or no matching record, returns null.
			for(j = 0 ; j < numrecord ; j++)
			{
				record = GameSystem.Inst.DbMng.FieldItemDropListDB.m_Params[j];
				if(record.m_ID == fkeyid)
				{
					switch(record.m_Category[0])
					{
					case 1:
						state = new UserScheduleData.DropState();
						state.m_Category = UserScheduleData.eDropCategory.Money;
						state.m_Num = record.m_Num[0];
						break;
					case 2:
						state = new UserScheduleData.DropState();
						state.m_Category = UserScheduleData.eDropCategory.Item;

						// Only the Item drop carries an object ID, in m_CategoryNo.
						state.m_CategoryNo = record.m_ObjectID[0];
						state.m_Num = record.m_Num[0];
						break;
					case 3:
						state = new UserScheduleData.DropState();
						state.m_Category = UserScheduleData.eDropCategory.KRRPoint;
						state.m_Num = record.m_Num[0];
						break;
					case 4:
						state = new UserScheduleData.DropState();
						state.m_Category = UserScheduleData.eDropCategory.Stamina;
						state.m_Num = record.m_Num[0];
						break;
					case 5:
						state = new UserScheduleData.DropState();
						state.m_Category = UserScheduleData.eDropCategory.FriendShip;
						state.m_Num = record.m_Num[0];
						break;
					}
					
					break;
				}
			}
			return state;
		}
	}//public class UserTownUtil
}
