/*
 * Public-field record naming a facility by a long managed ID; no logic.
 */
namespace WWWTypes
{
	/// <summary>
	/// 施設の配置状態
	/// </summary>
	public class TownFacilitySetState
	{
		public long managedTownFacilityId;
		public int buildPointIndex;
		public int openState;
		public long buildTime;
		public int actionNo;
	}
}
