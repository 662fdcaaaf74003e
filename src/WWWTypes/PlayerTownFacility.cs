/*
 * Owned facility record whose openState is a plain int, while UserTownObjectData keeps its open
 * state as eOpenState; both times are long.
 */
namespace WWWTypes
{
	/// <summary>
	/// 所持施設
	/// </summary>
	public class PlayerTownFacility
	{
		public long managedTownFacilityId;
		public int facilityId;
		public int buildPointIndex;
		public int level;
		public int openState;
		public long actionTime;
		public long buildTime;
	}
}
