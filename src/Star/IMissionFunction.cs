/*
 * Declares the contract for per-category mission checks and the mission record they update.
 * CheckUnlock implementations read a package's m_ExtensionScriptID, update its m_Rate progress and
 * return true once m_RateBase is reached. Of the implementations shown, only the whole-category
 * check in MissionFuncSystem reads plist. PopupMaskFunc keeps a bit mask of popup timings that
 * MissionManager sets and passes to the server API.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    /// <summary>
    /// ミッション種別ごとの達成判定. trueで達成.
    /// </summary>
    public interface IMissionFunction
    {
        bool CheckUnlock(IMissionPakage pparam, List<IMissionPakage> plist);
    }

    public class IMissionPakage
    {
        public eMissionCategory		m_Type;	
        public eXlsMissionSeg		m_ActionCategory;	
        public int					m_ExtensionScriptID;
        public string				m_TargetMessage;
        public long 				m_KeyManageID;
        public long 				m_ListUpID;
        public long                 m_SubCodeID;

        public eMissionState		m_State;

        public eMissionRewardCategory   m_RewardCategory;
        public int                  m_RewardNo;
        public int                  m_RewardNum;

        public int                  m_Rate;
        public int                  m_RateBase;

        public System.DateTime		m_LimitTime;

        public ushort               m_PopupTimingNo;

        /// <summary>
        /// Fills {0} with the target count: a message "Clear {0} quests" with m_RateBase 3 gives
        /// "Clear 3 quests". Null or empty messages come back unchanged.
        /// </summary>
        public virtual string GetTargetMessage()
        {
            if (!string.IsNullOrEmpty(m_TargetMessage))
            {
                if (m_TargetMessage.Contains("{0}"))
                {
                    return string.Format(m_TargetMessage, m_RateBase);
                }
                else
                {
                    return m_TargetMessage;
                }
            }
            else
            {
                return m_TargetMessage;
            }
        }
    }

    public class PopupMaskFunc
    {
        /// <summary>
        /// One bit per popup timing value: timing value n sets bit n.
        /// </summary>
        uint    m_ActiveFlag;

        public PopupMaskFunc()
        {

        }

        public void Clear()
        {
            m_ActiveFlag = 0;
        }

        public	void	PopUpActive( eXlsPopupTiming fcategoryid , bool factive )
        {
            if (factive)
            {
                // C# keeps only the low five bits of an int shift count, so timing values from 32
                // up reuse the bits of the values 32 below them.
                m_ActiveFlag |= (uint)(1 << (int)fcategoryid);
            }
            else
            {
                m_ActiveFlag &= ~((uint)(1 << (int)fcategoryid));
            }
        }

        public bool IsPopUpActive(ushort fcategoryid)
        {
            return ((m_ActiveFlag & (1<<fcategoryid)) != 0)? true : false;
        }
    }
}
