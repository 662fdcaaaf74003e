/*
 * Fills one scroll row for an event quest group. It looks up the group data by the row's group ID,
 * then sets the group icon. It picks the clear badge sprite from the group's clear rank and writes
 * the remaining period text. m_Data must be a QuestGroupItemData.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Star.UI.Quest
{
    public class QuestGroupItem : ScrollItemIcon
    {
        [SerializeField]
        QuestGroupIcon m_QuestGroupIcon;

        [SerializeField]
        Image m_ClearIcon;
        [SerializeField]
        Sprite m_ClearIconSprite;
        [SerializeField]
        Sprite m_ClearIconCompleteSprite;
        
        [SerializeField]
        Text m_SpanText;

        protected override void ApplyData()
        {
            base.ApplyData();

            QuestGroupItemData quest_data = (QuestGroupItemData)m_Data;

            // The returned group data is used directly below without a null check.
            QuestManager.EventGroupData eventData = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetEventGroupData(quest_data.m_GroupID);

            //カスタムアイコン
            m_QuestGroupIcon.Apply(eventData.m_GroupID);

            //クリアアイコン
            switch (QuestUtility.CheckClearGroup(eventData))
            {
                // Rank None hides the badge. Clear and Complete show it with their own sprites.
                case QuestUtility.eGroupClearRank.None:
                    m_ClearIcon.gameObject.SetActive(false);
                    break;
                case QuestUtility.eGroupClearRank.Clear:
                    m_ClearIcon.gameObject.SetActive(true);
                    m_ClearIcon.sprite = m_ClearIconSprite;
                    break;
                case QuestUtility.eGroupClearRank.Complete:
                    m_ClearIcon.gameObject.SetActive(true);
                    m_ClearIcon.sprite = m_ClearIconCompleteSprite;
                    break;
            }

            //期間
            System.TimeSpan timeSpan = QuestUtility.CalcTimeSpan(eventData);
            // The period is worked out again each time the row is applied, so it reflects the
            // moment of display rather than the value stored in the item data.
            m_SpanText.text = UIUtility.GetSpanString(timeSpan);
        }
    }

}
