/*
 * Only None is declared, with the value -1.
 */
namespace Star
{
	public enum eTipsCategory
	{
		None = -1,
	}
}
