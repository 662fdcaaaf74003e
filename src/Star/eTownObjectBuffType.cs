/*
 * Spd is 5 and ResistFire jumps to 7, which leaves 6 unnamed; TownBuffUpElementAtkCoef_S shares
 * the value 7.
 */
namespace Star
{
	public enum eTownObjectBuffType
	{
		Hp = 0,
		Atk,
		Mgc,
		Def,
		MDef,
		Spd,
		ResistFire = 7,
		ResistWater,
		ResistEarth,
		ResistWind,
		ResistMoon,
		ResistSun,
		TownBuffUpElementAtkCoef_S = ResistFire,
	}
}
