/*
 * None is 0, and the two age ranges are 1 and 2.
 */
namespace Star
{
	public enum eAgeType
	{
		None = 0,
		Age15,
		Age16_19,
	}
}
