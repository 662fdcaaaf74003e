namespace Star
{
	public enum eTownObjectType
	{
		CHARA_MODEL,
		BUILD_ITEM_POP,
		GET_ITEM,
	}
}
