namespace WWWTypes
{
	/// <summary>
	/// 所持ルームオブジェクト
	/// </summary>
	public class PlayerRoomObject
	{
		public long managedRoomObjectId;
		public int roomObjectId;
	}
}
