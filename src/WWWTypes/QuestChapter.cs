/*
 * Chapter with difficulty, name and an array of quest IDs.
 */
namespace WWWTypes
{
	/// <summary>
	/// クエストチャプター
	/// </summary>
	public class QuestChapter
	{
		public int id;
		public int difficulty;
		public string name;
		public int[] questIds;
	}
}
