/*
 * Two side positions: Left is 0 and Right is 1.
 */
namespace Star
{
	public enum eADVSidePosition
	{
		Left,
		Right,
	}
}
