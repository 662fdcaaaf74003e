/*
 * One placed object; WWWComUtil casts dir to CharacterDefine.eDir when it builds placements.
 */
namespace WWWTypes
{
	/// <summary>
	/// ルーム配置
	/// </summary>
	public class PlayerRoomArrangement
	{
		public long managedRoomObjectId;
		public int roomObjectId;
		public int roomNo;
		public int x;
		public int y;
		public int dir;
	}
}
