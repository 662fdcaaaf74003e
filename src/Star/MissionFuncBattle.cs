/*
 * Counts battle actions for missions: each call for a known battle type adds one to m_Rate and
 * reports done once m_RateBase is reached. With m_RateBase 3, calls one and two return false and
 * call three returns true. Unknown types return false and leave m_Rate alone.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    public class MissionFuncBattle : IMissionFunction
    {
        public bool CheckUnlock(IMissionPakage pparam, List<IMissionPakage> plist)
        {
            bool    unlock_flg = false;
            switch ((eXlsMissionBattleFuncType)pparam.m_ExtensionScriptID)
            {
                case eXlsMissionBattleFuncType.QuestClear:
                    pparam.m_Rate++;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;

                case eXlsMissionBattleFuncType.EventQuestClear:
                    pparam.m_Rate++;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;

                case eXlsMissionBattleFuncType.QuestPlay:
                    pparam.m_Rate++;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;
            }
            return unlock_flg;
        }
    }
}
