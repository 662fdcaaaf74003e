using UnityEngine;

namespace Star
{
	/// <summary>
	/// デバッグ用パラメータ.
	/// </summary>
	public class DebugParam
	{
		/// <summary>
		/// 即リザルトへの受付ショートカットを使用するか.
		/// </summary>
		public bool m_ShortcutToResult;

		/// <summary>
		/// プレイヤーパーティへのデバッグバトルダメージ.
		/// </summary>
		public int m_BattleDamageToPlayerParty;

		/// <summary>
		/// 敵パーティへのデバッグバトルダメージ.
		/// </summary>
		public int m_BattleDamageToEnemyParty;

		/// <summary>
		/// Battle debug switches that the flag names tie to one side of the battle; their effects
		/// are decided elsewhere.
		/// </summary>
		public bool m_BattleAbnormalToPlayerParty;

		public bool m_BattleAbnormalToEnemyParty;

		public bool m_BattleShortcutStunToPlayerParty;

		public bool m_BattleShortcutStunToEnemyParty;

		/// <summary>
		/// リキャストを無しにするか.
		/// </summary>
		public bool m_IsRecastNone;

		/// <summary>
		/// タイトルに戻る.
		/// </summary>
		public bool m_BackToTitle;

		/// <summary>
		/// アニメーションフレーム経過量のスキップレベル.
		/// </summary>
		public int m_AnimFrameSkipLv;

		/// <summary>
		/// ADVを全て開放する.
		/// </summary>
		public bool m_EnableAllADV;
	}
}
