/*
 * Names the indices of the status-icon flag array, one per icon kind; Num gives the array length,
 * so new entries go before it.
 */
namespace Star.BattleInfo
{
	/// <summary>
	/// CharacterBattle.GetFlagForUIStatusIcon の配列の添字.
	/// </summary>
	public enum eFlagForUIStatusIcon
	{
		Stun = 0,
		StatusAtk,
		StatusMgc,
		StatusDef,
		StatusMDef,
		StatusSpd,
		StatusLuck,
		Confusion,
		Paralysis,
		Poison,
		Bearish,
		Sleep,
		Unhappy,
		Silence,
		Isolation,
		ResistFire,
		ResistWater,
		ResistEarth,
		ResistWind,
		ResistMoon,
		ResistSun,
		StateAbnormalAdditionalProbability,
		StateAbnormalDisable,
		WeakElementBonus,
		NextAtkUp,
		NextMgcUp,
		NextCritical,
		Barrier,
		Hate,
		Regene,
		Num,
	}
}
