/*
 * Only Non, 0, is declared; WWWComUtil.DefaultFriendRoom keeps only rows with this value.
 */
namespace Star
{
	public enum eDefCheckUpType
	{
		Non = 0,
	}
}
