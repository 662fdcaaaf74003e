/*
 * Keeps, per player, rooms grouped by group ID, plus which room is active and whether the player's
 * own rooms have arrived. CheckEntryFloor is the entry point: it creates a player's state and adds
 * a room once. Lookups then search by player, group, room ID or floor ID and return null or false
 * on a miss.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// プレイヤーごとの部屋の一覧. 部屋はグループ (FloorData) に分かれ、1つが今いる部屋.
	/// </summary>
	public class UserRoomListData
	{
		public class PlayerFloorState
		{
			public class FloorData
			{
				public int m_GroupID;
				public List<UserRoomData> m_State = new List<UserRoomData>();
			}

			public long m_PlayerID;
			/// <summary>
			/// -1 until ChangePlayerFloorActive sets a room.
			/// </summary>
			public long m_ActiveRoomMngID = -1;
			private List<FloorData> m_Floors = new List<FloorData>();

			public PlayerFloorState(long playerID)
			{
				m_PlayerID = playerID;
			}

			public void AddRoom(int groupID, UserRoomData room)
			{
				// A group is created on first use, so groups keep the order in which their rooms
				// first arrived.
				FloorData floor = m_Floors.Find(f => f.m_GroupID == groupID);
				if (floor == null)
				{
					floor = new FloorData();
					floor.m_GroupID = groupID;
					m_Floors.Add(floor);
				}
				// No duplicate check happens here; CheckEntryFloor does it.
				floor.m_State.Add(room);
			}

			// その部屋を含むグループ.
			public FloorData GetFloorGroupData(long roomMngID)
			{
				return m_Floors.Find(f => f.m_State.Exists(r => r.MngID == roomMngID));
			}

			public int GetRoomNum()
			{
				int num = 0;
				for (int i = 0; i < m_Floors.Count; i++)
				{
					num += m_Floors[i].m_State.Count;
				}
				return num;
			}

			public UserRoomData GetRoomData(int index)
			{
				// Treats all groups as one flat list in group order. With groups of 2 and 3 rooms,
				// index 3 skips the first group (3 - 2 = 1) and returns room 1 of the second
				// group. An index past the total gives null.
				for (int i = 0; i < m_Floors.Count; i++)
				{
					if (index < m_Floors[i].m_State.Count)
					{
						return m_Floors[i].m_State[index];
					}
					index -= m_Floors[i].m_State.Count;
				}
				return null;
			}

			public UserRoomData FindRoomData(long roomMngID)
			{
				FloorData floor = GetFloorGroupData(roomMngID);
				return floor != null ? floor.m_State.Find(r => r.MngID == roomMngID) : null;
			}

			// その階の部屋があるか.
			public bool SearchFloorData(int floorID)
			{
				// Matches a room's FloorID, not the group ID.
				return m_Floors.Exists(f => f.m_State.Exists(r => r.FloorID == floorID));
			}
		}

		private List<PlayerFloorState> m_List = new List<PlayerFloorState>();
		private bool m_IsSetUpActive;

		// 自分の部屋をサーバから受け取った.
		public bool IsSetUpActive()
		{
			return m_IsSetUpActive;
		}

		public void SetUpActive()
		{
			m_IsSetUpActive = true;
		}

		public void ClearList()
		{
			m_List.Clear();
			// Clearing also drops the set-up flag, so IsSetUpActive stays false until SetUpActive
			// runs again.
			m_IsSetUpActive = false;
		}

		public int GetPlayerRoomListNum()
		{
			return m_List.Count;
		}

		public PlayerFloorState GetPlayerRoomListAt(int index)
		{
			return m_List[index];
		}

		public PlayerFloorState GetPlayerRoomList(long playerID)
		{
			return m_List.Find(p => p.m_PlayerID == playerID);
		}

		// プレイヤーのグループに部屋を登録する.
		public void CheckEntryFloor(long playerID, int groupID, UserRoomData room)
		{
			PlayerFloorState state = GetPlayerRoomList(playerID);
			if (state == null)
			{
				state = new PlayerFloorState(playerID);
				m_List.Add(state);
			}
			// A room ID this player already holds is ignored, so the first object and its group
			// stay.
			if (state.FindRoomData(room.MngID) == null)
			{
				state.AddRoom(groupID, room);
			}
		}

		public void ChangePlayerFloorActive(long playerID, long roomMngID)
		{
			PlayerFloorState state = GetPlayerRoomList(playerID);
			if (state != null)
			{
				// Unknown players are ignored, and the room ID is not checked against the player's
				// rooms.
				state.m_ActiveRoomMngID = roomMngID;
			}
		}

		public void ReleasePlayerFloorList(long playerID)
		{
			m_List.RemoveAll(p => p.m_PlayerID == playerID);
		}

		public UserRoomData GetRoomData(long roomMngID)
		{
			// Searches every player in list order and returns the first room with that ID.
			for (int i = 0; i < m_List.Count; i++)
			{
				UserRoomData room = m_List[i].FindRoomData(roomMngID);
				if (room != null)
				{
					return room;
				}
			}
			return null;
		}
	}
}
