/*
 * Stores one room's ID, its floor and an ordered list of placements, each a plain record of grid
 * position, facing, manage ID, room number and object ID.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// 部屋1つとその中の配置 (WWWTypes.PlayerRoom から).
	/// </summary>
	public class UserRoomData
	{
		public class PlacementData
		{
			public int m_X;
			public int m_Y;
			public CharacterDefine.eDir m_Dir;
			public long m_ManageID;
			public int m_RoomNo;
			public int m_ObjectID;

			public PlacementData(int x, int y, CharacterDefine.eDir dir, long manageID, int roomNo, int objectID)
			{
				m_X = x;
				m_Y = y;
				m_Dir = dir;
				m_ManageID = manageID;
				m_RoomNo = roomNo;
				m_ObjectID = objectID;
			}
		}

		public long MngID = -1;
		public int FloorID;
		private List<PlacementData> m_Placements = new List<PlacementData>();

		public void AddPlacement(PlacementData data)
		{
			m_Placements.Add(data);
		}

		public int GetPlacementNum()
		{
			return m_Placements.Count;
		}

		public PlacementData GetPlacementAt(int index)
		{
			// Order follows insertion, and an out-of-range index throws.
			return m_Placements[index];
		}

		public PlacementData GetPlacementManageID(long manageID)
		{
			// First placement with that manage ID, or null when there is none.
			return m_Placements.Find(p => p.m_ManageID == manageID);
		}
	}
}
