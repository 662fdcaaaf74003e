namespace QuestChapterRequestTypes
{

	/// <summary>
	/// Get用引数
	/// </summary>
	public class Get
	{
		/// <summary>
		/// クエストチャプターID
		/// </summary>
		public string chapterId;
	}

	/// <summary>
	/// GetAll用引数
	/// </summary>
	public class GetAll
	{
	}
}
