/*
 * Keeps the shop's item list fetched from the server and sends buy and sale requests through the
 * network queue. Open asks for the list only when none is held and no request is pending; the
 * response rebuilds Items and sets IsAvailable, which callers poll. ExecuteBuy and ExecuteSale
 * each store one callback and invoke it from the response handler, whether or not the request
 * succeeded.
 */
namespace Star.UI.Room
{
	using System;
	using System.Collections.Generic;
	using Galvitia;

	/// <summary>
	/// 部屋のショップで売っている内装の一覧と、その購入・売却の通信
	/// </summary>
	public class RoomObjShopList
	{
		public class RoomShopObjData
		{
			public eRoomObjectCategory category;
			public int id;
			public int cost;
		}

		private List<RoomShopObjData> m_Items = new List<RoomShopObjData>();
		private bool m_IsAvailable;
		private bool m_IsRequesting;
		private Action<long> m_OnBuy;
		private Action m_OnSale;

		public bool IsAvailable
		{
			get { return m_IsAvailable; }
		}

		public List<RoomShopObjData> Items
		{
			get { return m_Items; }
		}

		/// <summary>次のOpenで一覧を取り直す</summary>
		public void MarkRefresh()
		{
			m_IsAvailable = false;
		}

		/// <summary>一覧をサーバから取る(取れていれば何もしない)</summary>
		public void Open()
		{
			if (m_IsAvailable || m_IsRequesting)
			{
				return;
			}
			m_IsRequesting = true;
			NetworkQueueManager.Request(RoomObjectRequest.GetList(OnResponseGetList));
		}

		private void OnResponseGetList(MeigewwwParam wwwParam)
		{
			// The pending flag is cleared first so that a failed reply lets a later Open retry; on
			// failure the old items and availability stay as they were.
			m_IsRequesting = false;
			RoomObjectResponseTypes.GetList res = RoomObjectResponse.GetList(wwwParam, ResponseCommon.DialogType.None);
			if (res == null || res.GetResult() != WWWTypes.ResultCode.SUCCESS)
			{
				return;
			}
			m_Items.Clear();
			// A null object array yields an empty list that is still marked available.
			for (int i = 0; res.roomObjects != null && i < res.roomObjects.Length; i++)
			{
				// The server sends access keys, and these map to the local object ID, category and
				// buy price.
				RoomObjectListDB_Param param = RoomObjectListUtil.GetAccessKeyToObjectParam(res.roomObjects[i].id);
				RoomShopObjData data = new RoomShopObjData();
				data.category = RoomObjectListUtil.GetIDToCategory(res.roomObjects[i].id);
				data.id = param.m_ID;
				data.cost = param.m_BuyAmount;
				m_Items.Add(data);
			}
			m_IsAvailable = true;
		}

		public RoomShopObjData GetItem(eRoomObjectCategory category, int objID)
		{
			// Returns null when no item matches.
			return m_Items.Find(d => d.category == category && d.id == objID);
		}

		/// <summary>購入. 応答で最初の管理ID(失敗は-1)を返す</summary>
		public void ExecuteBuy(eRoomObjectCategory category, int objID, int num, Action<long> onResponse)
		{
			m_OnBuy = onResponse;
			RoomObjectRequestTypes.Buy param = new RoomObjectRequestTypes.Buy();
			// The category and ID are converted to the server's access key and sent as strings.
			param.roomObjectId = RoomObjectListUtil.CategoryIDToAccessKey(category, objID).ToString();
			param.amount = num.ToString();
			NetworkQueueManager.Request(RoomObjectRequest.Buy(param, OnResponseBuy));
		}

		private void OnResponseBuy(MeigewwwParam wwwParam)
		{
			// The connecting icon is closed on every reply, including failures.
			GameSystem.Inst.ConnectingIcon.Close();
			long mngID = -1;
			RoomObjectResponseTypes.Buy res = RoomObjectResponse.Buy(wwwParam, ResponseCommon.DialogType.None);
			if (res != null)
			{
				if (res.GetResult() == WWWTypes.ResultCode.SUCCESS)
				{
					UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
					APIUtility.wwwToUserData(res.player, userDataMng.UserData);
					APIUtility.wwwToUserData(res.managedRoomObjects, userDataMng.UserRoomObjDatas);
					// The reply lists managed IDs separated by commas and only the first is
					// returned; for example, "12,13" gives 12.
					mngID = long.Parse(res.managedRoomObjectIds.Split(',')[0]);
				}
				else
				{
					// Errors show an OK dialog here because the response was parsed with no
					// automatic dialog.
					APIUtility.ShowErrorWindowOk(res.GetResult().ToMessageString());
				}
			}
			Action_Ext.Call(m_OnBuy, mngID);
		}

		/// <summary>置いていない物からnum個売る</summary>
		public void ExecuteSale(eRoomObjectCategory category, int objID, int num, Action onResponse)
		{
			m_OnSale = onResponse;
			UserRoomObjectData objData = UserRoomUtil.GetUserRoomObjData(category, objID);
			List<long> mngIDs = new List<long>();
			// Takes up to num unplaced objects in list order, and fewer if fewer exist; for
			// example, 3 owned with 1 placed and num 3 sends 2 IDs.
			for (int i = 0; i < objData.HaveNum && mngIDs.Count < num; i++)
			{
				if (objData.m_MngIDList[i].m_LinkUse == false)
				{
					mngIDs.Add(objData.m_MngIDList[i].m_ManageID);
				}
			}
			RoomObjectRequestTypes.Sale param = new RoomObjectRequestTypes.Sale();
			param.managedRoomObjectId = APIUtility.ArrayToStr<long>(mngIDs.ToArray());
			NetworkQueueManager.Request(RoomObjectRequest.Sale(param, OnResponseSale));
		}

		private void OnResponseSale(MeigewwwParam wwwParam)
		{
			RoomObjectResponseTypes.Sale res = RoomObjectResponse.Sale(wwwParam, ResponseCommon.DialogType.None);
			if (res != null && res.GetResult() == WWWTypes.ResultCode.SUCCESS)
			{
				UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
				APIUtility.wwwToUserData(res.player, userDataMng.UserData);
				APIUtility.wwwToUserData(res.managedRoomObjects, userDataMng.UserRoomObjDatas);
			}
			// This is called even on failure and carries no result.
			Action_Ext.Call(m_OnSale);
		}
	}
}
