/*
 * Its only value takes its number from TownUtility.POINT_CONTENT.
 */
namespace Star
{
	/// <summary>キャラが通う建物のビルドポイント種別(TownUtility.GetPointToBuildType)</summary>
	public enum eBuildCategory
	{
		ChrSchedule = TownUtility.POINT_CONTENT,
	}
}
