namespace CharacterRequestTypes
{

	/// <summary>
	/// Getall用引数
	/// </summary>
	public class Getall
	{
	}

	/// <summary>
	/// Get用引数
	/// </summary>
	public class Get
	{
		/// <summary>
		/// キャラクターID
		/// </summary>
		public string characterId;
	}
}
