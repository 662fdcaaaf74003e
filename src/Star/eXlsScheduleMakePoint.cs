/*
 * It has the same five names as eCharaStay but in a different order, so the same name has a
 * different number.
 */
namespace Star
{
	public enum eXlsScheduleMakePoint
	{
		Room = 0,
		Buf,
		Content,
		Menu,
		Sleep,
	}
}
