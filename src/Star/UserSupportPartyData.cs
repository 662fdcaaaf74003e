/*
 * One support party, with an active flag that UserDataManager.GetActivateSupportPartyIndex reads.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// サポート編成1組 (WWWTypes.PlayerSupport から). 空き枠は -1.
	/// </summary>
	public class UserSupportPartyData
	{
		public long MngID;
		public string PartyName;
		public bool IsActive;
		/// <summary>
		/// Starts empty, unlike the battle party's prefilled arrays, so the indexed getters and
		/// setters throw until entries exist.
		/// </summary>
		public List<long> CharaMngIDs = new List<long>();
		public List<long> WeaponMngIDs = new List<long>();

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
	}
}
