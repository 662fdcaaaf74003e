/*
 * Tracks which items the player picked to use, and how many of each, in a fixed row of slots
 * backed by scene objects. Each UseItemIconInfo owns an editable id and count record plus the icon
 * and number widgets, and UseItemInfos holds read-only adapters over those same records. Every
 * lookup here goes through the adapters. Setup builds both arrays, and calls before it fail or
 * return -1. Slots fill from the left, an id of -1 marks a free slot, and clearing a slot pulls
 * later items leftwards.
 */
using UnityEngine;

namespace Star.UI.Edit
{
    public class SelectItemPanel : MonoBehaviour
    {
        public enum eMode
        {
            Chara,
            Weapon,
        }

        /// <summary>
        /// Per-item cap on the count in one slot, checked by CanAddUseItem.
        /// </summary>
        public const int USE_MATERIAL_MAX = 99;
        public const int REBUILD_FRAMES = 30;

        [SerializeField]
        private GameObject[] m_UseItemObjs;

        /// <summary>
        /// One entry per object in m_UseItemObjs, in the same order.
        /// </summary>
        private UseItemIconInfo[] m_UseItemIconInfo;

        /// <summary>
        /// The adapters read the records owned by m_UseItemIconInfo, so reads through this always
        /// show the current ids and counts.
        /// </summary>
        private UseItemInfos m_UseItemInfoGetterAdapters;

        public void Setup()
        {
            m_UseItemIconInfo = new UseItemIconInfo[m_UseItemObjs.Length];
            for (int i = 0; i < m_UseItemObjs.Length; i++)
            {
                m_UseItemIconInfo[i] = new UseItemIconInfo(m_UseItemObjs[i]);
            }
            m_UseItemInfoGetterAdapters = new UseItemInfos(m_UseItemIconInfo);
            // Leaves every slot hidden, with id -1 and count 0.
            ResetUseItem();
        }

        /// <summary>
        /// An item already in a slot may be added while its count is below the owned amount and
        /// below the cap; a new item needs a free slot.
        /// </summary>
        public bool CanAddUseItem(int itemID)
        {
            // A free slot seen earlier does not decide the result; the scan goes on because a
            // later slot holding the item returns its own verdict. For slots [5, -1, 7] and item
            // 7, slot 2's count check decides.
            bool hasEmpty = false;
            for (int i = 0; i < m_UseItemIconInfo.Length; i++)
            {
                if (m_UseItemInfoGetterAdapters.GetId(i) == itemID)
                {
                    // The second test is greater-or-equal, so a count equal to USE_MATERIAL_MAX
                    // blocks another add.
                    if (m_UseItemInfoGetterAdapters.GetNum(i) >= GameSystem.Inst.UserDataMng.GetItemNum(m_UseItemInfoGetterAdapters.GetId(i)) || m_UseItemInfoGetterAdapters.GetNum(i) >= USE_MATERIAL_MAX)
                    {
                        // For example, owning 3 and already using 3 gives false, and owning 200
                        // while using 99 also gives false.
                        return false;
                    }

                    return true;
                }

                if (m_UseItemInfoGetterAdapters.GetId(i) == -1)
                {
                    hasEmpty = true;
                }
            }
            return hasEmpty;
        }

        /// <summary>
        /// Count picked for the item, or 0 when no slot holds it.
        /// </summary>
        public int GetUseItemNumID(int itemID)
        {
            for (int i = 0; i < m_UseItemIconInfo.Length; i++)
            {
                if (m_UseItemInfoGetterAdapters.GetId(i) == itemID)
                {
                    return m_UseItemInfoGetterAdapters.GetNum(i);
                }
            }
            return 0;
        }

        /// <summary>
        /// Finds the slot holding the item; otherwise it passes -1 so the private overload places
        /// the item in the first free slot.
        /// </summary>
        public bool SetUseItemNum(int itemID, int num)
        {
            for (int i = 0; i < m_UseItemIconInfo.Length; i++)
            {
                UseItemInfo info = m_UseItemInfoGetterAdapters.GetInfo(i);
                if (info.GetId() == itemID)
                {
                    return SetUseItemNum(i, itemID, num);
                }
            }
            return SetUseItemNum(-1, itemID, num);
        }

        /// <summary>
        /// With a valid index holding itemID, this updates that slot's count, and a count of zero
        /// or less clears the slot and compacts. Otherwise it places the item in the first free
        /// slot (index -1) or in the given slot if that slot is free. It returns false when nothing
        /// could be written.
        /// </summary>
        private bool SetUseItemNum(int index, int itemID, int num)
        {
            if (0 <= index)
            {
                UseItemIconInfo iconInfo = m_UseItemIconInfo[index];
                UseItemInfo info = m_UseItemInfoGetterAdapters.GetInfo(index);
                if (info.GetId() == itemID)
                {
                    if (num > 0)
                    {
                        iconInfo.SetNum(num);
                    }
                    else
                    {
                        // Through UseItemInfoEditable.SetNum this also resets the id to -1, so the
                        // slot is free before the shift.
                        iconInfo.SetNum(0);

                        bool resetInfo = true;
                        // Only the right-hand neighbour moves, and its own clearing recurses, so
                        // the gap travels to the end. For [A×3, B×2, C×5], clearing A gives [B×2,
                        // C×5, empty], with the last slot hidden.
                        int checkIndex = index + 1;
                        if (checkIndex < m_UseItemIconInfo.Length)
                        {
                            if (-1 < m_UseItemInfoGetterAdapters.GetId(checkIndex))
                            {
                                int itemTemp = m_UseItemInfoGetterAdapters.GetId (checkIndex);
                                int numTemp = m_UseItemInfoGetterAdapters.GetNum (checkIndex);
                                SetUseItemNum(checkIndex, itemTemp, 0);
                                // The slot at index is free now, so this call falls to the
                                // placement branch below and reactivates it.
                                SetUseItemNum(index, itemTemp, numTemp);
                                resetInfo = false;
                            }
                        }
                        
                        if (resetInfo)
                        {
                            // Only the slot left empty at the end of the filled run is hidden;
                            // earlier slots received a neighbour's item.
                            m_UseItemIconInfo[index].SetActive(false);
                        }
                    }

                    return true;
                }
            }
            if (index < 0)
            {
                for (int i = 0; i < m_UseItemIconInfo.Length; i++)
                {
                    if (m_UseItemInfoGetterAdapters.GetId(i) == -1)
                    {
                        index = i;
                        break;
                    }
                }
            }
            // Writes only into a free slot, so a full row, or a given slot that holds another
            // item, returns false.
            if (0 <= index && m_UseItemInfoGetterAdapters.GetId(index) == -1)
            {
                m_UseItemIconInfo[index].SetActive(true);
                m_UseItemIconInfo[index].SetId(itemID);
                // A count of zero or less here would clear the id just set, because of
                // UseItemInfoEditable.SetNum's rule.
                m_UseItemIconInfo[index].SetNum(num);
                return true;
            }
            return false;
        }

        public void ResetUseItem()
        {
            for (int i = 0; i < m_UseItemIconInfo.Length; i++)
            {
                m_UseItemIconInfo[i].Reset();
            }
        }

        public UseItemInfos GetUseItemInfos()
        {
            return m_UseItemInfoGetterAdapters;
        }

        public int GetUseItemId(int index)
        {
            if (m_UseItemIconInfo == null)
            {
                return -1;
            }

            return m_UseItemInfoGetterAdapters.GetId (index);
        }

        /// <summary>
        /// Count at a slot; -1 before Setup or for an index outside the row.
        /// </summary>
        public int GetUseItemNumIndex(int index)
        {
            if (m_UseItemIconInfo == null)
            {
                return -1;
            }

            return m_UseItemInfoGetterAdapters.GetNum (index);
        }

        /// <summary>
        /// Number of slots, or -1 before Setup.
        /// </summary>
        public int GetItemsLimit()
        {
            if (m_UseItemIconInfo == null)
            {
                return -1;
            }

            return m_UseItemIconInfo.Length;
        }

        public void OnClickIconCallBack(int idx)
        {
            // A free slot passes id -1.
            GameSystem.Inst.ItemDetailWindow.OpenItem(m_UseItemInfoGetterAdapters.GetId(idx));
        }

        public abstract class UseItemInfo
        {
            public abstract int GetId();
            public abstract int GetNum();
        }

        /// <summary>
        /// Mutable record where id -1 means empty; the constructor's SetNum(-1) takes the clearing
        /// branch, so a new record has count 0.
        /// </summary>
        public class UseItemInfoEditable : UseItemInfo
        {
            private UseItemInfoGetterAdapter m_Adapter;
            private int m_ID = -1;
            private int m_Num = -1;

            public UseItemInfoEditable()
            {
                // Created once and kept, so every holder of this adapter reads this record's live
                // values.
                m_Adapter = new UseItemInfoGetterAdapter(this);
                SetId(-1);
                SetNum(-1);
            }

            public UseItemInfo GetAdapter()
            {
                return m_Adapter;
            }

            public override int GetId()
            {
                return m_ID;
            }

            public override int GetNum()
            {
                return m_Num;
            }

            public void SetId(int id)
            {
                m_ID = id;
            }

            public void SetNum(int num)
            {
                // Any count of zero or less empties the record: the id becomes -1 and the count 0.
                if (num > 0)
                {
                    m_Num = num;
                }
                else
                {
                    m_ID = -1;
                    m_Num = 0;
                }
            }
        }

        /// <summary>
        /// Forwards reads to a wrapped record and exposes no setters.
        /// </summary>
        public class UseItemInfoGetterAdapter : UseItemInfo
        {
            private UseItemInfo m_Info;

            public UseItemInfoGetterAdapter(UseItemInfo info)
            {
                m_Info = info;
            }

            public override int GetId()
            {
                return m_Info.GetId();
            }

            public override int GetNum()
            {
                return m_Info.GetNum();
            }
        }

        public class UseItemInfos
        {
            private UseItemInfo[] m_UseItemInfos;

            public UseItemInfos(UseItemIconInfo[] useItemIconInfo)
            {
                m_UseItemInfos = new UseItemInfoGetterAdapter[useItemIconInfo.Length];
                for (int i = 0; i < useItemIconInfo.Length; i++)
                {
                    m_UseItemInfos[i] = useItemIconInfo[i].GetAdapter();
                }
            }

            public int HowManyAdapters()
            {
                return m_UseItemInfos.Length;
            }

            public UseItemInfo GetInfo(int index)
            {
                // Out-of-range indexes give null, and GetId and GetNum turn that into -1.
                if (index < 0 || m_UseItemInfos.Length <= index)
                {
                    return null;
                }
                return m_UseItemInfos[index];
            }

            public int GetId(int index)
            {
                UseItemInfo info = GetInfo(index);
                if (info == null)
                {
                    return -1;
                }
                return info.GetId();
            }

            public int GetNum(int index)
            {
                UseItemInfo info = GetInfo(index);
                if (info == null)
                {
                    return -1;
                }
                return info.GetNum();
            }
            
            public bool IsSomethingSelected()
            {
                // Checks only slot 0 and relies on the left-packing kept by SetUseItemNum:
                // placement takes the first free slot and clearing shifts items left.
                return (0 < GetNum(0));
            }
        }

        /// <summary>
        /// Ties together one slot's scene object, icon, number widget and record.
        /// </summary>
        public class UseItemIconInfo
        {
            private GameObject m_GameObject;
            private ItemIconWithFrame m_IconComponent;
            private ImageNumbers m_Number;
            private UseItemInfoEditable m_UseItemInfo;

            public UseItemIconInfo(GameObject gO)
            {
                m_GameObject = gO;
                m_Number = gO.GetComponentInChildren<ImageNumbers>();
                m_IconComponent = gO.GetComponentInChildren<PrefabCloner>().GetInst<ItemIconWithFrame>();
                m_UseItemInfo = new UseItemInfoEditable();
                ApplyIcon(-1);
            }

            public void SetId(int id)
            {
                // The icon is refreshed only when the id actually changes.
                if (GetId() != id)
                {
                    if (m_UseItemInfo == null)
                    {
                        m_UseItemInfo = new UseItemInfoEditable();
                    }
                    m_UseItemInfo.SetId(id);

                    ApplyIcon(m_UseItemInfo.GetId());
                }
            }

            public void SetNum(int num)
            {
                if (m_UseItemInfo == null)
                {
                    m_UseItemInfo = new UseItemInfoEditable();
                }
                m_UseItemInfo.SetNum(num);

                // The widget shows the value as passed, while the record stores 0 for any value of
                // zero or less.
                m_Number.SetValue(num);
            }

            public void SetActive(bool active)
            {
                m_GameObject.SetActive(active);
            }

            private void ApplyIcon(int id)
            {
                m_IconComponent.Apply(id);
            }

            public void Reset()
            {
                // Hidden first; SetNum(0) would also clear the id.
                SetActive(false);
                SetId(-1);
                SetNum(0);
            }

            public UseItemInfo GetAdapter()
            {
                return m_UseItemInfo.GetAdapter();
            }

            private int GetId()
            {
                if (m_UseItemInfo == null)
                {
                    return -1;
                }
                return m_UseItemInfo.GetId();
            }

            private int GetNum()
            {
                if (m_UseItemInfo == null)
                {
                    return 0;
                }

                return m_UseItemInfo.GetNum();
            }
        }//end of class UseItemIconInfo
    }
}
