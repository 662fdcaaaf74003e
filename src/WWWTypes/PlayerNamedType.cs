/*
 * Data-only record with a managed ID, named type, level and long experience.
 */
namespace WWWTypes
{
	/// <summary>
	/// キャラ名前付きタイプ(友好度)
	/// </summary>
	public class PlayerNamedType
	{
		public long managedNamedTypeId;
		public int namedType;
		public int level;
		public long exp;
	}
}
