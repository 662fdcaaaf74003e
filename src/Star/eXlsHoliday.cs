/*
 * Only None is declared, with the value 0.
 */
namespace Star
{
	public enum eXlsHoliday
	{
		None = 0,
	}
}
