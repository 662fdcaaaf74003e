using WWWTypes;

namespace Star
{
	/// <summary>
	/// 街・部屋の通信結果をユーザデータに写す(APIUtility.wwwToUserData)
	/// </summary>
	public static class WWWComUtil
	{
		public static void SetTownBuildListKey(PlayerTown[] ptowns)
		{
			APIUtility.wwwToUserData(ptowns, GameSystem.Inst.UserDataMng.UserTownData);
		}

		public static void SetTownObjectListKey(PlayerTownFacility[] pfacilities)
		{
			APIUtility.wwwToUserData(pfacilities, GameSystem.Inst.UserDataMng.UserTownObjDatas);
		}

		/// <summary>自分の部屋を写す. 部屋がサーバに無ければ1を返す(既定の部屋を作る印)</summary>
		public static int SetRoomPlacementKey(PlayerRoom[] prooms, bool fplayer)
		{
			if (prooms == null || prooms.Length == 0)
			{
				return 1;
			}
			APIUtility.wwwToUserData(prooms, (System.Collections.Generic.List<UserRoomData>)null);
			return 0;
		}

		public static void SetRoomObjectList(PlayerRoomObject[] pobjects, bool fplayer, bool fadd)
		{
			APIUtility.wwwToUserData(pobjects, GameSystem.Inst.UserDataMng.UserRoomObjDatas);
		}

		/// <summary>よその部屋をそのプレイヤーIDで登録する</summary>
		public static void SetFriendRoomPlacementKey(long fplayerid, PlayerRoom[] prooms)
		{
			UserRoomListData list = GameSystem.Inst.UserDataMng.UserRoomListData;
			list.ReleasePlayerFloorList(fplayerid);
			for (int i = 0; prooms != null && i < prooms.Length; i++)
			{
				UserRoomData room = new UserRoomData();
				room.MngID = prooms[i].managedRoomId;
				room.FloorID = prooms[i].floorId;
				for (int j = 0; prooms[i].arrangeData != null && j < prooms[i].arrangeData.Length; j++)
				{
					PlayerRoomArrangement a = prooms[i].arrangeData[j];
					room.AddPlacement(new UserRoomData.PlacementData(a.x, a.y, (CharacterDefine.eDir)a.dir, a.managedRoomObjectId, a.roomNo, a.roomObjectId));
				}
				list.CheckEntryFloor(fplayerid, prooms[i].groupId, room);
				if (prooms[i].active == 1)
				{
					list.ChangePlayerFloorActive(fplayerid, room.MngID);
				}
			}
		}
	}
}
