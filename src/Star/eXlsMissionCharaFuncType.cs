/*
 * A single character mission function, numbered 0.
 */
namespace Star
{
	public enum eXlsMissionCharaFuncType
	{
		Fridness = 0,
	}
}
