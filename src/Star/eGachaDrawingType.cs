namespace Star
{
	/// <summary>
	/// ガチャの抽選パターン.
	/// </summary>
	public enum eGachaDrawingType
	{
		/// <summary>
		/// Values start at 1, so a zero read from data matches no draw pattern.
		/// </summary>
		UGem1 = 1,      // 無償石ガチャ1回.
		Gem1 = 2,       // 有償石ガチャ1回.
		Gem10 = 3,      // 有償石ガチャ10回.
		Item = 4,       // アイテムガチャ1回.
	}
}
