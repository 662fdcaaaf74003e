/*
 * Holds the gacha play kinds and the result codes that play requests report back to callers.
 */
namespace Star
{
	public static class GachaDefine
	{
		// サーバの drawType と同じ値.
		public enum ePlayType
		{
			Unlimited,
			Gem1,
			Gem10,
			Item,
		}

		public enum eReturnGachaPlay
		{
			Success,
			UnlimitedGemIsShort,
			GemIsShort,
			ItemIsShort,
			GachaOutOfPeriod,
			GachaDrawLimit,
			GachaStepDrawLimit,
		}
	}
}
