/*
 * Categories 0 to 6 are followed by Num at 7. The names after Num reuse earlier values, so they
 * add no new numbers and switch cases on them collide with the originals.
 */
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
		// 建築ポイントの種別ごとに置ける区分の別名(UserTownUtil.CheckPointToBuilding): バッファポイントは生産・バフ施設、
		// メニューポイントはメニュー施設、エリアポイントはエリア、コンテンツポイントはエリア(建てたエリアはその中身としてそこに置かれる:
		// FieldBuildMap.AddTownBuildInMakeID)
		SPOT = Item,
		ACTION = Money,
		PERSHER_BODY = Area,
		BUILD_WAKU = Menu,
		IREGULAR = Buf,
		MUSIUM = Area,
	}
}
