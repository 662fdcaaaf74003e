/*
 * Member of a managed battle party that fills its two data hooks from the user's stored battle
 * party at a given party and slot index. A slot with no character becomes an Empty wrapper instead
 * of null, so the character getters have a wrapper to read even for a vacant slot.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// バトル用パーティに組み込まれているキャラクター
	/// </summary>
	public class EquipWeaponManagedBattlePartyMemberController : EquipWeaponManagedPartyMemberControllerExGen<EquipWeaponManagedBattlePartyMemberController>
	{
		public EquipWeaponManagedBattlePartyMemberController() : base(eCharacterDataControllerType.ManagedBattleParty)
		{
		}

		protected override CharacterDataWrapperBase GetManagedCharacterDataFromGlobal(int in_partyIndex, int in_partySlotIndex)
		{
			UserCharacterData ucd = EditUtility.GetBattlePartyUserCharacterData(in_partyIndex, in_partySlotIndex);
			if (ucd == null) {
				return new CharacterDataEmpty();
			}
			return new UserCharacterDataWrapper(ucd);
		}

		protected override UserWeaponData GetManagedWeaponDataFromGlobal(int in_partyIndex, int in_partySlotIndex)
		{
			return EditUtility.GetBattlePartyUserWeaponData(in_partyIndex, in_partySlotIndex);
		}
	}
}
