/*
 * Mutable record with public fields only; it holds values and runs no code or checks.
 */
namespace WWWTypes
{
	/// <summary>
	/// 施設の購入状態
	/// </summary>
	public class TownFacilityBuyState
	{
		public int facilityId;
		public int buildPointIndex;
		public int nextLevel;
		public int openState;
		public long buildTime;
		public long actionTime;
		public int actionNo;
	}
}
