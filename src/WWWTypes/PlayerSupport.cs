/*
 * Support party with a name, an integer active field, and character and weapon ID arrays.
 */
namespace WWWTypes
{
	/// <summary>
	/// サポートパーティ
	/// </summary>
	public class PlayerSupport
	{
		public long managedSupportId;
		public string name;
		public int active;
		public long[] managedCharacterIds;
		public long[] managedWeaponIds;
	}
}
