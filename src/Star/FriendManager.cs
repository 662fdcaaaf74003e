/*
 * Keeps the player's friends, pending requests and guests in one list filled by Request_GetAll,
 * and sends friend actions through NetworkQueueManager. Each response handler updates the list
 * only on success, then calls the caller's callback with true on error. Request_Search stores
 * SearchedFriendData, which Request_Propose can add to the list. FilterFriendList and
 * RefreshFriendSupportList work on the list for support selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvitia;
using Star.UI;
using WWWTypes;

namespace Star
{
	/// <summary>
	/// フレンド/ゲストの一覧と、フレンド操作の通信
	/// </summary>
	public class FriendManager
	{
		/// <summary>フレンド1人分</summary>
		public class FriendData
		{
			/// <summary>
			/// Managed relation ID, used by accept, refuse, cancel and terminate. m_ID below is the
			/// player ID used for propose and lookups.
			/// </summary>
			public long m_MngFriendID;
			public long m_ID;
			public string m_Name;
			public string m_Comment;
			public string m_MyCode;
			public int m_Lv;
			public DateTime m_LastLoginAt;
			public FriendDefine.eType m_Type;
			/// <summary>
			/// First entry of m_UserSupportData, or null when there is none.
			/// </summary>
			public UserSupportData m_LeaderCharaData;
			public List<UserSupportData> m_UserSupportData = new List<UserSupportData>();
			public string m_SupportPartyName;
			public int m_SupportLimit;
		}

		private List<FriendData> m_FriendList = new List<FriendData>();

		public FriendData SearchedFriendData { get; private set; }

		public int GetFriendListNum()
		{
			return m_FriendList.Count;
		}

		public int GetFriendListNum(FriendDefine.eType type)
		{
			// FindAll builds a new list on each call just to count it.
			return m_FriendList.FindAll(f => f.m_Type == type).Count;
		}

		public FriendData GetFriendDataAt(int index)
		{
			return m_FriendList[index];
		}

		public FriendData GetFriendData(long playerID)
		{
			// First entry with that player ID, or null.
			return m_FriendList.Find(f => f.m_ID == playerID);
		}

		/// <summary>
		/// サポート選択用にフレンドとゲストのサポートキャラを1人1体ずつ並べる
		/// (titleがNone以外ならその作品のキャラのみ、サポート選択の絞り込みと並び替えに従う)
		/// </summary>
		public bool FilterFriendList(eTitleType title, long battlePartyMngID, ref List<FriendData> friendDataList, ref List<UserSupportData> supports)
		{
			NamedListDB namedListDB = GameSystem.Inst.DbMng.NamedListDB;
			UISettings settings = GameSystem.Inst.UISettings;
			List<(FriendData friend, UserSupportData support, int key)> found = new List<(FriendData, UserSupportData, int)>();
			foreach (FriendData friend in m_FriendList)
			{
				// Pending requests are skipped; only friends and guests are offered.
				if (friend.m_Type != FriendDefine.eType.Friend && friend.m_Type != FriendDefine.eType.Guest)
				{
					continue;
				}
				// Each friend adds at most one support: the first in list order that passes the
				// title, class, rarity and element filters.
				foreach (UserSupportData support in friend.m_UserSupportData)
				{
					CharacterListDB_Param param = CharacterListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaListDB, support.CharaID);
					if ((title == eTitleType.None || namedListDB.GetTitleType((eCharaNamedType)param.m_NamedType) == title)
						&& settings.GetFilterFlagWithAll(UISettings.eUsingType_Filter.SupportSelect, UISettings.eFilterCategory.Class, param.m_Class)
						&& settings.GetFilterFlagWithAll(UISettings.eUsingType_Filter.SupportSelect, UISettings.eFilterCategory.Rare, param.m_Rare)
						&& settings.GetFilterFlagWithAll(UISettings.eUsingType_Filter.SupportSelect, UISettings.eFilterCategory.Element, param.m_Element))
					{
						int value = settings.GetSortParamValue(UISettings.eUsingType_Sort.SupportSelect);
						// The key is cost when that sort is chosen; otherwise it is the stat at
						// the sort value's index in the character's computed stats.
						found.Add((friend, support, value == (int)UISettings.eSortValue_Support.Cost ? param.m_Cost : EditUtility.CalcCharaParam(support).ToIntsForCharaStatus()[value]));
						break;
					}
				}
			}
			// 並び順 0 は小さい順、1 は大きい順 (同じ値は一覧の順のまま)
			int order = settings.GetSortParamOrderType(UISettings.eUsingType_Sort.SupportSelect) == 1 ? -1 : 1;
			// OrderBy is stable. Keys 5, 3, 8 with descending order become -5, -3, -8 and come out
			// as 8, 5, 3.
			foreach (var f in found.OrderBy(f => f.key * order))
			{
				// Results are appended to the given lists rather than replacing them. The return
				// is true whenever friendDataList ends non-empty, earlier entries included.
				friendDataList.Add(f.friend);
				supports.Add(f.support);
			}
			return friendDataList.Count > 0;
		}

		/// <summary>
		/// サポートキャラの並びを入れ替える (先頭がリーダー)
		/// </summary>
		public void RefreshFriendSupportList()
		{
			foreach (FriendData friend in m_FriendList)
			{
				// Rotates by one: A, B, C becomes B, C, A and B is the new leader, so repeated
				// calls cycle through all of them.
				if (friend.m_UserSupportData.Count > 1)
				{
					UserSupportData first = friend.m_UserSupportData[0];
					friend.m_UserSupportData.RemoveAt(0);
					friend.m_UserSupportData.Add(first);
				}
				// No supports leaves the leader null.
				friend.m_LeaderCharaData = (friend.m_UserSupportData.Count > 0) ? friend.m_UserSupportData[0] : null;
			}
		}

		private static FriendData ToFriendData(FriendList src, FriendDefine.eType type)
		{
			FriendData data = new FriendData();
			data.m_MngFriendID = src.managedFriendId;
			data.m_ID = src.playerId;
			data.m_Name = src.name;
			data.m_Comment = src.comment;
			data.m_MyCode = src.myCode;
			data.m_Lv = src.level;
			data.m_LastLoginAt = src.lastLoginAt;
			data.m_Type = type;
			data.m_SupportPartyName = src.supportName;
			data.m_SupportLimit = src.supportLimit;
			// Null supportCharacters leaves an empty list and a null leader.
			if (src.supportCharacters != null)
			{
				foreach (SupportCharacter sc in src.supportCharacters)
				{
					UserSupportData support = new UserSupportData();
					support.MngID = sc.managedCharacterId;
					support.CharaID = sc.characterId;
					support.Lv = sc.level;
					// Max level is derived from the character ID and limit break.
					support.MaxLv = EditUtility.CalcMaxLvFromLimitBreak(sc.characterId, sc.levelBreak);
					support.Exp = sc.exp;
					support.LimitBreak = sc.levelBreak;
					support.UniqueSkillLv = sc.skillLevel1;
					// The second and third skill levels become the class skill levels.
					support.ClassSkillLvs = new int[] { sc.skillLevel2, sc.skillLevel3 };
					support.FriendShip = sc.namedLevel;
					support.WeaponID = sc.weaponId;
					support.WeaponLv = sc.weaponLevel;
					support.WeaponSkillLv = sc.weaponSkillLevel;
					data.m_UserSupportData.Add(support);
				}
			}
			data.m_LeaderCharaData = (data.m_UserSupportData.Count > 0) ? data.m_UserSupportData[0] : null;
			return data;
		}

		/// <summary>state 1:フレンド 0:申請中 (direction 1:自分から 2:相手から) それ以外:ゲスト</summary>
		private static FriendDefine.eType ToType(FriendList src)
		{
			if (src.state == 1)
			{
				return FriendDefine.eType.Friend;
			}
			if (src.state == 0)
			{
				return (src.direction == 1) ? FriendDefine.eType.SelfPropose : FriendDefine.eType.OpponentPropose;
			}
			return FriendDefine.eType.Guest;
		}

		//============================================================
		// 通信 (コールバックの引数はエラーならtrue)

		private static void Request(MeigewwwParam wwwParam)
		{
			// Queues the request and opens the connecting icon.
			NetworkQueueManager.Request(wwwParam);
			GameSystem.Inst.ConnectingIcon.Open();
		}

		private static bool IsError(CommonResponseTypes.CommonResponse response)
		{
			// A null response counts as an error without an error window; any other non-success
			// result shows one.
			if (response == null)
			{
				return true;
			}
			ResultCode result = response.GetResult();
			if (result != ResultCode.SUCCESS)
			{
				APIUtility.ShowErrorWindowOk(result.ToMessageString());
				return true;
			}
			return false;
		}

		public void Request_GetAll(FriendDefine.eGetAllType type, Action<bool> callback)
		{
			Request(FriendRequest.GetAll((type == FriendDefine.eGetAllType.Both) ? 0 : 2, (MeigewwwParam wwwParam) =>
			{
				FriendResponseTypes.GetAll response = FriendResponse.GetAll(wwwParam);
				bool isError = IsError(response);
				if (!isError)
				{
					// On success the list is rebuilt, friends then guests, and entries from the
					// guest list are always typed Guest. On error the old list stays.
					m_FriendList.Clear();
					if (response.friends != null)
					{
						foreach (FriendList f in response.friends)
						{
							m_FriendList.Add(ToFriendData(f, ToType(f)));
						}
					}
					if (response.guests != null)
					{
						foreach (FriendList f in response.guests)
						{
							m_FriendList.Add(ToFriendData(f, FriendDefine.eType.Guest));
						}
					}
				}
				callback.Call(isError);
			}));
		}

		public void Request_Search(string myCode, Action<bool> callback)
		{
			Request(FriendRequest.Search(myCode, (MeigewwwParam wwwParam) =>
			{
				FriendResponseTypes.Search response = FriendResponse.Search(wwwParam);
				// A missing friend counts as an error, and either way the previous search result
				// is replaced.
				bool isError = IsError(response) || response.friend == null;
				SearchedFriendData = isError ? null : ToFriendData(response.friend, ToType(response.friend));
				callback.Call(isError);
			}));
		}

		public void Request_Propose(long playerID, Action<bool> callback)
		{
			Request(FriendRequest.Propose(playerID, (MeigewwwParam wwwParam) =>
			{
				FriendResponseTypes.Propose response = FriendResponse.Propose(wwwParam);
				bool isError = IsError(response);
				if (!isError)
				{
					// An entry already in the list is updated in place and becomes SelfPropose
					// with the new managed ID. With no entry, the callback still reports success.
					FriendData data = GetFriendData(playerID);
					// 検索で見つけた相手への申請はリストに加える
					if (data == null && SearchedFriendData != null && SearchedFriendData.m_ID == playerID)
					{
						data = SearchedFriendData;
						m_FriendList.Add(data);
					}
					if (data != null)
					{
						data.m_MngFriendID = response.managedFriendId;
						data.m_Type = FriendDefine.eType.SelfPropose;
					}
				}
				callback.Call(isError);
			}));
		}

		public void Request_Accept(long mngFriendID, Action<bool> callback)
		{
			Request(FriendRequest.Accept(mngFriendID, (MeigewwwParam wwwParam) =>
			{
				bool isError = IsError(FriendResponse.Accept(wwwParam));
				if (!isError)
				{
					// Matched by managed relation ID; an entry not in the list changes nothing.
					FriendData data = m_FriendList.Find(f => f.m_MngFriendID == mngFriendID);
					if (data != null)
					{
						data.m_Type = FriendDefine.eType.Friend;
					}
				}
				callback.Call(isError);
			}));
		}

		public void Request_Refuse(long mngFriendID, Action<bool> callback)
		{
			// Refuse, cancel and terminate all end by removing the relation on success.
			Request(FriendRequest.Refuse(mngFriendID, (MeigewwwParam wwwParam) => OnResponse_Remove(IsError(FriendResponse.Refuse(wwwParam)), mngFriendID, callback)));
		}

		public void Request_Cancel(long mngFriendID, Action<bool> callback)
		{
			Request(FriendRequest.Cancel(mngFriendID, (MeigewwwParam wwwParam) => OnResponse_Remove(IsError(FriendResponse.Cancel(wwwParam)), mngFriendID, callback)));
		}

		public void Request_Terminate(long mngFriendID, Action<bool> callback)
		{
			Request(FriendRequest.Terminate(mngFriendID, (MeigewwwParam wwwParam) => OnResponse_Remove(IsError(FriendResponse.Terminate(wwwParam)), mngFriendID, callback)));
		}

		private void OnResponse_Remove(bool isError, long mngFriendID, Action<bool> callback)
		{
			if (!isError)
			{
				// Removes every entry with that managed ID; on error the list is left untouched.
				m_FriendList.RemoveAll(f => f.m_MngFriendID == mngFriendID);
			}
			callback.Call(isError);
		}
	}
}
