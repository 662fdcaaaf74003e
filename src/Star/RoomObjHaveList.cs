/*
 * Builds, once per Open, a sorted list of the room objects the user still has in stock, plus a
 * filtered copy by category. Open marks the data unavailable. The next UpdateOpen call rebuilds
 * both lists from the user data and marks them available. Until then the getters return null or
 * zero.
 */
using System.Collections.Generic;

namespace Star
{
	namespace UI
	{
		namespace Room
		{
			public class RoomObjHaveList
			{
				/// <summary>
				/// データが利用できるか
				/// </summary>
				public bool IsAvailable{get{return m_IsAvailable;}}

				private bool m_IsAvailable = false;	// データが利用できるか
				private bool m_IsOpen = false;	

				private List<RoomObj> m_ObjList;
				private List<RoomObj> m_FilteredObjList;

				public class RoomObj
				{
                    public eRoomObjectCategory category;      // オブジェクトのカテゴリ
                    public int id;                  // IDテーブルでのID
                    public int sortID;              // 配置リストでのソート

				}

				/// <summary>
				/// リストを開く
				/// </summary>
				public void Open()
				{
					m_IsAvailable =false;
					m_IsOpen = true;
				}

				/// <summary>
				/// Returns true only on the call that builds the lists; it returns false before
				/// Open and on every later call until Open is called again.
				/// </summary>
				public bool UpdateOpen()
				{
					if(m_IsOpen == false)
					{
						return false;
					}

					if( m_IsAvailable == true )
					{
						return false;
					}


					m_ObjList = new List<RoomObj>();
					m_FilteredObjList = new List<RoomObj>();

					List<UserRoomObjectData> userRoomObjDatas = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserRoomObjDatas;

					// データを取り出す
					for (int i = 0; i < userRoomObjDatas.Count; i++)
					{
						// Entries with a RemainNum of zero or less are skipped.
						if(userRoomObjDatas[i].RemainNum <= 0)
						{
							// 出していないものは部屋リストにいれない
							continue;
						}

						RoomObj addObj = new RoomObj();
                        addObj.category = userRoomObjDatas[i].ObjCategory;
						addObj.id = userRoomObjDatas[i].ObjID;
						
						RoomObjectListDB_Param paramData = RoomObjectListUtil.GetObjectParam(userRoomObjDatas[i].ObjCategory, userRoomObjDatas[i].ObjID);
						addObj.sortID = paramData.m_Sort;

						m_ObjList.Add(addObj);
					}

					m_ObjList.Sort(Comp);

					// The filtered list starts as a full copy, so callers see every object until
					// DoFilter is called.
					ClearFilter();

					m_IsAvailable = true;

					return true;
				}

				/// <summary>
				/// Non-negative sortIDs come first in ascending order and negative ones go last;
				/// equal sortIDs fall back to id. For example, sortIDs 3, -1 and 1 sort as 1, 3,
				/// -1.
				/// </summary>
				private int Comp(RoomObj x,RoomObj y )
				{
					// sortIDがマイナスのものは最後尾になるようにする
					if(x.sortID < 0 && y.sortID >= 0)
					{
						return 1;
					}
					if(x.sortID >= 0 && y.sortID < 0)
					{
						return -1;
					}

					if (x.sortID > y.sortID)
					{
						return 1;
					}
					else if (x.sortID < y.sortID)
					{
						return -1;
					}

					if (x.id > y.id)
					{
						return 1;
					}
					else if (x.id < y.id)
					{
						return -1;
					}
					return 0;
				}


				public RoomObj GetItem(int idx)
				{
					if(m_IsAvailable == false){return null;}

					// Indexes at or past the end return null instead of throwing.
					if(m_ObjList.Count <= idx)
					{
						return null;
					}

					return m_ObjList[idx];
				}

				public int GetItemNum()
				{
					if(m_IsAvailable == false){return 0;}

					return m_ObjList.Count;
				}

				public void ClearFilter()
				{
					m_FilteredObjList.Clear();

					for (int i = 0; i < m_ObjList.Count; i++)
					{
						m_FilteredObjList.Add(m_ObjList[i]);
					}
				}

                /// <summary>
                /// Rebuilds the filtered list from the full sorted list, so order is kept and each
                /// call replaces the previous filter rather than narrowing it.
                /// </summary>
                public void DoFilter(eRoomObjectCategory category)
                {
					m_FilteredObjList.Clear();

					for (int i = 0; i < m_ObjList.Count; i++)
					{
                        if( m_ObjList[ i ].category == category )
						{
							m_FilteredObjList.Add(m_ObjList[i]);
						}
					}
                }

				public RoomObj GetFilteredItem(int idx)
				{
					if(m_IsAvailable == false){return null;}

					if(m_FilteredObjList.Count <= idx)
					{
						return null;
					}

					return m_FilteredObjList[idx];
				}

				public int GetFilteredItemNum()
				{
					if(m_IsAvailable == false){return 0;}

					return m_FilteredObjList.Count;
				}
				
			}
		}
	}
}
