/*
 * Four tags numbered 0 to 3, from S to C.
 */
namespace Star
{
	public enum eXlsScheduleMakeTag
	{
		S = 0,
		A,
		B,
		C,
	}
}
