/*
 * Lists room objects either from the shop list or from the player's owned objects, optionally
 * filtered to bedding. Setup must run first to supply the shop list and prepare the scroll. Open
 * clears the scroll and fills it; in shop mode the rows are added in Update once the shop list
 * reports that it is available. A row's buy, place or sell button records the choice and closes
 * the window, and the caller reads SelectButton, SelectObjCategory and SelectObjID afterwards.
 */
namespace Star.UI.Room
{
	using UnityEngine;

	/// <summary>
	/// 内装の一覧(ショップの品か、持っている物). 行のボタンで選んで閉じ、SelectButtonと選んだ物を残す
	/// </summary>
	public class RoomObjListWindow : UIGroup
	{
		public enum eMode
		{
			Shop,
			Have,
			HaveBedding,
		}

		public enum eButton
		{
			None = 0,
			Buy,
			Placement,
			Sell,
		}

		[SerializeField] private RoomObjScroll m_Scroll;

		private RoomObjShopList m_ShopList;
		private RoomObjHaveList m_HaveList = new RoomObjHaveList();
		private eMode m_Mode;
		private eButton m_SelectButton;
		private eRoomObjectCategory m_SelectObjCategory;
		private int m_SelectObjID = -1;
		private bool m_IsWaitShopList;

		public eButton SelectButton
		{
			get { return m_SelectButton; }
		}

		public eRoomObjectCategory SelectObjCategory
		{
			get { return m_SelectObjCategory; }
		}

		public int SelectObjID
		{
			get { return m_SelectObjID; }
		}

		public void Setup(RoomObjShopList shopList)
		{
			m_ShopList = shopList;
			m_Scroll.Setup();
		}

		public void Open(eMode mode)
		{
			m_Mode = mode;
			// This is cleared on every open so that a value from an earlier choice is never read
			// as the new one.
			m_SelectButton = eButton.None;
			m_Scroll.RemoveAll();
			if (mode == eMode.Shop)
			{
				// 一覧が届いてからUpdateで並べる
				m_ShopList.Open();
				m_IsWaitShopList = true;
			}
			else
			{
				m_HaveList.Open();
				m_HaveList.UpdateOpen();
				if (mode == eMode.HaveBedding)
				{
					m_HaveList.DoFilter(eRoomObjectCategory.Bedding);
				}
				else
				{
					m_HaveList.ClearFilter();
				}
				for (int i = 0; i < m_HaveList.GetFilteredItemNum(); i++)
				{
					RoomObjHaveList.RoomObj item = m_HaveList.GetFilteredItem(i);
					// Owned rows carry no price, so the cost is 0.
					AddItem(RoomObjectItemData.eMode.Have, item.category, item.id, 0);
				}
			}
			base.Open();
		}

		public override void Update()
		{
			base.Update();
			// This runs once per request: the flag is dropped before the rows are added, so later
			// frames do not add them again.
			if (m_IsWaitShopList && m_ShopList.IsAvailable)
			{
				m_IsWaitShopList = false;
				for (int i = 0; i < m_ShopList.Items.Count; i++)
				{
					RoomObjShopList.RoomShopObjData item = m_ShopList.Items[i];
					AddItem(RoomObjectItemData.eMode.Shop, item.category, item.id, item.cost);
				}
			}
		}

		private void AddItem(RoomObjectItemData.eMode mode, eRoomObjectCategory category, int objID, int cost)
		{
			RoomObjectItemData data = new RoomObjectItemData();
			data.m_Mode = mode;
			data.m_ObjCategory = category;
			data.m_ObjID = objID;
			data.m_Cost = cost;
			// Each row's callbacks pass the category and ID they report to Select, tagged with the
			// matching button.
			data.OnBuy += (c, id) => Select(eButton.Buy, c, id);
			data.OnPlacement += (c, id) => Select(eButton.Placement, c, id);
			data.OnSell += (c, id) => Select(eButton.Sell, c, id);
			m_Scroll.AddItem(data);
		}

		private void Select(eButton button, eRoomObjectCategory category, int objID)
		{
			m_SelectButton = button;
			m_SelectObjCategory = category;
			m_SelectObjID = objID;
			Close();
		}

		public void OnClickCloseButtonCallBack()
		{
			m_SelectButton = eButton.None;
			Close();
		}
	}
}
