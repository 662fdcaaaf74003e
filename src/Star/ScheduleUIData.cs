/*
 * Holds display data for one schedule entry and an array of such entries. GetSegName looks up the
 * tag name by m_NameTagID, while GetSegNameID returns m_SegNameID unchanged.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// スケジュールUI用のデータセット
    /// </summary>
    public struct ScheduleUIData
    {
        public eScheduleTypeUIType m_Type;

        public int m_NameTagID;
        public int m_SegNameID;

        public int m_WakeTime;

        public int m_Time;

        public string GetSegName()
        {
            string fname = string.Empty;

            fname = ScheduleNameUtil.GetScheduleNameTag(m_NameTagID).m_TagName;

            return fname;
        }

        public int GetSegNameID()
        {
            return m_SegNameID;
        }
    }

    public class ScheduleUIDataPack
    {
        public ScheduleUIData[] m_Table;

        public int GetListNum()
        {
            // The count is the array length, so m_Table must be assigned before it is used.
            return m_Table.Length;
        }

        public ScheduleUIData GetTable(int findex)
        {
            return m_Table[findex];
        }
    }
}
