/*
 * Static shortcuts that read character, name and drop data through the GameSystem singleton's user
 * data and database managers.
 */
using UnityEngine;

namespace Star
{
    public class UserCharaUtil
    {
        /// <summary>
        /// Looks up the user character by manage ID, then its database row by CharaID.
        /// </summary>
        public static CharacterListDB_Param GetCharaParam(long fmanageid)
        {
            UserDataManager userMng = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
            UserCharacterData udata = userMng.GetUserCharaData(fmanageid);
            return CharacterListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB, udata.Param.CharaID);
        }
        public static CharacterListDB_Param GetIDToCharaParam(int fcharaid)
        {
            return CharacterListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB, fcharaid);
        }
        /// <summary>
        /// Goes from character ID to character row, then uses that row's m_NamedType to fetch the
        /// named-list row.
        /// </summary>
        public static NamedListDB_Param GetCharaIDToNameParam(int fcharaid)
        {
            DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
            return NamedListDB_Ext.GetParam(dbMng.NamedListDB, (eCharaNamedType)CharacterListDB_Ext.GetParam(dbMng.CharaListDB, fcharaid).m_NamedType);
        }
        
		public static UserCharacterData GetCharaData(long fmanageid)
		{
			UserDataManager userMng = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
			return userMng.GetUserCharaData(fmanageid);
		}
        public static UserFieldCharaData.RoomInCharaData GetRoomChara(long fmanageid)
        {
            return SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserFieldChara.GetRoomInChara(fmanageid);
        }
        /// <summary>
        /// Returns an empty array when the character's drop key yields no field drop item;
        /// otherwise returns a one-element array holding that item.
        /// </summary>
        public static UserScheduleData.DropState[] GetScheduleDropState(int fcharaid)
        {
            int nitemkey = GetCharaIDToNameParam(fcharaid).m_DropItemKey;
            UserScheduleData.DropState[] ret;
            UserScheduleData.DropState dropwork = UserTownUtil.GetFieldDropItems(nitemkey);
            if (dropwork == null)
            {
                ret = new UserScheduleData.DropState[0];
            }
            else
            {
                ret = new UserScheduleData.DropState[1];
                ret[0] = dropwork;
            }
            return ret;
        }
    }
}
