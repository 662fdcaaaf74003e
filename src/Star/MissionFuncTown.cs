/*
 * Counts town actions for missions: each call for one of the six known town types, from Building
 * to BufBuild, adds one to m_Rate and returns true once it reaches m_RateBase. The count is kept
 * only in the package's m_Rate, so callers must call once per action. Unknown types return false
 * and leave m_Rate unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    public class MissionFuncTown : IMissionFunction
    {
        public bool CheckUnlock(IMissionPakage pparam, List<IMissionPakage> plist)
        {
            bool    unlock = false;
            switch ((eXlsMissionTownFuncType)pparam.m_ExtensionScriptID)
            {
                case eXlsMissionTownFuncType.Building:
                    // With m_RateBase 1 and m_Rate starting at 0, the first call already passes:
                    // m_Rate becomes 1 and 1 >= 1.
                    pparam.m_Rate++;
                    unlock = pparam.m_Rate >= pparam.m_RateBase;
                    break;

                case eXlsMissionTownFuncType.Move:
                    pparam.m_Rate++;
                    unlock = (pparam.m_Rate >= pparam.m_RateBase);
                    break;

                case eXlsMissionTownFuncType.Remove:
                    pparam.m_Rate++;
                    unlock = (pparam.m_Rate >= pparam.m_RateBase);
                    break;

                case eXlsMissionTownFuncType.CharaTouchItem:
                    pparam.m_Rate++;
                    unlock = (pparam.m_Rate >= pparam.m_RateBase);
                    break;

                case eXlsMissionTownFuncType.ContentBuild:
                    pparam.m_Rate++;
                    unlock = (pparam.m_Rate >= pparam.m_RateBase);
                    break;

                case eXlsMissionTownFuncType.BufBuild:
                    pparam.m_Rate++;
                    unlock = (pparam.m_Rate >= pparam.m_RateBase);
                    break;

            }

            return unlock;
        }
    }
}
