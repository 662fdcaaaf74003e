/*
 * Displays one schedule time label in a scroll list by copying m_Text from its
 * ScheduleTimeItemData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Schedule
{
    public class ScheduleTimeItem : ScrollItemIcon
    {
        [SerializeField]
        Text m_Text = null;

        protected override void ApplyData()
        {
            m_Text.text = ((ScheduleTimeItemData)m_Data).m_Text;
        }
    }

    public class ScheduleTimeItemData : ScrollItemData
    {
        public string m_Text;
    }
}
