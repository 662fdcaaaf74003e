/*
 * Gives the bedding category number as a plain int constant, for integer comparisons.
 */
namespace Star
{
	/// <summary>部屋のオブジェクト区分の番号(eRoomObjectCategoryの値)</summary>
	public static class RoomObjectCategory
	{
		public const int Bed = (int)eRoomObjectCategory.Bedding;
	}
}
