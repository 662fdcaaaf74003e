namespace WWWTypes
{
	/// <summary>
	/// プレイヤーのクエスト
	/// </summary>
	public class PlayerQuest
	{
		public Quest quest;
		public int clearRank;
	}
}
