/*
 * Holds the state of one owned town facility: IDs, a level starting at 1, a build point that stays
 * -1 until assigned, an open state and two long times. One static flag is shared by every
 * instance; SetConnect writes it and IsSetUpConnect reads it.
 */
namespace Star
{
	/// <summary>
	/// 所持している街の施設1つ (WWWTypes.PlayerTownFacility から).
	/// </summary>
	public class UserTownObjectData
	{
		// サーバの openState.
		public enum eOpenState
		{
			Non = 0,
			Open = 1,
			// 建設中(買ったときに FldComBuildScript が送る 2)
			BuildWait = 2,
			/// <summary>
			/// OnWait is 4, so 3 has no name in this enum.
			/// </summary>
			OnWait = 4,
		}

		// 既定の施設をサーバに登録し終えたか.
		private static bool s_IsSetUpConnect;

		public long m_ManageID;
		public int ObjID;
		public int Lv = 1;
		public int BuildPoint = -1;
		public eOpenState OpenState;
		public long BuildTime;
		public long ActionTime;

		public UserTownObjectData(int objID, long manageID)
		{
			ObjID = objID;
			m_ManageID = manageID;
		}

		// add 上げたときのレベル.
		public int AddChkLevel(int add)
		{
			// Adds add to the current level with no range check, so Lv 3 and add 2 give 5.
			return Lv + add;
		}

		public static bool IsSetUpConnect()
		{
			return s_IsSetUpConnect;
		}

		public static void SetConnect(bool connect)
		{
			s_IsSetUpConnect = connect;
		}
	}
}
