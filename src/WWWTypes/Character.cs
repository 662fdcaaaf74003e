namespace WWWTypes
{
	/// <summary>
	/// キャラクター
	/// </summary>
	public class Character
	{
		public int id;
	}
}
