/*
 * Eight edit mission functions numbered 0 to 7 in declaration order.
 */
namespace Star
{
	public enum eXlsMissionEditFuncType
	{
		BattlePartyEdit = 0,
		SupportPartyEdit,
		CharaStorength,
		CharaLimitBreak,
		CharaEvelution,
		WeaponEquipment,
		WeaponMake,
		WeaponStorength,
	}
}
