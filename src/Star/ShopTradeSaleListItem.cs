/*
 * Scroll row and row data for a sellable item. ShopTradeSaleListItemData reads the name, owned
 * count and unit sale price once, when constructed. ShopTradeSaleListItem draws them, and
 * ChangeHaveNum redraws the owned count as what would remain after selling a given number.
 * Clicking raises OnClick with the item ID.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using Star.UI.Global;

namespace Star
{
    namespace UI
    {
        namespace Shop
        {
            public class ShopTradeSaleListItem : ScrollItemIcon
            {
                [SerializeField]
                PrefabCloner m_ItemIconWithFrameCloner = null;

                [SerializeField]
                Text m_NameText = null;

                [SerializeField]
                Text m_HaveNumText = null;

                [SerializeField]
                Text m_SaleAmountText = null;

                protected override void ApplyData()
                {
                    base.ApplyData();

                    ShopTradeSaleListItemData data = (ShopTradeSaleListItemData)m_Data;

                    m_ItemIconWithFrameCloner.GetInst<ItemIconWithFrame>().Apply(data.m_ItemID);

                    m_NameText.text = data.m_NameText;
                    m_HaveNumText.text = UIUtility.ItemHaveNumToString(data.m_HaveNum);
                    m_SaleAmountText.text = UIUtility.GoldValueToString(data.m_SaleAmount, false);
                }

                /// <summary>
                /// Shows the owned count minus useNum, wrapped in red rich-text color tags when
                /// useNum is positive. For example, owning 10 and selling 3 shows 7 in red, while a
                /// useNum of 0 shows 10 plainly.
                /// </summary>
                public void ChangeHaveNum(int useNum)
                {
                    ShopTradeSaleListItemData data = (ShopTradeSaleListItemData)m_Data;

                    if (useNum > 0)
                    {
                        m_HaveNumText.text = "<color=red>" + UIUtility.ItemHaveNumToString((data.m_HaveNum - useNum)) + "</color>";
                    }
                    else
                    {
                        m_HaveNumText.text = UIUtility.ItemHaveNumToString((data.m_HaveNum - useNum));
                    }
                }
            }

            public class ShopTradeSaleListItemData : ScrollItemData
            {
                public int m_ItemID;
                public string m_NameText;

                public int m_HaveNum;
                public int m_SaleAmount;

                /// <summary>
                /// The values are snapshots taken at construction; a later change in the owned
                /// count is not reflected until a new data object is built.
                /// </summary>
                public ShopTradeSaleListItemData(int itemID)
                {
                    m_ItemID = itemID;

                    ItemListDB_Param param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(itemID);

                    m_NameText = param.m_Name;
                    m_HaveNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(itemID);
                    m_SaleAmount = param.m_SaleAmount;
                }

                public event Action<int> OnClick;

                public override void OnClickItemCallBack()
                {
                    OnClick.Call(m_ItemID);
                }
            }
        }
    }
}
