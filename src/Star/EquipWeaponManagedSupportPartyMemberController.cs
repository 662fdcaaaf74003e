/*
 * Support party member that reads its character and weapon from the user's stored support party at
 * a given party and slot index.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// サポートパーティに組み込まれているキャラクター
	/// </summary>
	public class EquipWeaponManagedSupportPartyMemberController : EquipWeaponManagedPartyMemberControllerExGen<EquipWeaponManagedSupportPartyMemberController>
	{
		public EquipWeaponManagedSupportPartyMemberController() : base(eCharacterDataControllerType.ManagedSupportParty)
		{
		}

		protected override CharacterDataWrapperBase GetManagedCharacterDataFromGlobal(int in_partyIndex, int in_partySlotIndex)
		{
			UserCharacterData ucd = EditUtility.GetSupportPartyUserCharacterData(in_partyIndex, in_partySlotIndex);
			if (ucd == null) {
				// An empty slot below the unlock limit is Empty, otherwise Locked; with
				// SupportLimit 5, an empty slot 3 gives Empty and slot 6 gives Locked.
				if( in_partySlotIndex < GameSystem.Inst.UserDataMng.UserData.SupportLimit) {
					return new CharacterDataEmpty();
				}
				else
				{
					return new CharacterDataLocked();
				}
			}
			return new UserCharacterDataWrapper(ucd);
		}

		protected override UserWeaponData GetManagedWeaponDataFromGlobal(int in_partyIndex, int in_partySlotIndex)
		{
			return EditUtility.GetSupportPartyUserWeaponData(in_partyIndex, in_partySlotIndex);
		}
	}
}
