namespace Star
{
	public enum eItemListType
	{
		MAGIC_STONE = 7,	// スタミナ回復アイテム: eItemType.Stamina と同じ値
	}
}
