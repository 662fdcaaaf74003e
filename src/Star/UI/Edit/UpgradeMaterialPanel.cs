/*
 * Material selection panel for character or weapon upgrades, tying together a tab group, the
 * material scroll list, the selected-items panel and the cost panel. Setup prepares the panels,
 * builds the list for the mode, picks the character's element tab in Chara mode and clears all
 * selections. Count changes go through SetSelectedItemNum or ResetUseItem; both notify the base
 * panel, raise OnChangeItem and redraw the list. Tab selection reaches the list through
 * OnClickSelectButton, which calls ChangePage with the tab index.
 */
using Star.UI.Global;

using System;
using UnityEngine;


namespace Star.UI.Edit
{
    public class UpgradeMaterialPanel : CharaEditSceneMaterialPanel
    {
        public enum eMode
        {
            Chara,
            Weapon
        }

        public const int USE_MATERIAL_MAX = 99;

        #region inspector setting

        [SerializeField]
        private SelectItemPanel m_InfoSelectItem;

        [SerializeField]
        [Tooltip("ScrollViewに表示する内容を選択するタブグループ.")]
        private TabGroup m_TabGroup;

        [SerializeField]
        [Tooltip("素材を選択するScrollView.")]
        private UpgradeMaterialList m_Scroll;

        [SerializeField]
        [Tooltip("現状費用と選択した状態に対する操作を持つパネル.")]
        private UpgradeInfoPanel m_InfoPanel;

        #endregion

        /// <summary>
        /// UpgradeUI clears this when the simulated level reaches the maximum. While it is false,
        /// CanAddUseItem refuses every item.
        /// </summary>
        bool m_IsEnableIncrease = true;

        /// <summary>インクリメント許可フラグ.</summary>
        public bool IsEnableIncrease
        {
            get
            {
                return m_IsEnableIncrease;
            }

            set
            {
                m_IsEnableIncrease = value;
            }
        }

        /// <summary>
        /// Raised after any accepted count change and after a reset.
        /// </summary>
        public event Action OnChangeItem;

        /// <summary>
        /// The base-class entry always uses Chara mode with the character's managed ID.
        /// </summary>
        public override void Setup(EquipWeaponCharacterDataController cdc)
        {
            Setup(eMode.Chara, cdc.GetCharaMngId());
        }
        /// <summary>
        /// セットアップする.
        /// </summary>
        public void Setup(eMode mode, long charaMngID)
        {
            // 選択アイテム情報をセットアップ.
            m_InfoPanel.Setup();

            // 使用アイテム情報をセットアップ.
            m_InfoSelectItem.Setup();

            // In Chara mode, the tab group starts at -1, the list is built, and then the selected
            // tab becomes the character's element sort index. That index later feeds ChangePage,
            // whose pages 0 to 5 are the element pages. Weapon mode leaves the tab group
            // untouched.
            if (mode == eMode.Chara)
            {
                // タブ.
                m_TabGroup.Setup(-1);

                // 素材スクロール.
                m_Scroll.Setup(UpgradeMaterialList.eMode.Chara, this, charaMngID);

                // 初期表示は属性ごとのスクロール
                m_TabGroup.SelectIdx = UIUtility.ElementEnumToSortIdx(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(charaMngID).Param.ElementType);
            }
            else
            {
                // 素材スクロール.
                m_Scroll.Setup(UpgradeMaterialList.eMode.Weapon, this, charaMngID);
            }

            // Clears any counts left from a previous setup and notifies dependents through the
            // same path as a manual reset.
            ResetUseItem();
        }

        public void ChangeTab()
        {
            OnClickSelectButton();
        }

        /// <summary>
        /// For example, with IsEnableIncrease false every item ID returns false before the
        /// selected-items panel is consulted.
        /// </summary>
        public bool CanAddUseItem(int itemID)
        {
            if (!m_IsEnableIncrease)
            {
                return false;
            }

            return m_InfoSelectItem.CanAddUseItem(itemID);
        }

        public int GetUseItemNum(int itemID)
        {
            return m_InfoSelectItem.GetUseItemNumID(itemID);
        }

        /// <summary>
        /// 強化を行うボタンのIndexを取得.
        /// </summary>
        public override int GetSelectButtonIdx()
        {
            return m_TabGroup.SelectIdx;
        }

        /// <summary>
        /// matパネルの親に設定された決定ボタンを取得.
        /// </summary>
        protected override CustomButton GetDecideButton()
        {
            if (m_InfoPanel == null) return null;

            return m_InfoPanel.GetDecideButton();
        }

        /// <summary>
        /// Redraws the list only when the count was accepted. A rejected count changes nothing.
        /// </summary>
        public void SetUseItemNum(int itemID, int num)
        {
            if (SetSelectedItemNum(itemID, num)) m_Scroll.ForceApply();
        }

        public bool SetSelectedItemNum(int itemID, int num)
        {
            // Order on success is: base notification, then OnChangeItem listeners, then the list
            // redraw. A rejected count returns false with no notification.
            if (m_InfoSelectItem.SetUseItemNum(itemID, num))
            {
                ExecuteOnMaterialsChanged();

                Action_Ext.Call(OnChangeItem);

                m_Scroll.ForceApply();

                return true;
            }

            return false;
        }

        /// <summary>
        /// 使用アイテムをリセット.
        /// </summary>
        public void ResetUseItem()
        {
            // Resets the list counts before the selected-items panel, then notifies listeners
            // once.
            m_Scroll.ResetUseNum();
            m_InfoSelectItem.ResetUseItem();
            ExecuteOnMaterialsChanged();

            Action_Ext.Call(OnChangeItem);

            m_Scroll.ForceApply();
        }

        public SelectItemPanel GetSelectItemPanel()
        {
            return m_InfoSelectItem;
        }

        public SelectItemPanel.UseItemInfos GetSelectItemInfos()
        {
            // Returns null when the selected-items panel is not assigned. UpgradeUI checks for
            // that case.
            if (m_InfoSelectItem == null) return null;

            return m_InfoSelectItem.GetUseItemInfos();
        }

        public UpgradeInfoPanel GetUpgradeInfoPanel()
        {
            return m_InfoPanel;
        }

        /// <summary>
        /// MaterialPanel の 追加 or 変更 ボタンが押された際の挙動を定義.
        /// </summary>
        public override void OnClickSelectButton()
        {
            OnClickSelectButton(m_TabGroup.SelectIdx);
        }

        /// <summary>
        /// idx is used as a page index, which the list ignores in Weapon mode.
        /// </summary>
        public override void OnClickSelectButton(int idx)
        {
            m_Scroll.ChangePage(idx);
            ExecuteOnMaterialsChanged();
        }
    }
}
