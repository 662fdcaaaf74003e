/*
 * Three room mission functions numbered 0 to 2.
 */
namespace Star
{
	public enum eXlsMissionRoomFuncType
	{
		ObjectSet = 0,
		ObjectRemove,
		CharaTouch,
	}
}
