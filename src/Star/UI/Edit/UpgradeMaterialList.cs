/*
 * Builds the pages of upgrade materials the user owns and switches the scroll view between them.
 * In Chara mode, Setup makes seven pages: indices 0 to 5 hold the upgrade items for each element
 * sort index, and index 6 holds training items matching the character's title type. In Weapon
 * mode, a single page holds the weapon upgrade items. Every item with a positive count is also
 * added to m_AllItemDataList, which ResetUseNum walks through. ChangePage rebinds the base list,
 * resets the scroll and marks the view dirty, and Setup ends by forcing page 0.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Edit
{
    public class UpgradeMaterialList : ScrollViewBase
    {
        public enum eMode
        {
            Chara,
            Weapon
        }

        /// <summary>
        /// Panel that owns this list. Setup overwrites it with the panel passed in.
        /// </summary>
        [SerializeField] private UpgradeMaterialPanel m_Owner;

        private List<ScrollItemData>[] m_ItemDataLists;
        private List<ScrollItemData> m_AllItemDataList;
        private int m_SelectPage;

        private eMode m_Mode = eMode.Chara;

        /// <summary>
        /// Title type of the character's named type. The last Chara page takes only training items
        /// whose fourth type argument equals it.
        /// </summary>
        int m_TitleType = -1;

        long m_CharaMngID = -1;

        /// <summary>
        /// Page count in Chara mode: six element pages plus the common materials page at index 6.
        /// </summary>
        int includeSpecifyLength = 7;

        public UpgradeMaterialPanel Owner
        {
            set { m_Owner = value; }
            get { return m_Owner; }
        }

        /// <summary>
        /// Stores the mode, owner and character ID that the parameterless Setup then reads.
        /// </summary>
        public void Setup(eMode mode, UpgradeMaterialPanel owner, long charaMngID)
        {
            m_Mode = mode;
            m_Owner = owner;
            m_CharaMngID = charaMngID;

            Setup();
        }

        /// <summary>
        /// When GameSystem is unavailable, logs an error and returns before building any list, so
        /// m_AllItemDataList is left as it was.
        /// </summary>
        public override void Setup()
        {
            base.Setup();

            if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
            {
                Debug.LogError("GameSystem is failed.");
                return;
            }

            // All-リスト作成
            m_AllItemDataList = new List<ScrollItemData>();

            // Looks up the character's CharaID, then its named type, then that type's title type.
            // The user character must exist for this chain to work.
            if (m_Mode == eMode.Chara)
            {
                // キャラNamedタイプ取得
                m_TitleType = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedListDB.GetParam((eCharaNamedType)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(m_CharaMngID).Param.CharaID).m_NamedType).m_TitleType;

                // $$ 6属性分の他に「共通素材」ページを追加する
                m_ItemDataLists = new List<ScrollItemData>[includeSpecifyLength];
                // All seven lists are created here, but this loop fills only indices below six.
                // Index 6 is filled by the item scan below.
                for (int i = 0; i < m_ItemDataLists.Length; ++i)
                {
                    m_ItemDataLists[i] = new List<ScrollItemData>();

                    if (i < 6)
                    {
                        // エレメント検索
                        List<ItemListDB_Param> countList = EditUtility.GetUpgradeItemParams(UIUtility.ElementSortIdxToEnum(i));
                        for (int j = 0; j < countList.Count; ++j)
                        {
                            // Items the user has none of are skipped, so a page can end up empty.
                            if (SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(countList[j].m_ID) <= 0) continue;

                            UpgradeMaterialData newData = new UpgradeMaterialData();
                            newData.ItemID = countList[j].m_ID;
                            newData.ItemName = countList[j].m_Name;
                            newData.HaveNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(newData.ItemID);
                            newData.UseNum = 0;

                            // The same data object goes to its page and to the all-items list, so
                            // use counts set through either list stay in step.
                            AddItem(newData, i);

                            m_AllItemDataList.Add(newData);
                        }
                    }
                }

                // $$ 素材アイテム検索
                ItemListDB itemDb = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB;
                for (int i = 0; i < itemDb.m_Params.Length; ++i)
                {
                    ItemListDB_Param param = itemDb.m_Params[i];
                    // Example: with m_TitleType 2, a training item whose m_TypeArgs[3] is 2 goes
                    // to page 6, and every other item is ignored.
                    if (param.m_Type == (int)eItemType.TrainingItem && param.m_TypeArgs[3] == m_TitleType)
                    {
                        if (SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(param.m_ID) <= 0) continue;
                        UpgradeMaterialData newData = new UpgradeMaterialData();
                        newData.ItemID = param.m_ID;
                        newData.ItemName = param.m_Name;
                        newData.HaveNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(newData.ItemID);
                        newData.UseNum = 0;

                        AddItem(newData, includeSpecifyLength - 1);

                        m_AllItemDataList.Add(newData);
                    }
                }

                // Forced because m_SelectPage may already be 0, its default, and without force
                // ChangePage would return without binding the list.
                ChangePage(0, true);
            }
            else
            {
                // 装備強化親子は共通素材の1ページのみ
                m_ItemDataLists = new List<ScrollItemData>[1];
                m_ItemDataLists[0] = new List<ScrollItemData>();

                // $$ 素材アイテム検索
                List<ItemListDB_Param> countList = EditUtility.GetWeaponUpgradeItemParams();
                for (int j = 0; j < countList.Count; ++j)
                {
                    if (SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(countList[j].m_ID) <= 0) continue;

                    UpgradeMaterialData newData = new UpgradeMaterialData();
                    newData.ItemID = countList[j].m_ID;
                    newData.ItemName = countList[j].m_Name;
                    newData.HaveNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(newData.ItemID);
                    newData.UseNum = 0;

                    AddItem(newData, 0);

                    m_AllItemDataList.Add(newData);
                }

                // Weapon mode always shows m_AllItemDataList, which holds the same items as page
                // 0.
                ChangePage(0, true);
            }
        }
        /// <summary>
        /// page must be an existing index: 0 to 6 in Chara mode, and only 0 in Weapon mode.
        /// </summary>
        public void AddItem(ScrollItemData item, int page)
        {
            m_ItemDataLists[page].Add(item);
            m_IsDirty = true;
        }
        /// <summary>
        /// Without force, asking for the current page does nothing. In Chara mode, pages 0 to 6
        /// bind their own list, and any other index keeps the previous list but still records the
        /// page and resets the scroll. Weapon mode ignores page and binds every item.
        /// </summary>
        public void ChangePage(int page, bool force = false)
        {
            if (!force)
            {
                if (m_SelectPage == page) return;
            }
            m_SelectPage = page;

            if (m_Mode == eMode.Chara)
            {
                if (0 <= page && page < 6)
                {
                    m_ItemDataList = m_ItemDataLists[page];
                }
                else if (eMode.Chara == m_Mode)
                {
                    if (page == includeSpecifyLength - 1)
                    {
                        m_ItemDataList = m_ItemDataLists[page];
                    }
                }
                else
                {
                    m_ItemDataList = m_AllItemDataList;
                }
            }
            else
            {
                m_ItemDataList = m_AllItemDataList;
            }

            // The scroll value goes back to 0 and the view is refreshed for the newly bound list.
            SetScrollValue(0);
            Refresh();
            m_IsDirty = true;
        }

        /// <summary>
        /// 使用数をリセットする.
        /// </summary>
        public void ResetUseNum()
        {
            // Needs Setup first. Because m_AllItemDataList shares its data objects with every
            // page, all pages are reset, with HaveNum reread from the inventory.
            for (int i = 0; i < m_AllItemDataList.Count; ++i)
            {
                ((UpgradeMaterialData)m_AllItemDataList[i]).HaveNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(((UpgradeMaterialData)m_AllItemDataList[i]).ItemID);
                ((UpgradeMaterialData)m_AllItemDataList[i]).UseNum = 0;
            }
            ForceApply();
        }
    }
}
