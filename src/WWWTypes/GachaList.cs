/*
 * Pairs a Gacha with counters, each kept both as a total and as a daily count.
 */
namespace WWWTypes
{
	/// <summary>
	/// ガチャと引いた回数
	/// </summary>
	public class GachaList
	{
		public Gacha gacha;
		public int gem1Total;
		public int gem1Daily;
		public int gem10Total;
		public int gem10Daily;
		public int uGem1Total;
		public int uGem1Daily;
		public int itemTotal;
		public int itemDaily;
	}
}
