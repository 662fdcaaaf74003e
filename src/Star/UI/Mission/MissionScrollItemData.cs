/*
 * Carries one row's mission data and its owning list into MissionScrollItem.
 */
using Star.UI.Mission;
using UnityEngine;

namespace Star.UI.Mission
{
    public class MissionScrollItemData : ScrollItemData
    {
        public MissionScroll m_RootList;
        public IMissionUIData m_UIData;
    }
}
