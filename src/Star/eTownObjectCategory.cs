namespace Star
{
	public enum eTownObjectCategory
	{
		Room = 0,
		Item,
		Money,
		Buf,
		Area,
		Menu,
		Contents,
		Num,
		SPOT,
		ACTION,
		PERSHER_BODY,
		BUILD_WAKU,
		IREGULAR,
		MUSIUM,
	}
}
