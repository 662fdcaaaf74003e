/*
 * Per-row data shared by the owned and shop room object lists. The row item reads the mode, object
 * key, cost and sale flags to draw itself. It then calls the button methods here, which raise the
 * matching event with the object's category and ID.
 */
using System;


namespace Star
{
    namespace UI
    {
        namespace Room
        {
            /// <summary>
            /// データから作る。共通化している
            /// </summary>
            public class RoomObjectItemData : ScrollItemData
            {
                /// <summary>
                /// モード
                /// </summary>
                public enum eMode
                {
                    Have=0,	// 所持リスト
                    Shop,	// 販売リスト
                }

                public eMode		m_Mode;		// モード所持/販売
                public eRoomObjectCategory m_ObjCategory;		// アイテム種別
                public int			m_ObjID;	// ID
                /// <summary>
                /// Unit price shown in the shop view and checked there against the user's gold.
                /// </summary>
                public int			m_Cost;		// 価格
                public bool			m_IsSale;	// セール中であるか
                public bool			m_IsPickup;	// ピックアップ商品であるか

                /// <summary>
                /// The defaults give an owned-mode entry with ID -1 and no cost until the creator
                /// fills the fields.
                /// </summary>
                public RoomObjectItemData()
                {
                    m_Mode = eMode.Have;
                    m_ObjCategory = eRoomObjectCategory.Appliances;
                    m_ObjID = -1;
                    m_Cost = 0;
                    m_IsSale = false;
                    m_IsPickup = false;
                }

                // 各ボタンを押した時のイベント
                public event Action<eRoomObjectCategory, int> OnPlacement;
                public event Action<eRoomObjectCategory, int> OnSell;
                public event Action<eRoomObjectCategory, int> OnBuy;

                /// <summary>
                /// 配置ボタンを押した時.
                /// </summary>
                public void OnPlacementButtonCallBack()
                {
                    // With no subscriber the null-conditional call does nothing, so the press is
                    // ignored.
                    OnPlacement?.Invoke(m_ObjCategory, m_ObjID);

                }

                /// <summary>
                /// まとめ売りボタンを押しした時.
                /// </summary>
                public void OnSellButtonCallBack()
                {
                    OnSell?.Invoke(m_ObjCategory, m_ObjID);
                }

                /// <summary>
                /// 購入ボタンを押した時
                /// </summary>
                public void OnBuyButtonCallBack()
                {
                    OnBuy?.Invoke(m_ObjCategory, m_ObjID);
                }
            }
        }
    }
}
