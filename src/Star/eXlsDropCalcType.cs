/*
 * Three drop calculation kinds: normal is 0, build 1 and chara 2.
 */
namespace Star
{
	public enum eXlsDropCalcType
	{
		normal = 0,
		build,
		chara,
	}
}
