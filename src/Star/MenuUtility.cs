/*
 * Builds ID lists for the adventure library menu from the ADV database tables and the user data
 * reached through GameSystem.Inst. Library lists keep only libraries with at least one adventure
 * the user has seen, using GetAvailableADVList as the per-library check. The single and cross
 * lists split adventures by how many named characters they feature, and GetLockTextCharaADV builds
 * the text explaining why a character adventure is still locked.
 */
using System.Collections.Generic;

namespace Star
{
    public static class MenuUtility
    {
        public static List<int> GetAvailableADVLibrary(eADVLibraryCategory category)
        {
            List<int> availableIDs = new List<int>();
            // Each library in the category costs a full scan of the ADV table through
            // GetAvailableADVList, though only the count is used.
            for (int i = 0; i < GameSystem.Inst.DbMng.ADVLibraryListDB.m_Params.Length; i++)
            {
                ADVLibraryListDB_Param libraryParam = GameSystem.Inst.DbMng.ADVLibraryListDB.m_Params[i];
                if (libraryParam.m_Category != (int)category)
                {
                    continue;
                }

                // Libraries with no occurred adventures are left out, so empty libraries never
                // appear in the result.
                if (GetAvailableADVList(GameSystem.Inst.DbMng.ADVLibraryListDB.m_Params[i].m_LibraryListID).Count <= 0)
                {
                    continue;
                }
                availableIDs.Add(libraryParam.m_LibraryListID);
            }

            return availableIDs;
        }

        public static List<int> GetAvailableADVList(int libraryID)
        {
            List<int> availableIDs = new List<int>();

            for (int i = 0; i < GameSystem.Inst.DbMng.ADVListDB.m_Params.Length; i++)
            {
                ADVListDB_Param advParam = GameSystem.Inst.DbMng.ADVListDB.m_Params[i];
                if (advParam.m_LibraryID != libraryID)
                {
                    continue;
                }

                // Only adventures that IsOccurredAdv reports for the user are returned.
                if (GameSystem.Inst.UserDataMng.UserAdvData.IsOccurredAdv(advParam.m_AdvID))
                {
                    availableIDs.Add(advParam.m_AdvID);
                }
            }

            return availableIDs;
        }

        /// <summary>
        /// 1キャラのみのアドベンチャーの一覧取得
        /// </summary>
        public static List<int> GetAvailableSingleADVList(eCharaNamedType namedType)
        {
            List<int> availableIDs = new List<int>();

            var advListDB = GameSystem.Inst.DbMng.ADVListDB;
            for (int i = 0; i < advListDB.m_Params.Length; i++)
            {
                ADVListDB_Param advParam = advListDB.m_Params[i];

                // An adventure qualifies when exactly one of its named slots is not None and that
                // slot is the requested character; e.g. [A, None] for A is kept, while [A, B] is
                // dropped as soon as B is counted. Unlike GetAvailableADVList, occurrence is not
                // checked.
                int namedTypeCount = 0;
                bool isMatchNamedType = false;
                for (int j = 0; j < advParam.m_NamedType.Length; j++)
                {
                    eCharaNamedType type = (eCharaNamedType)advParam.m_NamedType[j];
                    if (type != eCharaNamedType.None)
                    {
                        namedTypeCount++;

                        if (namedTypeCount > 1)
                        {
                            isMatchNamedType = false;
                            break;
                        }
                    }

                    if (type == namedType)
                    {
                        isMatchNamedType = true;
                    }
                }

                if (namedTypeCount == 1 && isMatchNamedType)
                {
                    availableIDs.Add(advParam.m_AdvID);
                }
            }

            return availableIDs;
        }

        /// <summary>
        /// クロスアドベンチャーの一覧取得
        /// </summary>
        public static List<int> GetAvailableCrossADVList(eCharaNamedType namedType)
        {
            List<int> availableIDs = new List<int>();

            var advListDB = GameSystem.Inst.DbMng.ADVListDB;
            for (int i = 0; i < advListDB.m_Params.Length; i++)
            {
                ADVListDB_Param advParam = advListDB.m_Params[i];

                int namedTypeCount = 0;
                bool isMatchNamedType= false;
                for (int j = 0; j < advParam.m_NamedType.Length; j++)
                {
                    eCharaNamedType type = (eCharaNamedType)advParam.m_NamedType[j];
                    if (type != eCharaNamedType.None)
                    {
                        namedTypeCount++;
                    }

                    if (type == namedType)
                    {
                        isMatchNamedType = true;
                    }
                }

                // Kept when at least two named slots are filled and one of them is the requested
                // character, e.g. [A, B] for A; the whole array is scanned because there is no
                // early exit.
                if (namedTypeCount > 1 && isMatchNamedType)
                {
                    availableIDs.Add(advParam.m_AdvID);
                }
            }

            return availableIDs;
        }

        /// <summary>
        /// キャラクエストアドベンチャーの取得日出現しない時の表示テキストを取得
        /// </summary>
        public static string GetLockTextCharaADV(int advid)
        {
            ADVListDB_Param param = GameSystem.Inst.DbMng.ADVListDB.GetParam(advid);

            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            int canOpenNum = 0;
            // Only characters listed in m_LimitNamedType are checked; a character without user
            // data counts as below the required friendship level.
            for (int i = 0; i < param.m_LimitNamedType.Length; i++)
            {
                eCharaNamedType namedType = (eCharaNamedType)param.m_LimitNamedType[i];
                if (namedType == eCharaNamedType.None)
                {
                    continue;
                }

                UserNamedData data = GameSystem.Inst.UserDataMng.GetUserNamedData(namedType);
                if (data == null || data.FriendShip < param.m_LimitFriendShipLv)
                {
                    if (canOpenNum > 0)
                    {
                        // Names after the first are separated by "、", forming one list that is
                        // followed by the level requirement.
                        builder.Append("、");
                    }

                    builder.Append(GameSystem.Inst.DbMng.NamedListDB.GetParam(namedType).m_NickName);
                    canOpenNum++;
                }
            }

            // A null result means every listed character already meets the level, or none is
            // listed.
            if (canOpenNum > 0)
            {
                builder.Append("との仲良し度が");
                builder.Append(param.m_LimitFriendShipLv);
                builder.Append("以上");
            }
            else
            {
                // 全部開いてるならnull
                return null;
            }
            
            return builder.ToString();
        }
    }
}
