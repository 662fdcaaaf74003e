/*
 * The same ID arrays as PlayerBattleParty, without the name field.
 */
namespace WWWTypes
{
	/// <summary>
	/// バトルパーティ編成(送信用)
	/// </summary>
	public class PlayerBattlePartyMember
	{
		public long managedBattlePartyId;
		public long[] managedCharacterIds;
		public long[] managedWeaponIds;
	}
}
