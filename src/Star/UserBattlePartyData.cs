/*
 * Holds one battle party as parallel character and weapon ID arrays indexed by slot, where -1
 * marks an empty slot. The getters and setters index those arrays directly, so an index outside
 * them throws.
 */
using System;
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// バトル編成1組 (WWWTypes.PlayerBattleParty から). 空き枠は -1.
	/// </summary>
	[Serializable]
	public class UserBattlePartyData
	{
		public const int PARTY_MEMBER_NUM = 5;

		public long MngID;
		public string PartyName;
		public long[] CharaMngIDs;
		public long[] WeaponMngIDs;

		/// <summary>
		/// Fills all five slots of both arrays with -1, so a new party starts empty rather than
		/// holding ID 0.
		/// </summary>
		public UserBattlePartyData()
		{
			CharaMngIDs = new long[PARTY_MEMBER_NUM];
			WeaponMngIDs = new long[PARTY_MEMBER_NUM];
			for (int i = 0; i < PARTY_MEMBER_NUM; i++)
			{
				CharaMngIDs[i] = -1;
				WeaponMngIDs[i] = -1;
			}
		}

		/// <summary>
		/// Follows the array actually held, so replacing CharaMngIDs with an array of another
		/// length changes the count.
		/// </summary>
		public int GetSlotNum()
		{
			return CharaMngIDs.Length;
		}

		public long GetMemberAt(int index)
		{
			return CharaMngIDs[index];
		}

		public void SetMemberAt(int index, long charaMngID)
		{
			CharaMngIDs[index] = charaMngID;
		}

		public void EmptyMemberAt(int index)
		{
			CharaMngIDs[index] = -1;
		}

		public long GetWeaponAt(int index)
		{
			return WeaponMngIDs[index];
		}

		public void SetWeaponAt(int index, long weaponMngID)
		{
			WeaponMngIDs[index] = weaponMngID;
		}

		public void EmptyWeaponAt(int index)
		{
			WeaponMngIDs[index] = -1;
		}

		// 枠の番号. 居なければ -1.
		public int GetMemberIdx(long charaMngID)
		{
			// Array.IndexOf gives the first matching slot or -1. Searching for -1 finds the first
			// empty slot.
			return Array.IndexOf(CharaMngIDs, charaMngID);
		}

		// 空きを除いたメンバー.
		public List<long> GetAvailableMemberMngIDs()
		{
			List<long> list = new List<long>();
			// Keeps slot order, so slots [3, -1, 7, -1, -1] give [3, 7].
			for (int i = 0; i < CharaMngIDs.Length; i++)
			{
				if (CharaMngIDs[i] != -1)
				{
					list.Add(CharaMngIDs[i]);
				}
			}
			return list;
		}
	}
}
