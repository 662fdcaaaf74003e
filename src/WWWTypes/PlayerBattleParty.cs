/*
 * A named battle party holding arrays of managed character and weapon IDs.
 */
namespace WWWTypes
{
	/// <summary>
	/// バトルパーティ
	/// </summary>
	public class PlayerBattleParty
	{
		public long managedBattlePartyId;
		public string name;
		public long[] managedCharacterIds;
		public long[] managedWeaponIds;
	}
}
