/*
 * Caches the town, town object and field character data of the GameSystem user data manager in
 * static fields.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    public class UserDataUtil
    {
        public static UserTownData TownData;
        public static List<UserTownObjectData> TownObjData;
        public static UserFieldCharaData FieldChara;
        /// <summary>
        /// Must run before the static fields are read; ClearUtil sets them back to null.
        /// </summary>
        public static void LinkUpUtil()
        {
            TownData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;
            TownObjData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownObjDatas;
            FieldChara = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserFieldChara;
        }
        public static void ClearUtil()
        {
            TownData = null;
            TownObjData = null;
            FieldChara = null;
        }
    }
}
