/*
 * One room; WWWComUtil enters it under groupId and treats active equal to 1 as the selected room.
 */
namespace WWWTypes
{
	/// <summary>
	/// ルーム
	/// </summary>
	public class PlayerRoom
	{
		public long managedRoomId;
		public int floorId;
		public int groupId;
		public int active;
		public PlayerRoomArrangement[] arrangeData;
	}
}
