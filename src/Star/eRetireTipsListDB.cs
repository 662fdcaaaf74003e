/*
 * Retire tip kinds numbered 0 to 6; Max is 7, the count of entries.
 */
namespace Star
{
	/// <summary>
	/// ティップス種別.
	/// </summary>
	public enum eRetireTipsListDB
	{
		Retire_000 = 0,
		Retire_001 = 1,
		Retire_002 = 2,
		Retire_003 = 3,
		Retire_004 = 4,
		Retire_005 = 5,
		Retire_006 = 6,

		Max = 7,
	}
}
