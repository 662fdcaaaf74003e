/*
 * Holds all server-sent player data as lists and objects created once in the constructor, so no
 * property is ever null. Setters are private, but the lists themselves are shared and mutable.
 * Lookups scan linearly and return the first match, with null, 0 or -1 for a miss. Update has to
 * run each frame for stamina to advance.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// サーバから受け取ったプレイヤーの所持データ. APIUtility.wwwToUserData が書き、各画面が読む.
	/// 部屋の内装とフィールドのキャラクターは UserDataManager.RoomObject.cs.
	/// </summary>
	public partial class UserDataManager
	{
		public UserData UserData { get; private set; }
		public List<UserCharacterData> UserCharaDatas { get; private set; }
		public List<UserNamedData> UserNamedDatas { get; private set; }
		public List<UserItemData> UserItemDatas { get; private set; }
		public List<UserWeaponData> UserWeaponDatas { get; private set; }
		public List<UserMasterOrbData> UserMasterOrbDatas { get; private set; }
		public List<UserBattlePartyData> UserBattlePartyDatas { get; private set; }
		public List<UserSupportPartyData> UserSupportPartyDatas { get; private set; }
		public UserTownData UserTownData { get; private set; }
		public List<UserTownObjectData> UserTownObjDatas { get; private set; }
		public UserRoomListData UserRoomListData { get; private set; }
		public UserAdvData UserAdvData { get; private set; }

		public int NoticeFriendCount { get; set; }
		public int NoticePresentCount { get; set; }
		public int NoticeMissionCount { get; set; }

		/// <summary>
		/// Every collection starts empty rather than null, so lookups on a fresh manager return
		/// their miss values instead of throwing.
		/// </summary>
		public UserDataManager()
		{
			UserData = new UserData();
			UserCharaDatas = new List<UserCharacterData>();
			UserNamedDatas = new List<UserNamedData>();
			UserItemDatas = new List<UserItemData>();
			UserWeaponDatas = new List<UserWeaponData>();
			UserMasterOrbDatas = new List<UserMasterOrbData>();
			UserBattlePartyDatas = new List<UserBattlePartyData>();
			UserSupportPartyDatas = new List<UserSupportPartyData>();
			UserTownData = new UserTownData();
			UserTownObjDatas = new List<UserTownObjectData>();
			UserRoomListData = new UserRoomListData();
			UserAdvData = new UserAdvData();
		}

		/// <summary>
		/// Forwards to stamina, which reads Time.deltaTime, so calling this more or less than once
		/// per frame changes how fast stamina refills.
		/// </summary>
		public void Update()
		{
			UserData.Stamina.Update();
		}

		// 読み込むものは無いので作った時から使える (サインアップ前でも GameSystem を待たせない).
		public bool IsAvailable()
		{
			return true;
		}

		public UserCharacterData GetUserCharaData(long mngID)
		{
			// Matches on MngID and returns the first hit, so an entry with a duplicate ID hides
			// any later one.
			for (int i = 0; i < UserCharaDatas.Count; i++)
			{
				if (UserCharaDatas[i].MngID == mngID)
				{
					return UserCharaDatas[i];
				}
			}
			return null;
		}

		public List<UserCharacterData> GetUserCharaDatas(List<long> mngIDs)
		{
			List<UserCharacterData> list = new List<UserCharacterData>();
			// IDs with no match are skipped, so the result can be shorter: [5, 99, 7] with 99
			// unknown gives the data for 5 and 7, in input order.
			for (int i = 0; i < mngIDs.Count; i++)
			{
				UserCharacterData data = GetUserCharaData(mngIDs[i]);
				if (data != null)
				{
					list.Add(data);
				}
			}
			return list;
		}

		public UserWeaponData GetUserWpnData(long mngID)
		{
			for (int i = 0; i < UserWeaponDatas.Count; i++)
			{
				if (UserWeaponDatas[i].MngID == mngID)
				{
					return UserWeaponDatas[i];
				}
			}
			return null;
		}

		public UserNamedData GetUserNamedData(eCharaNamedType namedType)
		{
			for (int i = 0; i < UserNamedDatas.Count; i++)
			{
				if (UserNamedDatas[i].NamedType == namedType)
				{
					return UserNamedDatas[i];
				}
			}
			return null;
		}

		public UserBattlePartyData GetUserBattlePartyData(long mngID)
		{
			for (int i = 0; i < UserBattlePartyDatas.Count; i++)
			{
				if (UserBattlePartyDatas[i].MngID == mngID)
				{
					return UserBattlePartyDatas[i];
				}
			}
			return null;
		}

		public int GetItemNum(int itemID)
		{
			// A missing item reads as 0 held, the same as an entry whose ItemNum is 0.
			for (int i = 0; i < UserItemDatas.Count; i++)
			{
				if (UserItemDatas[i].ItemID == itemID)
				{
					return UserItemDatas[i].ItemNum;
				}
			}
			return 0;
		}

		public UserMasterOrbData GetUserMasterOrbData(long mngID)
		{
			for (int i = 0; i < UserMasterOrbDatas.Count; i++)
			{
				if (UserMasterOrbDatas[i].MngID == mngID)
				{
					return UserMasterOrbDatas[i];
				}
			}
			return null;
		}

		public UserMasterOrbData GetEquipUserMasterOrbData()
		{
			// Returns the first orb with IsEquip set; any later equipped orb is ignored.
			for (int i = 0; i < UserMasterOrbDatas.Count; i++)
			{
				if (UserMasterOrbDatas[i].IsEquip)
				{
					return UserMasterOrbDatas[i];
				}
			}
			return null;
		}

		public long GetEquipUserMasterOrbMngID()
		{
			UserMasterOrbData data = GetEquipUserMasterOrbData();
			// -1 when no orb is equipped.
			return data != null ? data.MngID : -1;
		}

		// 有効なサポート編成の番号. 無ければ0.
		public int GetActivateSupportPartyIndex()
		{
			// 0 comes back both when the first party is active and when none is, even for an empty
			// list, so code that indexes with it must check the count.
			for (int i = 0; i < UserSupportPartyDatas.Count; i++)
			{
				if (UserSupportPartyDatas[i].IsActive)
				{
					return i;
				}
			}
			return 0;
		}
	}
}
