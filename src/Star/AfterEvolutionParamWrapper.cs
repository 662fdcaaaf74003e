/*
 * Previews a character after evolution. The character ID, max level, limit break and seven level
 * stats come from the simulation result. Every getter not overridden here, including level, keeps
 * the base wrapper's behavior.
 */
namespace Star
{
	/// <summary>
	/// 進化後の試算. 進化先のキャラになる.
	/// </summary>
	public class AfterEvolutionParamWrapper : CharacterEditSceneCharacterParamWrapper
	{
		private EditUtility.SimulateEvolutionParam m_Param;

		public AfterEvolutionParamWrapper(EditUtility.SimulateEvolutionParam param) : base(param)
		{
			m_Param = param;
		}

		public override int GetCharaId() { return m_Param.afterCharaId; }
		public override int GetMaxLv() { return m_Param.afterMaxLv; }
		public override int GetLimitBreak() { return m_Param.afterLimitBreak; }
		public override int GetHpLvOnly() { return m_Param.after.Hp; }
		public override int GetAtkLvOnly() { return m_Param.after.Atk; }
		public override int GetMgcLvOnly() { return m_Param.after.Mgc; }
		public override int GetDefLvOnly() { return m_Param.after.Def; }
		public override int GetMDefLvOnly() { return m_Param.after.MDef; }
		public override int GetSpdLvOnly() { return m_Param.after.Spd; }
		public override int GetLuckLvOnly() { return m_Param.after.Luck; }
	}
}
