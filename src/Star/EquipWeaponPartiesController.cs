/*
 * Base for the party sets. Subclasses fill parties in their setup, which must run before
 * HowManyParties or GetParty read it.
 */
namespace Star
{
	/// <summary>
	/// 編成画面に並べるパーティ群.
	/// </summary>
	public abstract class EquipWeaponPartiesController
	{
		protected EquipWeaponPartyController[] parties;

		public int HowManyParties()
		{
			return parties.Length;
		}

		public EquipWeaponPartyController GetParty(int index)
		{
			return parties[index];
		}

		/// <summary>
		/// 1パーティに並べる枠の数.
		/// </summary>
		public abstract int HowManyPartyMemberAll();

		/// <summary>
		/// そのうち編成できる枠の数.
		/// </summary>
		public abstract int HowManyPartyMemberEnable();
	}
}
