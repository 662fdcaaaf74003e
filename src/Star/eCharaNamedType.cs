/*
 * Only None is declared here, with the value -1.
 */
namespace Star
{
	public enum eCharaNamedType
	{
		None = -1,
	}
}
