/*
 * Confirm panel for selling weapons. Open shows an icon for each selected weapon and the total
 * gold from selling them. Execute raises OnExecute with the same ID list, but first asks through a
 * yes/no window when any weapon has rarity 4 or above or a level above 1. Cancel raises OnCancel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Shop
{
    public class ShopWeaponSaleConfirmGroup : UIGroup
    {
        [SerializeField]
        private RectTransform m_IconParent;
        [SerializeField]
        private WeaponIconWithFrame m_WeaponIconPrefab;

        public Text m_GetAmountText;

        public event Action<List<long>> OnExecute;
        public event Action OnCancel;

        /// <summary>
        /// Pool of icons that only grows. Entries past the current selection are hidden rather than
        /// destroyed.
        /// </summary>
        private List<WeaponIconWithFrame> m_IconList = new List<WeaponIconWithFrame>();
        /// <summary>
        /// List given to Open, kept as passed and sent out again on execute.
        /// </summary>
        private List<long> m_WeaponMngIDs;

        public void Open(List<long> weaponMngIDs)
        {
            m_WeaponMngIDs = weaponMngIDs;
            // Creates icons until the pool covers the selection. A pool of 5 with 3 IDs adds none
            // and hides the last 2.
            while (m_IconList.Count < weaponMngIDs.Count)
            {
                WeaponIconWithFrame newIcon = GameObject.Instantiate(m_WeaponIconPrefab, m_IconParent, false);
                m_IconList.Add(newIcon);
            }

            int amount = 0;
            for (int i = 0; i < m_IconList.Count; i++)
            {
                if (i < weaponMngIDs.Count)
                {
                    m_IconList[i].gameObject.SetActive(true);
                    UserWeaponData wpnData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData(weaponMngIDs[i]);
                    WeaponListDB_Param wpnParam = WeaponListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB, wpnData.Param.WeaponID);
                    m_IconList[i].Apply(wpnData);

                    // The total is the sum of each weapon's sale amount from the table, so 100 +
                    // 200 + 300 shows 600.
                    amount += wpnParam.m_SaleAmount;
                }
                else
                {
                    m_IconList[i].gameObject.SetActive(false);
                }
            }

            m_GetAmountText.text = UIUtility.GoldValueToString(amount, true);

            Open();
        }

        public void OnClickExecuteButtonCallBack()
        {
            bool bRare = false;
            bool bLevel = false;
            for (int i = 0; i < m_WeaponMngIDs.Count; i++)
            {
                UserWeaponData wpn = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData(m_WeaponMngIDs[i]);
                var wpnParam = WeaponListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB, wpn.Param.WeaponID);

                if (wpnParam.m_Rare >= 4)
                {
                    bRare = true;
                }

                if(wpn.Param.Lv > 1)
                {
                    bLevel = true;
                }
            }

            // The message depends on which conditions hold across all selected weapons. All three
            // messages share one title and the same confirm handler.
            if(bLevel && bRare)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.YES_NO, "ぶき売却の確認", "高レアリティのぶきやレベルが上がっているぶきが選択されています。\n売却してもよろしいでしょうか", null, OnConfirmRareWeapon);
            }
            else if (bLevel)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.YES_NO, "ぶき売却の確認", "レベルが上がっているぶきが選択されています。\n売却してもよろしいでしょうか", null, OnConfirmRareWeapon);
            }
            else if (bRare)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.YES_NO, "ぶき売却の確認", "高レアリティのぶきが選択されています。\n売却してもよろしいでしょうか", null, OnConfirmRareWeapon);
            }
            else
            {
                Action_Ext.Call(OnExecute, m_WeaponMngIDs);
            }
        }

        public void OnCancelButtonCallBack()
        {
            Action_Ext.Call(OnCancel);
        }

        private void OnConfirmRareWeapon(int btn)
        {
            // Button 0 confirms the sale. Any other button closes without raising OnExecute.
            if(btn == 0)
            {
                Action_Ext.Call(OnExecute, m_WeaponMngIDs);
            }
        }
    }
}
