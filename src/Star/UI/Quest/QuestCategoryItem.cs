/*
 * Draws one quest category entry. Event type -1 swaps the event icon for the fixed story sprite on
 * the same object's Image, and any other type lets the event icon draw itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Quest
{
public class QuestCategoryItem : ScrollItemIcon
{
    [SerializeField] private QuestEventTypeIcon m_Icon;
    [SerializeField] private Sprite m_StorySprite;

    protected override void ApplyData()
    {
        base.ApplyData();

        var data = (QuestCategoryItemData)m_Data;
        if (data.m_EventType == -1)
        {
            m_Icon.Destroy();
            m_Icon.enabled = false;

            var image = m_Icon.GetComponent<Image>();
            image.sprite = m_StorySprite;
            image.enabled = true;
        }
        else
        {
            m_Icon.enabled = true;
            m_Icon.Apply(data.m_EventType);
        }
    }
}
}
