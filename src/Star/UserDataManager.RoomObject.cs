/*
 * Adds room-object ownership to the user data manager: a list of owned room objects, a lookup by
 * category and ID, and three totals that sum the have, placed and remaining counts over every
 * entry. The properties hand out the held instances, so changes made by callers land in the
 * manager's data.
 */
using System.Collections.Generic;

namespace Star
{
	public partial class UserDataManager
	{
		private UserFieldCharaData m_UserFieldChara = new UserFieldCharaData();
		private List<UserRoomObjectData> m_UserRoomObjDatas = new List<UserRoomObjectData>();

		public UserFieldCharaData UserFieldChara
		{
			get { return m_UserFieldChara; }
		}

		public List<UserRoomObjectData> UserRoomObjDatas
		{
			get { return m_UserRoomObjDatas; }
		}

		public UserRoomObjectData GetUserRoomObjData(eRoomObjectCategory category, int objID)
		{
			// Linear scan. The first entry matching both category and ID wins, and the result is
			// null when none matches.
			for (int i = 0; i < UserRoomObjDatas.Count; i++)
			{
				if (UserRoomObjDatas[i].ObjCategory == category && UserRoomObjDatas[i].ObjID == objID)
				{
					return UserRoomObjDatas[i];
				}
			}
			return null;
		}

		public int GetUserRoomObjHaveNum()
		{
			int num = 0;
			// An empty list sums to 0. Each total adds per-entry counts, not the number of
			// entries.
			for (int i = 0; i < UserRoomObjDatas.Count; i++)
			{
				num += UserRoomObjDatas[i].HaveNum;
			}
			return num;
		}

		public int GetUserRoomObjPlacementNum()
		{
			int num = 0;
			for (int i = 0; i < UserRoomObjDatas.Count; i++)
			{
				num += UserRoomObjDatas[i].PlacementNum;
			}
			return num;
		}

		public int GetUserRoomObjRemainNum()
		{
			int num = 0;
			for (int i = 0; i < UserRoomObjDatas.Count; i++)
			{
				num += UserRoomObjDatas[i].RemainNum;
			}
			return num;
		}
	}
}
