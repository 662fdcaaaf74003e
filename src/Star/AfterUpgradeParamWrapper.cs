/*
 * Previews an upgrade: level, exp bar and stats come from the simulation, while total exp is the
 * gained exp added to the current exp.
 */
namespace Star
{
	/// <summary>
	/// 強化後の試算.
	/// </summary>
	public class AfterUpgradeParamWrapper : CharacterEditSceneCharacterParamWrapper
	{
		private EditUtility.SimulateUpgradeParam m_Param;

		public AfterUpgradeParamWrapper(EditUtility.SimulateUpgradeParam param) : base(param)
		{
			m_Param = param;
		}

		public override int GetLv() { return m_Param.after.Lv; }
		/// <summary>
		/// Example: a current exp of 1200 plus 300 gained reads as 1500.
		/// </summary>
		public override long GetExp() { return data.Param.Exp + m_Param.exp; }
		public override long GetNowExp() { return m_Param.after.NowExp; }
		public override long GetNowMaxExp() { return m_Param.after.NextMaxExp; }
		public override int GetHpLvOnly() { return m_Param.after.Hp; }
		public override int GetAtkLvOnly() { return m_Param.after.Atk; }
		public override int GetMgcLvOnly() { return m_Param.after.Mgc; }
		public override int GetDefLvOnly() { return m_Param.after.Def; }
		public override int GetMDefLvOnly() { return m_Param.after.MDef; }
		public override int GetSpdLvOnly() { return m_Param.after.Spd; }
		public override int GetLuckLvOnly() { return m_Param.after.Luck; }
	}
}
