/*
 * Combinations of skill content and effect, numbered 0 to 26 with Max at 27; the element-resist
 * blocks follow the eElementType order Fire, Water, Earth, Wind, Moon, Sun.
 */
namespace Star
{
	public enum eSkillContentAndEffectCombiDB
	{
		Recover = 0,
		StatusChange_Up,
		StatusChange_Down,

		Abnormal,
		AbnormalRecover,
		AbnormalAdditionalProbability,

		ElementResist_FireUp,
		/// <summary>
		/// Alias of FireUp at 6; WaterUp continues from it as 7, so the six Up entries run 6 to 11.
		/// </summary>
		ElementResistUp_BegIdx = ElementResist_FireUp,
		ElementResist_WaterUp,
		ElementResist_EarthUp,
		ElementResist_WindUp,
		ElementResist_MoonUp,
		ElementResist_SunUp,
		ElementResist_FireDown,
		/// <summary>
		/// Alias of FireDown at 12, starting the six Down entries 12 to 17.
		/// </summary>
		ElementResistDown_BegIdx = ElementResist_FireDown,
		ElementResist_WaterDown,
		ElementResist_EarthDown,
		ElementResist_WindDown,
		ElementResist_MoonDown,
		ElementResist_SunDown,

		ElementChange,

		WeakElementBonus,

		NextAttackUp,
		NextAttackCritical,

		Barrier,

		RecastChange,

		HateChange,

		ChargeChange,

		ChainCoefChange,

		Max
	}
}
