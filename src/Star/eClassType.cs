/*
 * None is -1 and the five classes are 0 to 4; Num and MAX are both 5.
 */
namespace Star
{
	public enum eClassType
	{
		None = -1,
		Fighter = 0,
		Magician,
		Priest,
		Knight,
		Alchemist,
		Num,
		MAX = Num,
	}
}
