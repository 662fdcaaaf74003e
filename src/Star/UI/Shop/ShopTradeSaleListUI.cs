/*
 * Lists the player's owned items of one category in a scroll view, one tab at a time, and hosts a
 * confirmation group for selling one of them. Setup fills the tab labels and wires the tab, scroll
 * and confirm events, and ApplyTab rebuilds the list whenever the tab changes or Refresh runs.
 * Picking a row swaps the main group for the confirm group and takes over the global back button
 * until CloseConfirm restores it. PlayIn and PlayOut drive the Hide, In, Idle, Out and End steps
 * that Update polls, and IsMenuEnd reports End.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Star.UI.Global;
using Star.UI.BackGround;

namespace Star.UI.Shop
{
	public class ShopTradeSaleListUI : MenuUIBase
	{
		/// <summary>
		/// Values 0 to 3 are tab indices and also index the label array in Setup. None (-1) is the
		/// target for item types that belong to no tab.
		/// </summary>
		public enum eTab
		{
			None = -1,
			Upgrade,		// 能力値
			LimitBreak,		// 限界突破
			Evolution,		// 進化
			Weapon,			// 剣
		}

		private enum eStep
		{
			Hide = 0,
			In,
			Idle,
			Out,
			End,
		}

		/// <summary>
		/// Raised with the item ID and count that the confirm group passes to OnClickExecuteButton.
		/// </summary>
		public event Action<int, int> OnClickExecuteSaleButton;

		public void Setup()
		{
			// On this early return nothing is wired, so the tab group, scroll and confirm group
			// stay without handlers.
			if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
			{
				Debug.LogError("GameSystem is failed.");
				return;
			}

			// The array has Weapon + 1 = 4 slots, so each enum value from Upgrade (0) to Weapon
			// (3) owns one label.
			string[] tabLabelTexts = new string[(int)eTab.Weapon+1];
			tabLabelTexts[(int)eTab.Upgrade] = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.ShopTradeItemTypeUpgrade);
			tabLabelTexts[(int)eTab.LimitBreak] = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.ShopTradeItemTypeLimitBreak);
			tabLabelTexts[(int)eTab.Evolution] = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.ShopTradeItemTypeEvolution);
			tabLabelTexts[(int)eTab.Weapon] = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.ShopTradeItemTypeWeaponItem);

			m_TabGroup.Setup(tabLabelTexts);
			// Handlers are added with +=, so each further call to Setup subscribes them again.
			m_TabGroup.OnChangeIdx += OnChangeTabCallBack;

			m_Scroll.Setup();
			// Shows whatever tab m_Tab holds, which starts as Upgrade.
			ApplyTab(m_Tab);

			m_ConfirmGroup.OnExecuteSaleButton += OnClickExecuteButton;
			m_ConfirmGroup.OnCancelSaleButton += OnCancelSaleButtonCallBack;
		}

		public void Refresh()
		{
			// The scroll position is read before the list is emptied and written back after it is
			// refilled, so the view stays near where it was.
			float oldScrollValue = m_Scroll.GetScrollValue();
			m_Scroll.RemoveAll();
			ApplyTab(m_Tab);
			m_Scroll.SetScrollValue(oldScrollValue);
		}

		/// <summary>
		/// Rebuilds the scroll data from the user's item list. A row is added only when the item
		/// has a positive count, a non-empty name and a type that maps to the requested tab.
		/// </summary>
		private void ApplyTab(eTab tab)
		{
			m_Tab = tab;
			m_Scroll.RemoveAllData();

			// アイテム
			List<UserItemData> userItemDatas = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserItemDatas;
			for (int i = 0; i < userItemDatas.Count; ++i)
			{
				// アイテムの情報を取得
				ItemListDB_Param param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(userItemDatas[i].ItemID);

				// 売却できないもの弾く
				if (userItemDatas[i].ItemNum <= 0) { continue; }
				if (String.IsNullOrEmpty(param.m_Name)) { continue; }

				// いったん売却できる種別にする(それ以外は弾く)
				eTab itemTab = eTab.Upgrade;
				// For example, an item whose type is LimitBreak maps to eTab.LimitBreak and is
				// listed only on that tab. Any other type maps to None, so it is listed only if
				// the requested tab is itself None.
				switch (param.m_Type)
				{
					case (int)eItemType.Upgrade: itemTab = eTab.Upgrade; break;
					case (int)eItemType.LimitBreak: itemTab = eTab.LimitBreak; break;
					case (int)eItemType.Evolution: itemTab = eTab.Evolution; break;
					case (int)eItemType.Weapon: itemTab = eTab.Weapon; break;
					default: itemTab = eTab.None; break;
				}
				if (itemTab != tab) { continue; }

				ShopTradeSaleListItemData data = new ShopTradeSaleListItemData(param.m_ID);
				// Each row calls back with its item ID, which opens the confirm group.
				data.OnClick += OnClickSaleListButtonCallBack;

				m_Scroll.AddItem(data);
			}
		}

		private void OnChangeTabCallBack(int idx)
		{
			this.ApplyTab((eTab)idx);
		}

		/// <summary>
		/// Polls the step each frame. Only In and Out can move on by themselves; the other steps
		/// wait for ChangeStep.
		/// </summary>
		void Update()
		{
			switch (m_Step)
			{
				case eStep.Hide:
					break;

				case eStep.In:
					{
						bool isPlayEnd = true;
						// Idle is reached only once the background has finished loading, no
						// animation player is still in STATE_IN, and the main group has finished
						// opening.
						if (SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.IsLoadingAny())
						{
							isPlayEnd = false;
						}
						for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
						{
							if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
							{
								isPlayEnd = false;
								break;
							}
						}

						if (!m_MainGroup.IsDonePlayIn)
						{
							isPlayEnd = false;
						}

						if (isPlayEnd)
						{
							ChangeStep(eStep.Idle);
						}
					}
					break;

				case eStep.Idle:
					break;

				case eStep.Out:
					{
						bool isPlayEnd = true;
						// Unlike In, Out does not wait for the background, only for the animation
						// players and the main group's close.
						for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
						{
							if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
							{
								isPlayEnd = false;
								break;
							}
						}

						if (!m_MainGroup.IsDonePlayOut)
						{
							isPlayEnd = false;
						}

						if (isPlayEnd)
						{
							ChangeStep(eStep.End);
						}
					}
					break;

				case eStep.End:
					break;
			}
		}

		/// <summary>
		/// Sets input and visibility for the new step. Input is enabled only in Idle.
		/// </summary>
		private void ChangeStep(eStep step)
		{
			m_Step = step;

			switch (m_Step)
			{
				case eStep.Hide:
					this.SetEnableInput(false);
					this.gameObject.SetActive(false);
					break;

				case eStep.In:
					this.gameObject.SetActive(true);
					this.SetEnableInput(false);
					SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Change(UIBackGroundManager.eBackGroundOrderID.Low, UIBackGroundManager.eBackGroundID.Trade);
					m_MainGroup.Open();
					break;

				case eStep.Idle:
					this.gameObject.SetActive(true);
					this.SetEnableInput(true);
					break;

				case eStep.Out:
					this.gameObject.SetActive(true);
					this.SetEnableInput(false);
					// Only the groups that are open or opening get closed, because the confirm
					// group may be showing in place of the main group.
					if (m_MainGroup.IsOpenOrIn())
					{
						m_MainGroup.Close();
					}
					if (m_ConfirmGroup.IsOpenOrIn())
					{
						m_ConfirmGroup.Close();
					}
					break;

				case eStep.End:
					this.SetEnableInput(false);
					break;
			}
		}

		public override void PlayIn()
		{
			ChangeStep(eStep.In);

			for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
			{
				m_AnimUIPlayerArray[i].PlayIn();
			}
		}

		public override void PlayOut()
		{
			ChangeStep(eStep.Out);

			for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
			{
				m_AnimUIPlayerArray[i].PlayOut();
			}
		}

		public override bool IsMenuEnd()
		{
			return m_Step == eStep.End;
		}

		/// <summary>
		/// Hides the list and shows the confirm group for itemID, then pushes a scene info entry
		/// and swaps in OnBackConfirmCallBack. The previous back-button handler is kept so that
		/// CloseConfirm can put it back.
		/// </summary>
		public void OnClickSaleListButtonCallBack(int itemID)
		{
			m_MainGroup.Close();
			m_ConfirmGroup.Open(itemID);

			m_SceneInfo = SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.AddSceneInfoStack(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.SaleConfirm);
			m_SavedBackButtonCallBack = SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.GetBackButtonCallBack();
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnBackConfirmCallBack);
		}

		public void OnClickExecuteButton(int itemID, int num)
		{
			// The event is read into a local once, and that snapshot is what gets passed to
			// Action_Ext.Call.
			Action<int, int> tmpOnClickExecuteSaleButton = OnClickExecuteSaleButton;
			Action_Ext.Call(tmpOnClickExecuteSaleButton, itemID, num);
		}

		public void OnCancelSaleButtonCallBack()
		{
			this.CloseConfirm();
		}

		/// <summary>
		/// With shortcut set, it closes the confirm group and hands off straight to the saved
		/// handler, without reopening the main group. Otherwise it returns to the list through
		/// CloseConfirm.
		/// </summary>
		public void OnBackConfirmCallBack(bool shortcut)
		{
			if(shortcut)
			{
				m_ConfirmGroup.Close();
				Action_Ext.Call(m_SavedBackButtonCallBack, shortcut);
			}
			else
			{
				CloseConfirm();
			}
		}

		/// <summary>
		/// Reverses OnClickSaleListButtonCallBack: it pops the scene info entry, restores the saved
		/// back handler, and shows the list again instead of the confirm group.
		/// </summary>
		public void CloseConfirm()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.RemoveSceneInfoStack(m_SceneInfo);
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(m_SavedBackButtonCallBack);

			m_MainGroup.Open();
			m_ConfirmGroup.Close();
		}

		eStep m_Step = eStep.Hide;

		[SerializeField]
		AnimUIPlayer[] m_AnimUIPlayerArray = null;

		[SerializeField]
		UIGroup m_MainGroup = null;

		[SerializeField]
		TabGroup m_TabGroup = null;

		[SerializeField]
		ScrollViewBase m_Scroll = null;

		[SerializeField]
		ShopTradeSaleConfirmGroup m_ConfirmGroup = null;

		/// <summary>
		/// The global back-button handler that was active before the confirm group opened.
		/// </summary>
		Action<bool> m_SavedBackButtonCallBack;

		eTab m_Tab = eTab.Upgrade;
		/// <summary>
		/// The handle returned by AddSceneInfoStack, which is passed back to RemoveSceneInfoStack
		/// on close.
		/// </summary>
		Star.UI.Global.GlobalUI.SceneInfoStack m_SceneInfo;
	}
}
