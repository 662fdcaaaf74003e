namespace WWWTypes
{
	/// <summary>
	/// ガチャ結果
	/// </summary>
	public class GachaResult
	{
		public int characterId;
		public int itemId;
		public int itemAmount;
	}
}
