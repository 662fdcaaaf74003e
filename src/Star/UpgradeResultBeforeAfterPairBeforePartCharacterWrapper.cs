/*
 * Wraps the same live character that the after-side wrapper uses, but overrides level and
 * experience with the values saved in the upgrade result. Each level-only stat is read from
 * GetCharaParamLvOnly instead of the stored character.
 */
namespace Star
{
	/// <summary>
	/// 強化結果画面の強化前のキャラ. 能力値は強化前のレベルから求める.
	/// </summary>
	public class UpgradeResultBeforeAfterPairBeforePartCharacterWrapper : UserCharacterDataWrapperBase
	{
		/// <summary>
		/// Kept after construction because every override reads it.
		/// </summary>
		private EditMain.UpgradeResultData m_Result;

		public UpgradeResultBeforeAfterPairBeforePartCharacterWrapper(EditMain.UpgradeResultData result) : base(eCharacterDataType.UserCharacterData, SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(result.m_CharaMngID))
		{
			m_Result = result;
		}

		public override int GetLv() { return m_Result.m_BeforeLv; }
		public override long GetExp() { return m_Result.m_BeforeExp; }
		public override int GetHpLvOnly() { return GetCharaParamLvOnly().Hp; }
		public override int GetAtkLvOnly() { return GetCharaParamLvOnly().Atk; }
		public override int GetMgcLvOnly() { return GetCharaParamLvOnly().Mgc; }
		public override int GetDefLvOnly() { return GetCharaParamLvOnly().Def; }
		public override int GetMDefLvOnly() { return GetCharaParamLvOnly().MDef; }
		public override int GetSpdLvOnly() { return GetCharaParamLvOnly().Spd; }
		public override int GetLuckLvOnly() { return GetCharaParamLvOnly().Luck; }
	}
}
