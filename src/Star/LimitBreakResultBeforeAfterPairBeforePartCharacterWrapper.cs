/*
 * Wraps the same stored character data as the after side, but answers limit break and max level
 * from the values the result saved from before the change.
 */
namespace Star
{
	/// <summary>
	/// 限界突破結果画面の限界突破前のキャラ.
	/// </summary>
	public class LimitBreakResultBeforeAfterPairBeforePartCharacterWrapper : UserCharacterDataWrapperBase
	{
		private EditMain.LimitBreakResultData m_Result;

		public LimitBreakResultBeforeAfterPairBeforePartCharacterWrapper(EditMain.LimitBreakResultData result) : base(eCharacterDataType.UserCharacterData, SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(result.m_CharaMngID))
		{
			m_Result = result;
		}

		public override int GetLimitBreak() { return m_Result.m_BeforeLimitBreak; }
		public override int GetMaxLv() { return m_Result.m_BeforeMaxLv; }
	}
}
