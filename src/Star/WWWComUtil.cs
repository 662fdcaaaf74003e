/*
 * Copies town and room responses into the user data held by GameSystem.Inst.UserDataMng, mostly by
 * passing the arrays to APIUtility.wwwToUserData. Another player's rooms are built here instead.
 * That player's floor list is released, and each PlayerRoom becomes a UserRoomData with its
 * placements. Each room is entered under its groupId, and any room whose active flag is 1 becomes
 * the selected one. When that player has no rooms, DefaultFriendRoom builds one from the default
 * object table.
 */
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
			// Null and empty input both return 1 before any user data is touched; otherwise the
			// result is 0.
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

		/// <summary>よその部屋をそのプレイヤーIDで登録する. 部屋に一度も入っていない人の部屋はまだ無いので, 初めて入ったときに作られる部屋を見せる</summary>
		public static void SetFriendRoomPlacementKey(long fplayerid, PlayerRoom[] prooms)
		{
			UserRoomListData list = GameSystem.Inst.UserDataMng.UserRoomListData;
			// The release runs before every entry below, including the default room, so each call
			// starts this player's floors from the released list.
			list.ReleasePlayerFloorList(fplayerid);
			if (prooms == null || prooms.Length == 0)
			{
				// 選んでいる部屋の管理IDは既定で -1 なので, この部屋が開く
				list.CheckEntryFloor(fplayerid, 0, DefaultFriendRoom());
			}
			// The null test sits in the loop condition, so the null case already handled above
			// skips the loop instead of throwing.
			for (int i = 0; prooms != null && i < prooms.Length; i++)
			{
				UserRoomData room = new UserRoomData();
				room.MngID = prooms[i].managedRoomId;
				room.FloorID = prooms[i].floorId;
				// A room with a null arrangeData is still entered, with no placements.
				for (int j = 0; prooms[i].arrangeData != null && j < prooms[i].arrangeData.Length; j++)
				{
					PlayerRoomArrangement a = prooms[i].arrangeData[j];
					room.AddPlacement(new UserRoomData.PlacementData(a.x, a.y, (CharacterDefine.eDir)a.dir, a.managedRoomObjectId, a.roomNo, a.roomObjectId));
				}
				list.CheckEntryFloor(fplayerid, prooms[i].groupId, room);
				// Only active equal to 1 selects a room; if several rooms have it, the last one in
				// the array is selected by the final call.
				if (prooms[i].active == 1)
				{
					list.ChangePlayerFloorActive(fplayerid, room.MngID);
				}
			}
		}

		/// <summary>RoomComSetUp.SetUpDefaultRoomKey の組む部屋 (あちらは自分の家具から組み, その管理IDを取る). よその人の家具はまだサーバに無いので管理IDは -1</summary>
		private static UserRoomData DefaultFriendRoom()
		{
			DefaultObjectListDB db = FldDefaultObjectUtil.GetDB();
			UserRoomData room = new UserRoomData();
			// The managed ID is -1, so this room matches the default selection described in the
			// comment above.
			room.MngID = -1;
			// Floor 1 stays unless a type 1 row below sets another one.
			room.FloorID = 1;
			for (int i = 0; i < db.m_Params.Length; i++)
			{
				DefaultObjectListDB_Param p = db.m_Params[i];
				int key = RoomComObjSetUp.MakeSetUpToDBAccessKey(ref p);
				// Only rows with category 1 and WakeUp equal to Non are used; all others are
				// skipped even though their key was already computed.
				if (p.m_Category != 1 || p.m_WakeUp != (int)eDefCheckUpType.Non)
				{
					continue;
				}
				if (p.m_Type == 1)
				{
					// The floor comes from the first event argument plus one, so an argument of 0
					// gives floor 1; a later type 1 row overwrites an earlier one.
					room.FloorID = p.m_ObjEventArgs[0] + 1;
				}
				else if (p.m_Type == 5)
				{
					// Type 5 rows take their position from the second and third event arguments,
					// face right, and use room number 1 and managed ID -1.
					room.AddPlacement(new UserRoomData.PlacementData(p.m_ObjEventArgs[1], p.m_ObjEventArgs[2], CharacterDefine.eDir.R, -1, 1, key));
				}
				else if (key >= 0)
				{
					// Other rows are placed at 0,0 facing left with room number -1, but only when
					// their key is not negative; rows with a negative key are dropped.
					room.AddPlacement(new UserRoomData.PlacementData(0, 0, CharacterDefine.eDir.L, -1, -1, key));
				}
			}
			return room;
		}
	}
}
