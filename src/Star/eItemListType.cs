namespace Star
{
	public enum eItemListType
	{
		MAGIC_STONE = 2,
	}
}
