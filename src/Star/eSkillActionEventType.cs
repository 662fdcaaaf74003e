/*
 * Kinds of events in a skill action, numbered from Solve at 0 upward by one with no explicit
 * values after it.
 */
namespace Star
{
	public enum eSkillActionEventType
	{
		Solve = 0,
		DamageAnim,
		DamageEffect,
		EffectPlay,
		EffectProjectile_Straight,		// 発射体(直線).
		EffectProjectile_Parabola,		// 発射体(放物線).
		EffectProjectile_Penetrate,     // 発射体(貫通).
		EffectAttach,
		EffectDetach,
		TrailAttach,                    // トレイルを装着する.
		TrailDetach,                    // トレイルを外す.
		WeaponThrow_Parabola,           // 武器投擲(放物線).
		WeaponVisible,                  // 武器の表示/非表示.
		WeaponReset,                    // 武器の位置と回転のリセットを行う.
		PlaySE,                         // SE再生をする.
		PlayVoice,                      // ボイス再生をする.

		/// <summary>
		/// Num is 16, the count of kinds above it; new kinds must go above it to keep that true.
		/// </summary>
		Num,
	}
}
