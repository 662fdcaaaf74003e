/*
 * Quest enums for difficulty, clear rank, and quest-start results from the server and the local
 * check.
 */
namespace Star
{
	public static class QuestDefine
	{
		public enum eDifficulty
		{
			Normal,
			Hard,
			VeryHard,
		}

		/// <summary>
		/// StarMax and Three equal Star3, and C equals Star1, so these aliases cannot be separate
		/// switch cases.
		/// </summary>
		public enum eClearRank
		{
			None,
			Star1,
			Star2,
			Star3,
			StarMax = Star3,
			Three = Star3,
			C = Star1,
		}

		// QuestLogAdd の応答. OK と SEEN_ADV_REGLET は成功の別名.
		public enum eReturnLogAdd
		{
			Success,
			StaminaIsShort,
			QuestOutOfPerod,
			QuestOrderLimit,
			ItemIsShort,
			OK = Success,
			SEEN_ADV_REGLET = Success,
		}

		// 出撃前の端末側チェックの結果.
		public enum eQuestLogAddResult
		{
			Success,
			StaminaIsShort,
			KeyItemIsShort,
			AnyExConditionError,
		}
	}
}
