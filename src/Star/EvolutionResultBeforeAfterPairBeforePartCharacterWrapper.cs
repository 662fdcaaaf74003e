/*
 * Wraps the same user character data as the after side, but reports the source character ID from
 * the evolution result. Each level-only stat is taken from GetCharaParamLvOnly instead of the base
 * getters.
 */
namespace Star
{
	/// <summary>
	/// 進化結果画面の進化前のキャラ. 能力値は進化前のキャラから求める.
	/// </summary>
	public class EvolutionResultBeforeAfterPairBeforePartCharacterWrapper : UserCharacterDataWrapperBase
	{
		private EditMain.EvolutionResultData m_Result;

		public EvolutionResultBeforeAfterPairBeforePartCharacterWrapper(EditMain.EvolutionResultData result) : base(eCharacterDataType.UserCharacterData, SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(result.m_CharaMngID))
		{
			m_Result = result;
		}

		public override int GetCharaId() { return m_Result.m_SrcCharaID; }
		/// <summary>
		/// GetCharaParamLvOnly runs again for every stat getter, once per stat.
		/// </summary>
		public override int GetHpLvOnly() { return GetCharaParamLvOnly().Hp; }
		public override int GetAtkLvOnly() { return GetCharaParamLvOnly().Atk; }
		public override int GetMgcLvOnly() { return GetCharaParamLvOnly().Mgc; }
		public override int GetDefLvOnly() { return GetCharaParamLvOnly().Def; }
		public override int GetMDefLvOnly() { return GetCharaParamLvOnly().MDef; }
		public override int GetSpdLvOnly() { return GetCharaParamLvOnly().Spd; }
		public override int GetLuckLvOnly() { return GetCharaParamLvOnly().Luck; }
	}
}
