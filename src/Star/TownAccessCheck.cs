/*
 * Decides whether a character may visit a building. The two structs copy a character's work title
 * and a building's object ID and title out of user data, and the checks compare those copies. A
 * building counts as standing only when SetBuildParam found its data. A building with a title also
 * needs a character of the same title.
 */
namespace Star
{
	/// <summary>
	/// スケジュールのタグで行ける建物かどうかの判定
	/// </summary>
	public static class TownAccessCheck
	{
		public struct ChrCheckDataBase
		{
			public long m_ManageID;
			public eTitleType m_Title;

			/// <summary>
			/// Starts with title None and fills it only when the manage ID is a character in the
			/// room, looking the title up through the character's named type.
			/// </summary>
			public ChrCheckDataBase(long fmanageid)
			{
				m_ManageID = fmanageid;
				m_Title = eTitleType.None;
				UserFieldCharaData.RoomInCharaData chara = GameSystem.Inst.UserDataMng.UserFieldChara.GetRoomInChara(fmanageid);
				if (chara != null)
				{
					CharacterListDB_Param param = GameSystem.Inst.DbMng.CharaListDB.GetParam(chara.CharacterID);
					m_Title = GameSystem.Inst.DbMng.NamedListDB.GetTitleType((eCharaNamedType)param.m_NamedType);
				}
			}
		}

		public struct BuildCheckDataBase
		{
			public long m_ManageID;
			public int m_ObjID;
			public eTitleType m_Title;

			/// <summary>
			/// Resets to ObjID -1 and title None first, so a manage ID that is missing from the
			/// town data leaves a value that IsAccessSearchBuild rejects.
			/// </summary>
			public void SetBuildParam(long fmanageid)
			{
				m_ManageID = fmanageid;
				m_ObjID = -1;
				m_Title = eTitleType.None;
				UserTownData.BuildObjectData data = GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildMngID(fmanageid);
				if (data != null)
				{
					m_ObjID = data.m_ObjID;
					// The building's title comes from the town object row for the content ID
					// derived from its object ID.
					m_Title = (eTitleType)TownObjectListDB_Ext.GetParam(GameSystem.Inst.DbMng.TownObjListDB, TownUtility.CalcAreaToContentID(m_ObjID)).m_TitleType;
				}
			}
		}

		/// <summary>建物が立っていれば行ける (タグの m_GroupWakeUp はタッチ報酬の重みで, 建物の指定ではない)</summary>
		public static bool IsAccessSearchBuild(ref BuildCheckDataBase pbuild, int ftagnameid)
		{
			return pbuild.m_ObjID >= 0;
		}

		/// <summary>キャラ付き: 作品(タイトル)つきの建物は同じタイトルのキャラだけ</summary>
		public static bool IsAccessSearchBuild(ref ChrCheckDataBase pchara, ref BuildCheckDataBase pbuild, int ftagnameid)
		{
			// Example: a building with title A refuses a character whose title is None or B, while
			// a building with title None accepts any character.
			if (pbuild.m_Title != eTitleType.None && pbuild.m_Title != pchara.m_Title)
			{
				return false;
			}
			return IsAccessSearchBuild(ref pbuild, ftagnameid);
		}
	}
}
