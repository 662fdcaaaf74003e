/*
 * Wraps the current stored character data, found by the result's managed ID, with nothing
 * overridden.
 */
namespace Star
{
	/// <summary>
	/// 結果画面の処理後のキャラ. 結果を反映したユーザーデータそのもの.
	/// </summary>
	public class LimitBreakResultBeforeAfterPairAfterPartCharacterWrapper : UserCharacterDataWrapperBase
	{
		public LimitBreakResultBeforeAfterPairAfterPartCharacterWrapper(EditMain.LimitBreakResultData result) : base(eCharacterDataType.UserCharacterData, SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(result.m_CharaMngID)) { }
	}
}
