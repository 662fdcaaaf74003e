/*
 * Shows a window of item icons, one per item ID. Open copies the IDs and opens the group. Update
 * then creates one icon per frame from the prefab under the parent until there are as many icons
 * as IDs. When the out animation finishes, every icon is destroyed and the ID copy is cleared, so
 * the next Open starts from an empty window.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star.UI.Quest
{
    public class DropItemWindow : UIGroup
    {
        [SerializeField]
        ItemIconWithDetail m_ItemIconPrefab;
        [SerializeField]
        RectTransform m_ItemIconParent;

        List<int> m_ItemIDList;
        List<ItemIconWithDetail> m_InstList = new List<ItemIconWithDetail>();

        public void Open(List<int> dropItemIDs)
        {
            // The list is copied, and the copy is cleared when the out animation
            // finishes.
            m_ItemIDList = dropItemIDs != null ? new List<int>(dropItemIDs) : null;
            Open();
        }

        public override void Update()
        {
            base.Update();

            // Only one icon is created per frame, and the next ID is the one at index
            // m_InstList.Count. For example, three IDs take three frames to appear. A null list
            // creates nothing.
            if(m_ItemIDList != null && m_InstList.Count < m_ItemIDList.Count)
            {
                ItemIconWithDetail inst = Object.Instantiate(m_ItemIconPrefab, m_ItemIconParent, false);
                inst.Apply(m_ItemIDList[m_InstList.Count]);
                m_InstList.Add(inst);
            }
        }

        public override void OnFinishPlayOut()
        {
            base.OnFinishPlayOut();

            // Icons are removed from the front until the list is empty, so all icons from this
            // opening are destroyed before the IDs are cleared.
            while (m_InstList.Count > 0)
            {
                Object.Destroy(m_InstList[0].gameObject);
                m_InstList.RemoveAt(0);
            }

            m_ItemIDList?.Clear();
        }

        public override bool IsCompleteFinalize()
        {
            return base.IsCompleteFinalize();
        }
    }

}
