namespace Star
{
	/// <summary>
	/// プレゼントボックスの商品種類.
	/// </summary>
	public enum ePresentType
	{
		/// <summary>
		/// Zero means nothing to give. The real present types start at 1.
		/// </summary>
		None = 0,

		/// <summary>
		/// These values follow in declaration order, so a new type must be added at the end to keep
		/// stored values valid.
		/// </summary>
		Chara,                  // キャラ.
		Item,                   // アイテム.
		Weapon,                 // 武器.
		TownFacility,           // タウン施設.
		RoomObject,             // 部屋オブジェクト.
		MasterOrb,              // マスターオーブ.
		KRRPoint,              // KRRポイント.
		Gold,                   // 所持Gold.
		UnlimitedGem,           // 無償石.
		/// <summary>
		/// Limited and unlimited gems are separate present types.
		/// </summary>
		LimitedGem,             // 有償石.
	}
}
