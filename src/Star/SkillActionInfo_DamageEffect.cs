/*
 * The damage hit effect settings: the effect type, a grade, and a sound effect type. TempEffectID
 * maps the effect type to a base effect ID string.
 */
namespace Star
{
	// 被弾エフェクト情報.
	[System.Serializable]
	public class SkillActionInfo_DamageEffect
	{
		// グレードの範囲. [0]=最小, [1]=強ヒットになるグレード, [2]=最大.
		public static readonly int[] DAMAGE_EFFECT_RANGE = new int[] { 0, 2, 4 };

		/// <summary>
		/// The default is None, which makes TempEffectID return null until a type is set.
		/// </summary>
		public eDmgEffectType m_EffectType = eDmgEffectType.None;
		/// <summary>
		/// The grade goes with the DAMAGE_EFFECT_RANGE values 0, 2 and 4.
		/// </summary>
		public int m_Grade;
		public eDmgEffectSeType m_SeType = eDmgEffectSeType.None;

		// 属性・グレードを付ける前のエフェクトID.
		public string TempEffectID
		{
			get
			{
				switch (m_EffectType)
				{
				case eDmgEffectType.PL_Single: return "ef_btl_dmg_pl_single";
				case eDmgEffectType.PL_All: return "ef_btl_dmg_pl_all";
				case eDmgEffectType.EN_Slash: return "ef_btl_dmg_en_slash";
				case eDmgEffectType.EN_Blow: return "ef_btl_dmg_en_blow";
				case eDmgEffectType.EN_Bite: return "ef_btl_dmg_en_bite";
				case eDmgEffectType.EN_Claw: return "ef_btl_dmg_en_claw";
				}
				// None and any type without a case fall through to null here.
				return null;
			}
		}
	}
}
