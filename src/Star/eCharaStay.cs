/*
 * Five stay places numbered 0 to 4, Room first and Menu last.
 */
namespace Star
{
	public enum eCharaStay
	{
		Room,
		Sleep,
		Content,
		Buf,
		Menu,
	}
}
