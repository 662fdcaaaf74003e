/*
 * Handles the day/night switch by rebuilding all of the town's objects in one step.
 */
namespace Star
{
	/// <summary>
	/// 昼夜の切替で町のモデルを作り直す
	/// </summary>
	public static class TownBuildCrossFade
	{
		public static void CreateFade(TownBuilder pbuilder)
		{
			pbuilder.RebuildObject();
		}
	}
}
