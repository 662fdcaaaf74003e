/*
 * Fills a scrolling friend list for the room screen and keeps it in step with the friend manager.
 * Open sets up the scroll and asks the friend manager for all friend entries. The response
 * callback builds one row per entry and only then opens the window. Each row reports button
 * actions back through OnActionResponse. That method either raises OnRoomChange for a room visit,
 * or re-reads every row from the manager, dropping rows whose player is gone and refreshing the
 * rest.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Star.UI.Menu;

namespace Star
{
	namespace UI
	{
		namespace Room
		{
			/// <summary>
			/// フレンドリストウィンドウ
			/// </summary>
			public class RoomFriendListWindow : UIGroup
			{
				//スクロール
				[SerializeField]
				private ScrollViewBase m_Scroll = null;
				

				/// <summary>
				/// Raised with no arguments when a row reports the RoomIn action; the list is not
				/// rewritten in that case.
				/// </summary>
				public event Action OnRoomChange;

                /// <summary>
                /// オープン
                /// </summary>
                /// <param name="request">サーバーからデータを取る場合.falseの場合管理データからつくる</param>
                /// 
                public void Open(bool request)
				{
					m_Scroll.Setup();
					// The window is opened in OnResponse_GetAll, not here, so it only appears once
					// the rows have been added.
					SingletonMonoBehaviour<GameSystem>.Inst.FriendMng.Request_GetAll(FriendDefine.eGetAllType.Both,OnResponse_GetAll);
				}
				private void OnResponse_GetAll(bool isError)
				{
					FriendManager friendMng = SingletonMonoBehaviour<GameSystem>.Inst.FriendMng;
					for (int i = 0; i < friendMng.GetFriendListNum(); i++)
					{
                        IFriendUIData data =new IFriendUIData(friendMng.GetFriendDataAt(i), OnActionResponse);
						// RoomGuest is set first, so any type the switch does not name keeps the
						// guest layout.
						data.m_Select = IFriendUIData.eSelect.RoomGuest;
						switch (friendMng.GetFriendDataAt(i).m_Type)
						{
							case FriendDefine.eType.Friend:
								data.m_Select = IFriendUIData.eSelect.RoomBase;
								break;
							case FriendDefine.eType.OpponentPropose:
								data.m_Select = IFriendUIData.eSelect.RoomOpponentPropose;
								break;
							case FriendDefine.eType.SelfPropose:
								data.m_Select = IFriendUIData.eSelect.RoomSelfPropose;
								break;
							case FriendDefine.eType.Guest:
								data.m_Select = IFriendUIData.eSelect.RoomGuest;
								break;
							default:
								break;
						}
						m_Scroll.AddItem(data);
					}
					// Opening after the loop means an empty friend list still opens the window,
					// just with no rows.
					base.Open();
				}
                

				//リストの各コールバック
				private void OnActionResponse(MenuFriendListItem.eAction action)
				{
					if (action == MenuFriendListItem.eAction.RoomIn)
					{
						Action_Ext.Call( OnRoomChange );
						return;
					}
					
					// リストないのデータを書き直す
					FriendManager friendMng = SingletonMonoBehaviour<GameSystem>.Inst.FriendMng;
					// Only rows already in the list are updated or removed here; entries that are
					// new to the manager are not added.
					for (int i = 0; i < m_Scroll.GetDataList().Count; i++)
					{
                        IFriendUIData data = (IFriendUIData)m_Scroll.GetDataList()[i];
						data.m_Select = IFriendUIData.eSelect.RoomGuest;
						if (friendMng.GetFriendData(data.m_PlayerID) == null)
						{
							m_Scroll.GetDataList().RemoveAt(i);
							// Stepping back keeps the index on the row that slid into the removed
							// slot: with rows A, B, C and B gone at index 1, i drops to 0, the
							// loop raises it to 1, and C is checked next.
							i--;
						}
						else
						{
							data.ApplyFriendData(friendMng.GetFriendData(data.m_PlayerID));
							// The type here is read by the row's player ID, so it does not
							// rely on both lists sharing the same order.
							switch (friendMng.GetFriendData(data.m_PlayerID).m_Type)
							{
								case FriendDefine.eType.Friend:
									data.m_Select = IFriendUIData.eSelect.RoomBase;
									break;
								case FriendDefine.eType.OpponentPropose:
									data.m_Select = IFriendUIData.eSelect.RoomOpponentPropose;
									break;
								case FriendDefine.eType.SelfPropose:
									data.m_Select = IFriendUIData.eSelect.RoomSelfPropose;
									break;
								case FriendDefine.eType.Guest:
									data.m_Select = IFriendUIData.eSelect.RoomGuest;
									break;
								default:
									break;
							}
						}
					}
					// The data list was edited in place, so Refresh is needed for the visible rows
					// to match it.
					m_Scroll.Refresh();
				}


			}
		}
	}
}
