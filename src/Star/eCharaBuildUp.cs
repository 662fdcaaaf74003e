/*
 * Three values: Add is 0, Del is 1 and ChangeRoom is 2.
 */
namespace Star
{
	public enum eCharaBuildUp
	{
		Add,
		Del,
		ChangeRoom,
	}
}
