/*
 * Six town mission functions numbered 0 to 5.
 */
namespace Star
{
	public enum eXlsMissionTownFuncType
	{
		Building = 0,
		BufBuild,
		ContentBuild,
		Move,
		Remove,
		CharaTouchItem,
	}
}
