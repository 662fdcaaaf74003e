/*
 * Adds SetupEx, which runs the ordinary Setup and returns the same object typed as the concrete
 * subclass so that calls can chain.
 */
using UnityEngine;

namespace Star {
	/// <summary>
	/// パーティにいるキャラデータ
	/// 拡張型パターン
	/// </summary>
	public abstract class EquipWeaponManagedPartyMemberControllerExGen<ThisType> : EquipWeaponManagedPartyMemberController where ThisType : EquipWeaponManagedPartyMemberControllerExGen<ThisType> {
		public EquipWeaponManagedPartyMemberControllerExGen(eCharacterDataControllerType in_type) : base( in_type) {
		}

		public ThisType SetupEx(int in_partyIndex, int in_partySlotIndex)
		{
			Setup(in_partyIndex, in_partySlotIndex);
			return this as ThisType;
		}
	}
}
