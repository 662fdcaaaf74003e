/*
 * Confirmation panel for selling one item. Open builds a ShopTradeSaleListItemData for the item
 * and shows it in an embedded ShopTradeSaleListItem. It limits the count picker to the range from
 * 1 to the owned amount, capped at 999, and shows gold before and after the sale. Each count
 * change recalculates the after-gold text and the row's remaining count; Yes raises
 * OnExecuteSaleButton with the item ID and count, and No raises OnCancelSaleButton.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Star
{
    namespace UI
    {
        namespace Shop
        {
            public class ShopTradeSaleConfirmGroup : UIGroup
            {
                [SerializeField]
                NumberSelect m_NumSelect = null;

                [SerializeField]
                ShopTradeSaleListItem m_Item = null;

                [SerializeField]
                Text m_BeforeGold = null;

                [SerializeField]
                Text m_AfterGold = null;

                ShopTradeSaleListItemData m_Data;

                int m_ItemID = -1;

                /// <summary>
                /// Ensures the count-change handler is subscribed only once across repeated Open
                /// calls.
                /// </summary>
                bool m_IsDonePrepare = false;

                public event Action<int, int> OnExecuteSaleButton;
                public event Action OnCancelSaleButton;

                public void Open(int itemID)
                {
                    m_ItemID = itemID;
                    m_Data = new ShopTradeSaleListItemData(m_ItemID);

                    m_Item.SetItemData(m_Data);

                    if (!m_IsDonePrepare)
                    {
                        m_NumSelect.OnChangeCurrentNum += OnChangeValueCallBack;
                        m_IsDonePrepare = true;
                    }

                    m_NumSelect.SetCurrentNum(1);

                    int maxNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(m_ItemID);
                    // Owned counts above 999 are capped: owning 1500 allows selling at most 999.
                    if (maxNum > 999)
                    {
                        maxNum = 999;
                    }

                    m_NumSelect.SetRange(1, maxNum);

                    // 処理前の所持金。
                    m_BeforeGold.text = UIUtility.GoldValueToString(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Gold);


                    // Called directly so the after-gold text and remaining count match the
                    // starting count of 1 before the panel opens.
                    OnChangeValueCallBack();

                    Open();
                }

                public void OnClickYesButtonCallBack()
                {
                    OnExecuteSaleButton.Call(m_ItemID, m_NumSelect.GetCurrentNum());
                }

                public void OnClickNoButtonCallBack()
                {
                    OnCancelSaleButton.Call();
                }

                void OnChangeValueCallBack()
                {
                    // After-gold is current gold plus unit sale price times the count. For
                    // example, 1000 gold with a price of 50 and a count of 3 shows 1150.
                    m_AfterGold.text = UIUtility.GoldValueToString(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Gold + SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(m_ItemID).m_SaleAmount * m_NumSelect.GetCurrentNum());

                    m_Item.ChangeHaveNum(m_NumSelect.GetCurrentNum());
                }
            }
        }
    }
}
