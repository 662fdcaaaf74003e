/*
 * Drives a confirmation panel for a stamina recovery. Apply stores the chosen item ID and use
 * count, then writes a description line and before/after stamina readouts. Yes passes the stored
 * pair to OnConfirm listeners, and No only closes the group. Apply has to run before Yes, or
 * OnConfirm receives -1 and 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	namespace UI
	{
		public class StaminaConfirmGroup : UIGroup
		{
			public event System.Action<int, int> OnConfirm;
			[SerializeField]
			Text m_DescriptText;

			[SerializeField]
			Text m_BeforeText;

			[SerializeField]
			Text m_AfterText;

			/// <summary>
			/// -1 selects the gem recovery path in Apply; any other value is looked up in
			/// ItemListDB.
			/// </summary>
			private int m_ItemID = -1;
			private int m_UseNum;


			public void Apply(int itemID, int useNum)
			{
				m_ItemID = itemID;
				m_UseNum = useNum;

				long wkAddValue = 0;

				// The gem path restores the full maximum and formats it as 100 percent. The item
				// path scales the maximum by the item's first type argument using integer
				// division: a max of 150 at 33 percent gives 4950 / 100 = 49.
				if (itemID == -1)
				{
					wkAddValue = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Stamina.GetValueMax();
					m_DescriptText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.StaminaShopConfirm, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.Gem), useNum, 100, wkAddValue);
				}
				else
				{
					ItemListDB_Param param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(itemID);
					wkAddValue = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Stamina.GetValueMax() * param.m_TypeArgs[0] / 100;
					m_DescriptText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.StaminaShopConfirm, param.m_Name, useNum, param.m_TypeArgs[0], wkAddValue);
				}

				// ビジュアル消費値
				long wkValue = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Stamina.GetValue();
				long wkMax = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Stamina.GetValueMax();
				m_BeforeText.text = UIUtility.StaminaValueToString(wkValue) + "/" + UIUtility.StaminaValueToString(wkMax, false);
				// The after value is current plus gain with no clamping to the maximum. With 40
				// stamina, a max of 200 and the gem path, it reads 240/200.
				m_AfterText.text = UIUtility.StaminaValueToString(wkValue + wkAddValue) + "/" + UIUtility.StaminaValueToString(wkMax, false);

			}

			public void OnClickYesButtonCallBack()
			{
				Action_Ext.Call(OnConfirm, m_ItemID, m_UseNum);
			}

			public void OnClickNoButtonCallBack()
			{
				Close();
			}
		}
	}
}
