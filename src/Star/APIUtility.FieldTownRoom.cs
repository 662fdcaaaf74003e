/*
 * Copies server arrays for field members, town facilities, town layout, room objects and rooms
 * into local user data. A null array leaves the local data untouched. Facilities and room objects
 * keep the local objects whose manage IDs come back, and they carry over the in-use state that
 * rooms set through LockLinkMngID.
 */
using System.Collections.Generic;
using WWWTypes;

namespace Star
{
	/// <summary>
	/// 街・部屋・フィールドのキャラクターの応答をユーザデータに写す.
	/// </summary>
	public static partial class APIUtility
	{
		public static void wwwToUserData(PlayerFieldPartyMember[] src, UserFieldCharaData dest)
		{
			if (src == null)
			{
				return;
			}
			// A non-null array, even an empty one, replaces every entry.
			dest.ClearAll();
			for (int i = 0; i < src.Length; i++)
			{
				dest.AddRoomInChara(src[i]);
			}
		}

		// 所持施設. 施設IDごとの所持数 (UserTownData の保管数) も数え直す.
		// 街の配置 (BuildObjectData.m_Object) が指している同じ管理番号の施設はそのまま書き換える.
		public static void wwwToUserData(PlayerTownFacility[] src, List<UserTownObjectData> dest)
		{
			if (src == null)
			{
				return;
			}
			UserTownData townData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;
			// The old list is copied before clearing, so an entry whose manage ID comes back keeps
			// the same object, and anything holding that object sees the new values.
			List<UserTownObjectData> old = new List<UserTownObjectData>(dest);
			dest.Clear();
			// Stored counts are rebuilt from zero: two facilities that share an ObjID end with a
			// count of 2.
			townData.GetStoreDatas().Clear();
			for (int i = 0; i < src.Length; i++)
			{
				UserTownObjectData data = old.Find(d => d.m_ManageID == src[i].managedTownFacilityId) ?? new UserTownObjectData(src[i].facilityId, src[i].managedTownFacilityId);
				data.BuildPoint = src[i].buildPointIndex;
				data.Lv = src[i].level;
				data.OpenState = (UserTownObjectData.eOpenState)src[i].openState;
				data.ActionTime = src[i].actionTime;
				data.BuildTime = src[i].buildTime;
				dest.Add(data);
				townData.AddStoreDataNum(data.ObjID, 1);
			}
		}

		// 街の配置. gridData は UserTownUtil.CreateTownBuildListString の形. 所持施設を先に写しておく.
		public static void wwwToUserData(PlayerTown[] src, UserTownData dest)
		{
			// Only the first element is read; an empty array, like null, keeps the current layout.
			if (src == null || src.Length == 0)
			{
				return;
			}
			dest.ClearBuildObjectData();
			if (!string.IsNullOrEmpty(src[0].gridData))
			{
				TownServerForm.Build build = UserTownUtil.BuildTownBuildList(UserTownUtil.GetDataChunk(src[0].gridData));
				// A null parse result skips the loop and leaves the layout empty, but SetUpConnect
				// still runs.
				for (int i = 0; build != null && i < build.m_Table.Count; i++)
				{
					UserTownData.BuildObjectUp up = build.m_Table[i];
					dest.AddBuildObjectData(UserTownUtil.CreateUserTownBuildData(up.m_ManageID, up.m_BuildPoint, up.m_ObjID, up.m_IsOpen, up.m_BuildingMs, up.m_ActionTime));
				}
			}
			dest.SetUpConnect(src[0].managedTownId);
		}

		// 所持している内装. roomObjectId は内装表のアクセスキー.
		public static void wwwToUserData(PlayerRoomObject[] src, List<UserRoomObjectData> dest)
		{
			if (src == null)
			{
				return;
			}
			// 部屋に置いてある物は組み直しても使用中のまま
			List<long> linked = new List<long>();
			// Collects the manage IDs of every in-use entry before the list is cleared.
			dest.ForEach(d => linked.AddRange(d.m_MngIDList.FindAll(m => m.m_LinkUse).ConvertAll(m => m.m_ManageID)));
			dest.Clear();
			for (int i = 0; i < src.Length; i++)
			{
				RoomObjectListDB_Param pobj = RoomObjectListUtil.GetAccessKeyToObjectParam(src[i].roomObjectId);
				// Server entries with the same category and object ID merge into one local entry,
				// and each entry is passed to SetServerData.
				UserRoomObjectData data = dest.Find(d => d.ObjCategory == (eRoomObjectCategory)pobj.m_Category && d.ObjID == pobj.m_ID);
				if (data == null)
				{
					data = new UserRoomObjectData((eRoomObjectCategory)pobj.m_Category, pobj.m_ID);
					dest.Add(data);
				}
				data.SetServerData(src[i].managedRoomObjectId, src[i].roomObjectId);
				// Manage IDs that were in use before the rebuild stay locked.
				if (linked.Contains(src[i].managedRoomObjectId))
				{
					data.LockLinkMngID(src[i].managedRoomObjectId);
				}
			}
		}

		// 自分の部屋. UserRoomListData に入れ、置いてある内装を使用中にする. dest があればそこにも足す.
		public static void wwwToUserData(PlayerRoom[] src, List<UserRoomData> dest)
		{
			if (src == null)
			{
				return;
			}
			UserDataManager userDataMng = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
			long playerID = userDataMng.UserData.ID;
			// Drops this player's floors first, because every room below is entered again.
			userDataMng.UserRoomListData.ReleasePlayerFloorList(playerID);
			for (int i = 0; i < src.Length; i++)
			{
				UserRoomData room = new UserRoomData();
				room.MngID = src[i].managedRoomId;
				room.FloorID = src[i].floorId;
				// A null arrangeData leaves the room with no placements.
				for (int j = 0; src[i].arrangeData != null && j < src[i].arrangeData.Length; j++)
				{
					PlayerRoomArrangement a = src[i].arrangeData[j];
					room.AddPlacement(new UserRoomData.PlacementData(a.x, a.y, (CharacterDefine.eDir)a.dir, a.managedRoomObjectId, a.roomNo, a.roomObjectId));
					UserRoomObjectData objData = UserRoomUtil.GetManageIDToUserRoomObjData(a.managedRoomObjectId);
					// A placement whose object is not found is still kept, but it locks nothing.
					if (objData != null)
					{
						objData.LockLinkMngID(a.managedRoomObjectId);
					}
				}
				userDataMng.UserRoomListData.CheckEntryFloor(playerID, src[i].groupId, room);
				if (src[i].active == 1)
				{
					userDataMng.UserRoomListData.ChangePlayerFloorActive(playerID, room.MngID);
				}
				// dest is only appended to, never cleared; passing null skips it.
				if (dest != null)
				{
					dest.Add(room);
				}
			}
			// Runs once, after every room is entered and its active flag is set.
			userDataMng.UserRoomListData.SetUpActive();
		}
	}
}
