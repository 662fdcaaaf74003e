/*
 * Counts room actions: placing an object, removing one and touching a character each add one to
 * m_Rate per call, and the check passes once m_Rate reaches m_RateBase. Types outside these three
 * return false without touching m_Rate.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    public class MissionFuncRoom : IMissionFunction
    {
        public bool CheckUnlock(IMissionPakage pparam, List<IMissionPakage> plist)
        {
            bool unlock_flg = false;
            switch ((eXlsMissionRoomFuncType)pparam.m_ExtensionScriptID)
            {
                case eXlsMissionRoomFuncType.ObjectSet:
                    pparam.m_Rate++;
                    unlock_flg = (pparam.m_Rate >= pparam.m_RateBase);
                    break;

                case eXlsMissionRoomFuncType.ObjectRemove:
                    pparam.m_Rate++;
                    unlock_flg = (pparam.m_Rate >= pparam.m_RateBase);
                    break;

                case eXlsMissionRoomFuncType.CharaTouch:
                    pparam.m_Rate++;
                    unlock_flg = (pparam.m_Rate >= pparam.m_RateBase);
                    break;
            }
            return unlock_flg;
        }
    }
}
