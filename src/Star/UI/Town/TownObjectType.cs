/*
 * Building-list categories whose values are taken straight from eTownObjectCategory, so casting
 * between the two enums keeps the category.
 */
namespace Star.UI.Town
{
	/// <summary>建物一覧で見る施設の区分(TownObjectListDB_Param.m_Category, eTownObjectCategoryと同じ番号)</summary>
	public enum TownObjectType
	{
		Castle = eTownObjectCategory.Room,
		Ore = eTownObjectCategory.Item,
		Gold = eTownObjectCategory.Money,
		Buff = eTownObjectCategory.Buf,
		Area = eTownObjectCategory.Area,
	}
}
