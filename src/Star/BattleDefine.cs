/*
 * Holds the battle-wide constants: enums for parties, join slots, statuses, next-attack boosts,
 * death stages and pre-turn-end events, plus fixed positions, tints, shadow ranges and voice cue
 * tables. Several enums end in Num, and other code uses that value to size arrays indexed by the
 * enum, such as the status and next-buff arrays in CharacterBattleParam. The voice tables are read
 * by position, so their order must follow the comments beside them.
 */
using UnityEngine;

namespace Star
{
	// バトル定義.
	public static class BattleDefine
	{
		public enum ePartyType
		{
			None = -1,
			Player = 0,
			Enemy,
			/// <summary>
			/// Num is the count of real parties (2) and is not itself a party; None is -1, so it
			/// never collides with an array index.
			/// </summary>
			Num,
		}

		// 参加位置. Join_1..3 が前衛、Bench_1..2 が控え、Bench_Friend がフレンド.
		public enum eJoinMember
		{
			None = -1,
			Join_1 = 0,
			Join_2,
			Join_3,
			Bench_1,
			Bench_2,
			Bench_Friend,
			/// <summary>
			/// Num is 6, because Join_1 starts at 0, so it equals the number of real slots.
			/// </summary>
			Num,
		}

		// ステータス種別.
		public enum eStatus
		{
			Atk = 0,
			Mgc,
			Def,
			MDef,
			Spd,
			Luck,
			/// <summary>
			/// Num (6) sizes CharacterBattleParam's per-status arrays, so adding a status changes
			/// their length and the shape of saved battle data.
			/// </summary>
			Num,
		}

		// 次の攻撃への補正.
		public enum eNextBuff
		{
			Attack = 0,
			Magic,
			Critical,
			/// <summary>
			/// Num (3) sizes the next-boost arrays in CharacterBattleParam.
			/// </summary>
			Num,
		}

		// 死亡状態. HPが0になった時点で Dead_Ready、演出後に Dead_Complete.
		public enum eDeadDetail
		{
			Alive = 0,
			Dead_Ready,
			Dead_Complete,
		}

		// ターン終了前イベント.
		public enum eTurnPreEndEvent
		{
			AwakeFromSleep = 0,
			AbnormalPoison,
			Regene,
			Num,
		}

		// キャラステータスUIの表示更新指定(UpdateUICharaStatus の enableRenderChange).
		public static class eCharaStatusUIFrameFlag
		{
			public const int CharaParam = 1;
		}

		public static readonly Vector3 BG_POS = new Vector3(0f, 0f, 0f);
		public static readonly Vector3 PL_STUN_OFFSET = new Vector3(0f, 1.2f, 0f);

		/// <summary>
		/// The unique-skill tints (0.25 and 0.4) are darker than the normal skill tints (0.5 and
		/// 0.6).
		/// </summary>
		public static readonly Color BG_COLOR_SKILL = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static readonly Color CHARA_COLOR_SKILL = new Color(0.6f, 0.6f, 0.6f, 1f);
		public static readonly Color BG_COLOR_UNIQUESKILL = new Color(0.25f, 0.25f, 0.25f, 1f);
		public static readonly Color CHARA_COLOR_UNIQUESKILL = new Color(0.4f, 0.4f, 0.4f, 1f);

		// 影. [0]=最小, [1]=最大.
		public static readonly float[] SHADOW_SCALE_RANGE = new float[] { 0.5f, 1f };
		// クラスごとの影のXずれ(eClassType順).
		public static readonly float[] SHADOW_OFFSET_BY_CLASS = new float[] { 0f, 0.05f, 0f, 0.1f, 0.05f };

		// 被ダメージボイス. HP割合がしきい値以下で添字の大きい方から選ばれる.
		public static readonly float[] DAMAGE_VOICE_THRESHOLD = new float[] { 1f, 0.5f, 0.2f };
		public static readonly string[] VOICE_DAMAGES = new string[] { "voice_211", "voice_212", "voice_213" };
		public static readonly string[,] EN_VOICE_DAMAGES = new string[,]
		{
			{ "voice_211", "voice_212" },
			{ "voice_212", "voice_213" },
			{ "voice_213", "voice_214" },
		};

		// ボス敵の技ボイス(eSkillType順).
		public static readonly string[] VOICE_SKILLS = new string[]
		{
			"voice_201", "voice_201", "voice_202", "voice_203", "voice_203", "voice_204", "voice_205", "voice_205", "voice_206",
		};
	}
}
