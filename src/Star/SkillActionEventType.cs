/*
 * Skill action event kinds, numbered from 0 (Solve) to 15 (PlayVoice), with Num = 16 as the count.
 */
namespace Star
{
	// スキルアクションのイベント種別.
	public enum SkillActionEventType
	{
		Solve = 0,
		DamageAnim,
		DamageEffect,
		EffectPlay,
		EffectProjectile_Straight,
		EffectProjectile_Parabola,
		EffectProjectile_Penetrate,
		EffectAttach,
		EffectDetach,
		TrailAttach,
		TrailDetach,
		WeaponThrow_Parabola,
		WeaponVisible,
		WeaponReset,
		PlaySE,
		PlayVoice,
		Num,
	}
}
