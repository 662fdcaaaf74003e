namespace Star
{
	/// <summary>
	/// 技エフェクト座標タイプ.
	/// </summary>
	public enum eSkillActionEffectPosType
	{
		/// <summary>
		/// キャラ本体に対して発生させます.
		/// </summary>
		Self = 0,

		/// <summary>
		/// [星座スキル対象]の対象に発生させます.
		/// </summary>
		SkillTarget_Tgt,

		/// <summary>
		/// [星座スキル対象]の自身に発生させます.
		/// </summary>
		SkillTarget_My,

		/// <summary>
		/// [発射キャラ]の相手陣営の中心に発生させます.
		/// </summary>
		PartyCenter_Tgt,

		/// <summary>
		/// [発射キャラ]の自身陣営の中心に発生させます.
		/// </summary>
		PartyCenter_My,
	}
}
