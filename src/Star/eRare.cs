/*
 * Rarity steps where Star1 is 0, so the star count is the value plus one; None is -1 and Num is 5.
 */
namespace Star
{
	/// <summary>
	/// 武器や、キャラクターのレアリティ.
	/// </summary>
	public enum eRare
	{
		None = -1,

		Star1 = 0,		// ★.
		Star2 = 1,		// ★★.
		Star3 = 2,      // ★★★.
		Star4 = 3,      // ★★★★.
		Star5 = 4,      // ★★★★★.
		Num = 5
	}
}
