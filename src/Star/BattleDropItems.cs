namespace Star
{
	// 1ウェーブ分のドロップ予定. Items は参加位置(Join_1..3)順.
	[System.Serializable]
	public class BattleDropItems
	{
		public BattleDropItem[] Items;
	}
}
