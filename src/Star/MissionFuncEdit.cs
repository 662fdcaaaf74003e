/*
 * Counts party, character and weapon editing actions: each call for one of the eight known edit
 * types adds one to m_Rate and returns true once m_RateBase is reached. Every case applies the
 * same rule, so the switch only decides which types count at all. Unknown types return false and
 * leave m_Rate as it was.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    public class MissionFuncEdit : IMissionFunction
    {
        public bool CheckUnlock(IMissionPakage pparam, List<IMissionPakage> plist)
        {
            bool    unlock_flg = false;
            switch ((eXlsMissionEditFuncType)pparam.m_ExtensionScriptID)
            {
                case eXlsMissionEditFuncType.BattlePartyEdit:
                    // The counter keeps rising past m_RateBase, so later calls keep returning
                    // true: with m_RateBase 2, the third call leaves m_Rate at 3 and still returns
                    // true.
                    pparam.m_Rate++;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;

                case eXlsMissionEditFuncType.SupportPartyEdit:
                    pparam.m_Rate++;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;

                case eXlsMissionEditFuncType.CharaStorength:
                    pparam.m_Rate++;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;

                case eXlsMissionEditFuncType.CharaLimitBreak:
                    pparam.m_Rate++;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;

                case eXlsMissionEditFuncType.CharaEvelution:
                    pparam.m_Rate++;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;

                case eXlsMissionEditFuncType.WeaponMake:
                    pparam.m_Rate++;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;

                case eXlsMissionEditFuncType.WeaponStorength:
                    pparam.m_Rate++;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;

                case eXlsMissionEditFuncType.WeaponEquipment:
                    pparam.m_Rate++;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;
            }
            return unlock_flg;
        }
    }
}
