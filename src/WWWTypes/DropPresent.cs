/*
 * Data-only dropped item: an item number, a long time and a float magnification.
 */
namespace WWWTypes
{
	/// <summary>
	/// タッチアイテムのドロップ
	/// </summary>
	public class DropPresent
	{
		public int itemNo;
		public long presentAt;
		public float magnification;
	}
}
