namespace Star
{
	/// <summary>
	/// スキルの種類.
	/// </summary>
	public enum eSkillType
	{
		/// <summary>
		/// 通常攻撃.
		/// </summary>
		NormalAttack_atk = 0,       // 物理.
		/// <summary>
		/// The physical and magic variants sit next to each other.
		/// </summary>
		NormalAttack_mgc,           // 魔法.

		Guard,              // 防御.
		/// <summary>
		/// 汎用技.
		/// </summary>
		Attack_atk,                 // 攻撃(物理).
		Attack_mgc,                 // 攻撃(魔法).
		Recovery,                   // 回復.
		AssistBuff,                 // アシストバフ.
		AssistDeBuff,               // アシストデバフ.
		Other,  // その他.
		/// <summary>
		/// Num equals 9, the count of skill types.
		/// </summary>
		Num           // 技の種類数.
	}
}
