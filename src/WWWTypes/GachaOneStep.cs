/*
 * Data-only step with two gem amounts and a count.
 */
namespace WWWTypes
{
	/// <summary>
	/// ステップアップガチャの1段
	/// </summary>
	public class GachaOneStep
	{
		public int limitedGem;
		public int unlimitedGem;
		public int count;
	}
}
