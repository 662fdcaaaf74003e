namespace WWWTypes
{
	/// <summary>
	/// ルームオブジェクト
	/// </summary>
	public class RoomObject
	{
		public int id;
	}
}
