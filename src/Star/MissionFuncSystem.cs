/*
 * Checks account-wide missions. Login days, consecutive login days and user level are copied from
 * user data into m_Rate and compared with m_RateBase. The whole-category case counts finished
 * missions in the passed list instead. Unlike the count-based checks, repeated calls here do not
 * add up, because m_Rate is overwritten with the current source value each time.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    public class MissionFuncSystem : IMissionFunction
    {
        public bool CheckUnlock(IMissionPakage pparam, List<IMissionPakage> plist)
        {
            bool unlock_flg = false;
            switch ((eXlsMissionSystemFuncType)pparam.m_ExtensionScriptID)
            {
                case eXlsMissionSystemFuncType.Login:
                    pparam.m_Rate = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.LoginDays;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;

                case eXlsMissionSystemFuncType.ContinutiyLogin:
                    pparam.m_Rate = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.ContinuousDays;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;

                case eXlsMissionSystemFuncType.MissionAllComplete:
                    {
                        eMissionCategory    category = pparam.m_Type;
                        int count = 0;
                        int num = 0;
                        for (int i = 0; i < plist.Count; i++)
                        {
                            if (plist[i].m_Type == category)
                            {
                                num++;
                                if (plist[i].m_State >=
                                    eMissionState.PreComp)
                                {
                                    count++;
                                }
                            }
                        }

                        pparam.m_Rate = count;
                        // num counts every mission of this category in plist and count those at
                        // PreComp or later, so the check passes with one such mission still below
                        // PreComp. With 5 in the category and 4 done, 4 >= 4 passes. No match at
                        // all gives 0 >= -1, which also passes.
                        unlock_flg = (count >= (num-1));
                    }
                    break;

                case eXlsMissionSystemFuncType.UserRank:
                    pparam.m_Rate = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Lv;
                    unlock_flg = pparam.m_Rate >= pparam.m_RateBase;
                    break;
            }

            return unlock_flg;
        }

    }
}
