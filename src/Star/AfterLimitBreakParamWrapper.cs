/*
 * Previews a limit break one step up: a current limit break of 2 reads as 3, with the max level
 * and unique skill max level taken from the simulation.
 */
namespace Star
{
	/// <summary>
	/// 限界突破後の試算. 上限レベルとスキルの上限だけが変わる.
	/// </summary>
	public class AfterLimitBreakParamWrapper : CharacterEditSceneCharacterParamWrapper
	{
		private EditUtility.SimulateLimitBreakParam m_Param;

		public AfterLimitBreakParamWrapper(EditUtility.SimulateLimitBreakParam param) : base(param)
		{
			m_Param = param;
		}

		public override int GetLimitBreak() { return data.Param.LimitBreak + 1; }
		public override int GetMaxLv() { return m_Param.afterMaxLv; }
		public override int GetUniqueSkillMaxLv() { return m_Param.afterUniqueSkillMaxLv; }
	}
}
