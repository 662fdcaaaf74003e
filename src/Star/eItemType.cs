namespace Star
{
	/// <summary>
	/// アイテムの種類.
	/// </summary>
	public enum eItemType
	{
		/// <summary>
		/// レベルアップ.
		/// </summary>
		Upgrade = 0,

		/// <summary>
		/// 進化.
		/// </summary>
		Evolution = 1,

		/// <summary>
		/// 限界突破.
		/// </summary>
		LimitBreak = 2,

		/// <summary>
		/// 武器の作成.
		/// </summary>
		Weapon = 3,

		/// <summary>
		/// クエスト開始キー.
		/// </summary>
		QuestKey = 4,

		/// <summary>
		/// ガチャチケット.
		/// </summary>
		GachaTicket = 5,

		/// <summary>
		/// 交換専用品.
		/// </summary>
		TradeItem = 6,

		/// <summary>
		/// スタミナドリンク.
		/// </summary>
		Stamina = 7,

		/// <summary>
		/// 交換の素材.
		/// </summary>
		MaterialDispatch = 8,

		/// <summary>
		/// トレーニング用.
		/// </summary>
		TrainingItem = 9,
	}
}
