/*
 * Fills a detail panel for one room object from its database entry and the user's owned count,
 * with an optional buy price field.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Star
{
	namespace UI
	{
		namespace Room
		{
			public class RoomObjInfo : MonoBehaviour
			{
            	[SerializeField] private Text m_NameText = null;				// 名前
				[SerializeField] private RoomObjectIcon m_Icon = null;                // アイコン
				[SerializeField] private Text m_Descript = null;				// 説明
				[SerializeField] private Text m_HaveNumText = null;             // 所持数
				[SerializeField] private Text m_SizeText = null;				// サイズ
				[SerializeField] private Text m_BuyPriceText = null;            // 購入価格
				[SerializeField] private Text m_SalePriceText = null;           // 売却価格

				//------------------------
				public void Apply(eRoomObjectCategory category, int objID,long buyPrice)
				{
					m_Icon.Apply(category, objID);
                  	RoomObjectListDB_Param paramData = RoomObjectListUtil.GetObjectParam( category, objID );
					
					m_NameText.text = paramData.m_Name;
					m_Descript.text = paramData.m_Description;

					UserRoomObjectData UserObjData = UserRoomUtil.GetUserRoomObjData(category, objID);
                    // An unowned object shows a count of 0, so one with m_MaxNum 10 reads 0 / 10.
                    if (UserObjData != null)
                    {
                        m_HaveNumText.text = UserRoomUtil.GetUserRoomObjData(category, objID).HaveNum + " / " + paramData.m_MaxNum;
                    }
                    else
                    {
                        m_HaveNumText.text = "0" + " / " + paramData.m_MaxNum;
                    }

					// Size reads as width × height, for example 2×3.
					m_SizeText.text = paramData.m_SizeX +"×" + paramData.m_SizeY;

					// The buy price text is optional and only filled when assigned. The sell price
					// always comes from the database, not from an argument.
					if(m_BuyPriceText != null)
					{
						m_BuyPriceText.text = UIUtility.GoldValueToString(buyPrice);
					}
					m_SalePriceText.text = UIUtility.GoldValueToString(paramData.m_SellAmount);
                }
            }
		}
	}
}
