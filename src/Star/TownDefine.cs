/*
 * Town-wide definitions: the level-up condition categories and the cached manage ID of the room
 * building, which CalcRoomManageID recomputes from user town data.
 */
namespace Star
{
	public static class TownDefine
	{
		/// <summary>ルーム(自宅)の建物管理ID. CalcRoomManageIDで町のデータから求める</summary>
		public static long ROOM_ACCESS_MNG_ID = -1;

		public enum eTownLevelUpConditionCategory
		{
			Gold,
			Dorrivik,
			BuildTime,
		}

		/// <summary>町に建っているルーム区分の建物を探して、その管理IDを覚える</summary>
		public static void CalcRoomManageID()
		{
			// The value is reset first so a town with no room building leaves -1; otherwise the
			// first Room-category object found wins.
			ROOM_ACCESS_MNG_ID = -1;
			UserTownData town = GameSystem.Inst.UserDataMng.UserTownData;
			int num = town.GetBuildObjectDataNum();
			for (int i = 0; i < num; i++)
			{
				UserTownData.BuildObjectData data = town.GetBuildObjectDataAt(i);
				if (TownUtility.GetResourceCategory(data.m_ObjID) == eTownObjectCategory.Room)
				{
					ROOM_ACCESS_MNG_ID = data.m_ManageID;
					break;
				}
			}
		}
	}
}
