/*
 * Holds plain data for the mission menu. IMissionUIData is one row copied from a mission package,
 * and MissionUIDataPack wraps the row array that MissionManager builds for each category.
 */
using UnityEngine;

namespace Star
{
    public class IMissionUIData
    {
        public eMissionCategory     m_Type;
        public string   m_TargetMessage;

        public eMissionRewardCategory   m_RewardType;
        public long                     m_ManageID;
        public int      m_RewardID;
        public int      m_RewardNum;

        public long     m_DatabaseID;

        public int      m_Rate;
        public int      m_RateMax;
        public eMissionState    m_State;
        public System.DateTime  m_LimitTime;
        /// <summary>
        /// Not set by MissionManager.GetCategoryToMissionUIData, so it stays 0 in rows built there.
        /// </summary>
        public int              m_Num;
    }

    public class MissionUIDataPack
    {
        public IMissionUIData[] m_Table;

        public int GetListNum()
        {
            // m_Table must be set; MissionManager always sets it, using an empty array when no
            // mission matches.
            return m_Table.Length;
        }

        public IMissionUIData GetTable(int findex)
        {
            // findex must be from 0 to GetListNum() - 1, otherwise the array access throws
            // IndexOutOfRangeException.
            return m_Table[findex];
        }
    }
}
