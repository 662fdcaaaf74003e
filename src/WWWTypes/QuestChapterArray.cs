/*
 * Has exactly the same fields as QuestChapter, in the same order.
 */
namespace WWWTypes
{
	/// <summary>
	/// クエストチャプター
	/// </summary>
	public class QuestChapterArray
	{
		public int id;
		public int difficulty;
		public string name;
		public int[] questIds;
	}
}
