/*
 * Shows a trade confirmation. Open or Refresh applies a trade: it shows the item, chara or weapon
 * display for the reward, the remaining count, deadline and owned counts, and fills each cost
 * slot. A weapon reward is blocked when the user's weapon count has reached the limit. Pressing a
 * cost slot with enough materials opens a yes/no prompt; on yes, a chara reward the user already
 * owns triggers a second prompt naming the item or weapon it converts to. OnClickExecute fires
 * with the trade ID and chosen slot index only after the final yes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Shop
{
	/// <summary>
	/// 交換の確認ダイアログ
	/// </summary>
	public class ShopTradeConfirmGroup : UIGroup
	{
		//================================================================================
		// 定数
		//================================================================================
		private enum eReasonDisable
		{
			/// <summary>
			/// A reason other than None disables every cost slot and replaces the trade prompt with
			/// a notice.
			/// </summary>
			None = 0,

			WeaponLimit,
		}

		//================================================================================
		// メンバ変数(Editor)
		//================================================================================
		[SerializeField] private ItemDetailDisplay			m_ItemDetailDisp;	// アイテムの詳細ディスプレイ
		[SerializeField] private CharaDetailDisplay			m_CharaDetailDisp;	// キャラの詳細ディスプレイ
		[SerializeField] private WeaponInfo					m_WeaponInfo;			// 武具の詳細ディスプレイ
		[SerializeField] private ShopTradeSrc[]				m_Srcs;					// 交換対象
		[SerializeField] private Text						m_LimitText;			// 交換回数
		[SerializeField] private Text						m_DeadLineText;			// 期限
		[SerializeField] private Text						m_WeaponHaveNumText;	// 武具の持っている数
		[SerializeField] private Text						m_ItemHaveNumText;		// その他物品などの持っている数

		//================================================================================
		// メンバ変数(Public)
		//================================================================================
		public event Action<int, int> OnClickExecute;

		//================================================================================
		// メンバ変数(Private)
		//================================================================================
		private ShopManager.TradeData m_TradeData;
		/// <summary>
		/// Cost slot chosen on the last execute press, passed along with the event.
		/// </summary>
		private int m_SelectIdx;
		private eReasonDisable m_ReasonTrade;

		//================================================================================
		// 関数(Public)
		//================================================================================
		public ShopManager.TradeData GetCurrentTradeData()
		{
			return m_TradeData;
		}

		public void Open(ShopManager.TradeData tradeData)
		{
			Apply(tradeData);
			Open();
		}

		/// <summary>
		/// Re-reads owned counts and limits for the trade already shown.
		/// </summary>
		public void Refresh()
		{
			Apply(m_TradeData);
		}

		//================================================================================
		// 関数(Private)
		//================================================================================
		/// <summary>
		/// 詳細情報などを適用する
		/// </summary>
		/// <param name="tradeData"></param>
		private void Apply(ShopManager.TradeData tradeData)
		{
			m_TradeData = tradeData;

			m_LimitText.text = m_TradeData.RemainNum.ToString();
			m_DeadLineText.text = UIUtility.GetTradeLimitSpanString(m_TradeData.DeadLineSpan);
			// The reason is reset on each apply, so a weapon limit from a previously applied trade
			// does not carry over.
			m_ReasonTrade = eReasonDisable.None;

			switch (m_TradeData.m_DstType)
			{
				// 交換結果がアイテムだったら
				case ePresentType.Item:
				{
					ApplyItem(m_TradeData.m_DstID, m_TradeData.m_DstAmount);
					m_ItemHaveNumText.text = UIUtility.ItemHaveNumToString(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(m_TradeData.m_DstID), true);
				}
				break;
				// 交換結果がキャラだったら
				case ePresentType.Chara:
				{
					ApplyChara(m_TradeData.m_DstID);
				}
				break;
				// 交換結果が武具だったら
				case ePresentType.Weapon:
				{
					ApplyWeapon(m_TradeData.m_DstID);

					// 武具作成可能数オーバー
					if (SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.WeaponLimit <= SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserWeaponDatas.Count)
					{
						// Reached when owned weapons are at or above the limit, for example 100
						// owned with a limit of 100.
						m_ReasonTrade = eReasonDisable.WeaponLimit;
					}

					// Counts the owned weapon entries whose ID matches the reward.
					int haveNum = 0;

					// 武具の所持数を取得
					for (int i = 0;i < SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserWeaponDatas.Count;i++)
					{
						if (SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserWeaponDatas[i].Param.WeaponID == m_TradeData.m_DstID)
						{
							haveNum++;
						}
					}

					m_WeaponHaveNumText.text = haveNum.ToString();
				}
				break;
			}

			// 説明表示内容
			for (int i = 0;i < m_TradeData.m_SrcTypes.Length;i++)
			{
				// Cost slots are filled in order from the trade's parallel source arrays, so
				// m_Srcs needs at least as many slots as m_SrcTypes has entries. The last argument
				// enables a slot only when there is no disable reason.
				m_Srcs[ i ].Apply(m_TradeData.m_SrcTypes[ i ], m_TradeData.m_SrcIDs[ i ], m_TradeData.m_SrcAmounts[ i ], m_ReasonTrade == eReasonDisable.None);
			}
		}

		/// <summary>
		/// Each Apply helper shows exactly one of the three displays and hides the other two before
		/// filling it.
		/// </summary>
		private void ApplyItem(int itemID, int num)
		{
			m_ItemDetailDisp.gameObject.SetActive(true);
			m_CharaDetailDisp.gameObject.SetActive(false);
			m_WeaponInfo.gameObject.SetActive(false);
			m_ItemDetailDisp.ApplyItem(itemID, num);
		}

		private void ApplyChara(int charaID)
		{
			m_ItemDetailDisp.gameObject.SetActive(false);
			m_CharaDetailDisp.gameObject.SetActive(true);
			m_WeaponInfo.gameObject.SetActive(false);

			m_CharaDetailDisp.Apply(charaID);
		}

		private void ApplyWeapon(int weaponID)
		{
			m_ItemDetailDisp.gameObject.SetActive(false);
			m_CharaDetailDisp.gameObject.SetActive(false);
			m_WeaponInfo.gameObject.SetActive(true);

			m_WeaponInfo.Apply(weaponID);
		}

		/// <summary>
		/// The press does nothing when the chosen slot lacks materials.
		/// </summary>
		public void OnClickExecuteButtonCallBack( int idx )
		{
			m_SelectIdx = idx;

			// もし高すぎていたらやらせない
			if( m_Srcs[ m_SelectIdx ].IsEnoughSrc )
			{
				switch (m_ReasonTrade)
				{
					case eReasonDisable.None:
					{
						m_SelectIdx = idx;
						SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.YES_NO, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.ShopTradeTitle), SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.ShopTrade, m_Srcs[m_SelectIdx].GetName()), null, OnConfirmExec);
					}
					break;
					case eReasonDisable.WeaponLimit:
					{
						// Weapon limit reached: only an OK notice is shown, and nothing executes.
						SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.ShopTradeTitle, eText_MessageDB.WeaponCreateLimitWeapon, null);
					}
					break;
				}
			}
		}

		/// <summary>
		/// 交換の実行を確認
		/// </summary>
		/// <param name="btn"></param>
		void OnConfirmExec(int btn)
		{
			// Button 0 is the confirming choice; any other button ends the flow here.
			if (btn == 0)
			{
				// もし交換してしまったらテイミングの名称が消える場合は確認メッセージを出す
				if (m_TradeData.m_DstType == ePresentType.Chara)
				{
					// Owning any chara with the reward's ID means the trade converts, so a second
					// prompt is shown instead of executing.
					for (int i = 0;i < SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserCharaDatas.Count;i++)
					{
						if (SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserCharaDatas[ i ].Param.CharaID == m_TradeData.m_DstID)
						{
							ConfirmConvert();

							return;
						}
					}
				}

				Action_Ext.Call( OnClickExecute, m_TradeData.m_ID, m_SelectIdx );
			}
		}

		void ConfirmConvert()
		{
			CharacterListDB_Param param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam( m_TradeData.m_DstID );
			string changeItem = param.m_Name;

			string name = null;
			// Name of the alternative reward. Only item and weapon types are looked up; any other
			// type leaves name null.
			switch( m_TradeData.m_AltType )
			{
				case ePresentType.Item:
				{
					ItemListDB_Param itemParam = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam( m_TradeData.m_AltID );
					name = itemParam.m_Name;
					break;
				}

				case ePresentType.Weapon:
				{
					WeaponListDB_Param itemParam = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam( m_TradeData.m_AltID );
                    name = itemParam.m_WeaponName;
                    break;
				}
			}

			// Amounts above one are appended directly: an amount of 3 puts x3 right after the
			// name.
			if( m_TradeData.m_AltAmount > 1 )
			{
				name += "x" + m_TradeData.m_AltAmount.ToString();
			}

			SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open( CommonMessageWindow.eType.YES_NO, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage( eText_MessageDB.ShopTradeTitle ), SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage( eText_MessageDB.ShopTradeConvert, changeItem, name ), null, OnConfirmConvert );
		}

		void OnConfirmConvert(int btn)
		{
			// Executes the trade only on button 0 of the conversion prompt.
			if (btn == 0)
			{
				Action_Ext.Call( OnClickExecute, m_TradeData.m_ID, m_SelectIdx );
			}
		}
	}
}
