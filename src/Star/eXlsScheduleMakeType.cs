/*
 * Three make types: Fix is 0, Free 1 and Derive 2.
 */
namespace Star
{
	public enum eXlsScheduleMakeType
	{
		Fix = 0,
		Free,
		Derive,
	}
}
