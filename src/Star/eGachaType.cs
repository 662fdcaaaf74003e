namespace Star
{
	/// <summary>
	/// ガチャの種類.
	/// </summary>
	public enum eGachaType
	{
		// 召喚.
		Summon = 1,

		// ピックアップ召喚.
		Pickup = 2,

		// 友情讃歌.
		Won = 3,

		// 無償石召喚.
		UGem = 4,
	}
}
