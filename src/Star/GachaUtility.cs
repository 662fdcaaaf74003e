/*
 * Answers which play kinds a gacha offers and which can be played now, using the costs and play
 * counters in its data. A cost of zero or less, or an item ID of -1, means the kind is not
 * offered; the first 10-play is the exception, where a cost of zero counts. The step helpers index
 * m_Steps by the clamped current step.
 */
namespace Star
{
	/// <summary>
	/// ガチャの引ける/引けないの判定
	/// </summary>
	public static class GachaUtility
	{
		/// <summary>
		/// これまでに引いた回数 (全ての引き方の合計)
		/// </summary>
		public static int GetPlayNum(Gacha.GachaData gachaData)
		{
			return gachaData.m_PlayNum_Gem1Total + gachaData.m_PlayNum_Gem10Total + gachaData.m_PlayNum_UnlimitedGem1Total + gachaData.m_PlayNum_Item1Total;
		}

		/// <summary>
		/// 初回10連が残っているか
		/// </summary>
		public static bool IsEnablePlayFirst10(Gacha.GachaData gachaData)
		{
			// A first-10 cost of 0 still counts, and any earlier 10-play uses it up.
			return gachaData.m_Cost_First10 >= 0 && gachaData.m_PlayNum_Gem10Total == 0;
		}

		/// <summary>
		/// 日替わり(有償石のみ)で引けるガチャか
		/// </summary>
		public static bool IsExistPlayUnlimitedGem(Gacha.GachaData gachaData)
		{
			return gachaData.m_Cost_UnlimitedGem1 > 0;
		}

		/// <summary>
		/// 日替わりは1日1回
		/// </summary>
		public static bool IsEnablePlayUnlimitedGem(Gacha.GachaData gachaData)
		{
			return IsExistPlayUnlimitedGem(gachaData) && gachaData.m_PlayNum_UnlimitedGem1Daily == 0;
		}

		public static bool IsEnablePlayGem1(Gacha.GachaData gachaData)
		{
			return gachaData.m_Cost_Gem1 > 0;
		}

		public static bool IsEnablePlayGem10(Gacha.GachaData gachaData)
		{
			// Example: m_Cost_Gem10 of 0, a first-10 cost of 0 and no 10-play yet gives true.
			return gachaData.m_Cost_Gem10 > 0 || IsEnablePlayFirst10(gachaData);
		}

		/// <summary>
		/// チケットで引けるガチャか
		/// </summary>
		public static bool IsExistPlayItem(Gacha.GachaData gachaData)
		{
			return gachaData.m_Cost_ItemID != -1 && gachaData.m_Cost_ItemAmount > 0;
		}

		/// <summary>
		/// チケットを必要数持っているか
		/// </summary>
		public static bool IsEnablePlayItem(Gacha.GachaData gachaData)
		{
			return IsExistPlayItem(gachaData) && SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(gachaData.m_Cost_ItemID) >= gachaData.m_Cost_ItemAmount;
		}

		/// <summary>
		/// 次に引くステップ (0始まり, m_Stepsの添字)
		/// </summary>
		public static int GetCurrentStep(Gacha.StepGachaData gachaData)
		{
			// Clamped to the last step; example: m_StepCurrent 5 with m_StepMax 5 gives 4, so the
			// last step repeats. m_StepMax must be at least 1 for the index used in
			// IsEnablePlayUnlimitedGemStep.
			return System.Math.Min(gachaData.m_StepCurrent, gachaData.m_StepMax - 1);
		}

		public static int GetMaxStep(Gacha.StepGachaData gachaData)
		{
			return gachaData.m_StepMax;
		}

		/// <summary>
		/// 今のステップが有償石で引けるか
		/// </summary>
		public static bool IsEnablePlayUnlimitedGemStep(Gacha.StepGachaData gachaData)
		{
			return gachaData.m_Steps[GetCurrentStep(gachaData)].m_Cost_UnlimitedGem > 0;
		}
	}
}
