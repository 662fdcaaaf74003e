/*
 * Row data for one quest group: its position in the list, its group ID and a period worked out
 * once, when the row is created. A click passes the group ID to OnClick.
 */
using System;

namespace Star.UI.Quest
{
    public class QuestGroupItemData : ScrollItemData
    {
        public int m_Idx;
        public int m_GroupID;
        public TimeSpan m_TimeSpan;

        public Action<int> OnClick;
        public Action<int> OnClickDropItem;

        public QuestGroupItemData(int idx, int groupID)
        {
            m_Idx = idx;
            m_GroupID = groupID;

            // The period is taken only when the row is created and is not updated afterwards.
            m_TimeSpan = QuestUtility.CalcTimeSpan(SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetEventGroupData(groupID));
        }

        public override void OnClickItemCallBack()
        {
            base.OnClickItemCallBack();
            OnClick?.Call(m_GroupID);
        }
    }
}
