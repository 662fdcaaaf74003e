/*
 * RoomAdd is the only value and is set to 1, so 0 is unnamed.
 */
namespace Star
{
	public enum eXlsTownUseResourceType
	{
		RoomAdd = 1,
	}
}
