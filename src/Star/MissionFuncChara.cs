/*
 * Checks friendship missions. For the Fridness type it reads the user's friendship with the named
 * character selected by m_SubCodeID and stores it as m_Rate, replacing the old value rather than
 * adding to it. It returns true once that value reaches m_RateBase. A missing character record or
 * any other type returns false with m_Rate unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    public class MissionFuncChara : IMissionFunction
    {
        public bool CheckUnlock(IMissionPakage pparam, List<IMissionPakage> plist)
        {
            bool unlock_flg = false;
            //固有キャラとの友好度
            eXlsMissionCharaFuncType    ftype = (eXlsMissionCharaFuncType)pparam.m_ExtensionScriptID;
            switch (ftype)//ハードコーディング
            {
                case eXlsMissionCharaFuncType.Fridness:
                    {
                        UserNamedData datam = SingletonMonoBehaviour <GameSystem>.Inst.UserDataMng.GetUserNamedData((eCharaNamedType)pparam.m_SubCodeID);
                        if (datam != null)
                        {
                            pparam.m_Rate = datam.FriendShip;
                            unlock_flg = (pparam.m_Rate >= pparam.m_RateBase);
                        }
                    }
                    break;
            }
            return unlock_flg;
        }
    }
}
