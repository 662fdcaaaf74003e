/*
 * Three values, set explicitly to 0, 1 and 2.
 */
namespace Star
{
	/// <summary>町のオブジェクトキャッシュ(TownObjectDatabase)の番号</summary>
	public enum eTownObjectType
	{
		CHARA_MODEL = 0,
		BUILD_ITEM_POP = 1,
		GET_ITEM = 2,
	}
}
