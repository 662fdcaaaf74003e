namespace QuestRequestTypes
{

	/// <summary>
	/// Getall用引数
	/// </summary>
	public class Getall
	{
		/// <summary>
		/// クエスト種別
		/// </summary>
		public int type;
	}
}
