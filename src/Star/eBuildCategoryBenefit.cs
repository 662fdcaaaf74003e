/*
 * Its only value takes its number from TownUtility.POINT_BUF.
 */
namespace Star
{
	/// <summary>町に効果をもたらす建物のビルドポイント種別(TownUtility.GetPointToBuildType)</summary>
	public enum eBuildCategoryBenefit
	{
		TownSchedule = TownUtility.POINT_BUF,
	}
}
