/*
 * Scroll entry data holding a quest event type, which it hands to its registered callback when
 * clicked; -1 marks the story entry.
 */
using System;
using UnityEngine;

namespace Star.UI.Quest
{
public class QuestCategoryItemData : ScrollItemData
{
    public int m_EventType;
    public event Action<int> OnClick;

    public QuestCategoryItemData(int eventType, Action<int> callback)
    {
        m_EventType = eventType;
        OnClick += callback;
    }

    public override void OnClickItemCallBack()
    {
        if (OnClick != null) OnClick(m_EventType);
    }
}
}
