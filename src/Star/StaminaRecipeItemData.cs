/*
 * Builds the display and click data for one stamina recovery row at construction, reading from
 * GameSystem. The row is either the gem recovery (item ID -1) or a consumable item, and its name,
 * owned count, use cost and detail text come from there. A click forwards the item ID and use
 * count to the callback supplied by the owner.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Star
{
	namespace UI
	{
		public class StaminaRecipeItemData : ScrollItemData
		{
			public string m_Title;

			public int m_ItemID;
			public int m_UseNum;
			/// <summary>
			/// Field initialisers run before the constructor body, so every item row takes 1 as its
			/// use count.
			/// </summary>
			public int ITEM_USE_NUM = 1;
			public string m_HaveNumText;
			public string m_DetailText;
			public bool m_Interactable = true;

			private Action<int, int> OnClickCallBack;

			public StaminaRecipeItemData(int itemID, Action<int, int> onClick)
			{
				OnClickCallBack = onClick;

				long haveNum = 0;

				if (itemID == -1)
				{
					m_Title = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.Gem);
					m_ItemID = itemID;
					haveNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Gem;
					// The gem cost per recovery comes from StarDefineDB. The detail text reports a
					// 100 percent restore of maximum stamina.
					m_UseNum = (int)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.StarDefineDB.GetValue(eStarDefineDB.StaminaAdditiveAmount);
					m_HaveNumText = UIUtility.GemValueToString(haveNum);
					m_DetailText = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.StaminaShopRecipeDetail, m_UseNum, 100, SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Stamina.GetValueMax());
				}
				else
				{
					ItemListDB_Param param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(itemID);

					m_Title = param.m_Name;
					m_ItemID = itemID;
					haveNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(itemID);
					m_UseNum = ITEM_USE_NUM;

					int percent = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(itemID).m_TypeArgs[0];
					// Integer math: a max of 200 at 30 percent gives 60, and any fraction is
					// dropped.
					long addValue = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Stamina.GetValueMax() * percent / 100;

					m_HaveNumText = UIUtility.ItemHaveNumToString((int)haveNum);
					m_DetailText = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.StaminaShopRecipeDetail, m_UseNum, percent, addValue);
				}
				// Owning 3 gems against a cost of 5 disables the row, while owning exactly 5
				// leaves it enabled.
				if (haveNum < m_UseNum)
				{
					m_Interactable = false;
				}
			}

			public override void OnClickItemCallBack()
			{
				Action_Ext.Call(OnClickCallBack, m_ItemID, m_UseNum);
			}
		}
	}
}
