/*
 * Marks the managed party branch; it only passes the controller type to
 * EquipWeaponPartyController.
 */
using UnityEngine;

namespace Star
{
	public class EquipWeaponManagedPartyController : EquipWeaponPartyController
	{
		public EquipWeaponManagedPartyController(eCharacterDataControllerType memberType) : base (memberType)
		{
		}
	}
}
