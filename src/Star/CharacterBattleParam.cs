/*
 * Tracks one character's state in battle: HP and death stage, stat and element buffs, status
 * ailments, next-attack boosts, barrier, guard, swap cooldown and enemy charge. Most timed effects
 * are TurnBuff objects whose turns count down only at the owner's turn end and reset at zero.
 * SetupParams must run before any use, and again after loading, because the owner link is not
 * saved. Queries such as FixedStatus combine the base values with the live buffs.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// バトル中のキャラパラメータ. HP、バフ・デバフ、状態異常などのターン経過を持つ.
	/// 中断データ(BattleSystemDataForPL)にそのまま保存される.
	/// </summary>
	[System.Serializable]
	public class CharacterBattleParam
	{
		// ターン制の効果. 値とターン数を持ち、ターン数が0になると切れる.
		[System.Serializable]
		public class TurnBuff
		{
			public float m_Value;
			public int m_Turn;

			/// <summary>
			/// An effect is active while turns remain; the value alone does not decide this.
			/// </summary>
			public bool IsEnable()
			{
				return m_Turn > 0;
			}

			public void Set(float value, int turn)
			{
				m_Value = value;
				m_Turn = turn;
			}

			public void Reset()
			{
				m_Value = 0f;
				m_Turn = 0;
			}

			// 効果はかけられた本人のターン終了ごとに1減る.
			public void DecreaseTurn(bool isTurnOwner)
			{
				// Another character's turn end leaves the effect untouched, and a turn count
				// already at 0 stays at 0.
				if (!isTurnOwner || m_Turn <= 0)
				{
					return;
				}
				m_Turn--;
				if (m_Turn <= 0)
				{
					// Reset also clears the value, so an expired buff reads 0.
					Reset();
				}
			}
		}

		// 控えに下がった後、再び交代できるまでのターン数.
		private const int MEMBER_CHANGE_RECAST_MAX = 3;
		// 弱体化中の攻撃・魔法の倍率.
		private const float BEARISH_COEF = 0.7f;

		/// <summary>
		/// This field is not saved, so a loaded object has no owner until SetupParams runs, and
		/// GetChargeCountMax returns 0 in the meantime.
		/// </summary>
		[System.NonSerialized]
		private CharacterHandler m_Owner;

		/// <summary>
		/// This flag is saved with the data, which is how SetupParams tells a fresh object from a
		/// restored one.
		/// </summary>
		private bool m_IsSetuped;

		private int m_Hp;
		private int m_MaxHp;
		// eStatus 順の基本値(タウンバフ込み).
		private int[] m_Status = new int[(int)BattleDefine.eStatus.Num];
		// タウンバフによる属性耐性(%). eElementType 順.
		private float[] m_TownResist = new float[(int)eElementType.Num];

		/// <summary>
		/// The stage moves from Alive to Dead_Ready in CalcHp, then to Dead_Complete through
		/// UpdateDeadDetailIfReady.
		/// </summary>
		private BattleDefine.eDeadDetail m_DeadDetail = BattleDefine.eDeadDetail.Alive;

		/// <summary>
		/// Holds one TurnBuff per status; the values are percent changes that FixedStatus reads.
		/// </summary>
		private TurnBuff[] m_StatusBuffs = CreateBuffs((int)BattleDefine.eStatus.Num);
		private TurnBuff[] m_ResistElements = CreateBuffs((int)eElementType.Num);
		/// <summary>
		/// An ailment's value is always 1 once set; only its turns matter.
		/// </summary>
		private TurnBuff[] m_StateAbnormals = CreateBuffs((int)eStateAbnormal.Num);
		private TurnBuff m_StateAbnormalDisable = new TurnBuff();
		private TurnBuff m_StateAbnormalAddProbability = new TurnBuff();
		private TurnBuff m_WeakElementBonus = new TurnBuff();
		private TurnBuff m_HateChange = new TurnBuff();
		private TurnBuff m_Regene = new TurnBuff();

		/// <summary>
		/// Indexed by eNextBuff; 0 means no boost.
		/// </summary>
		private float[] m_NextBuffs = new float[(int)BattleDefine.eNextBuff.Num];
		/// <summary>
		/// Marks the boosts already consumed, so a boost set mid-turn survives until it is actually
		/// used.
		/// </summary>
		private bool[] m_NextBuffUsed = new bool[(int)BattleDefine.eNextBuff.Num];

		// バリア: 軽減率と残り回数.
		private float m_BarrierCutRatio;
		/// <summary>
		/// Counts the remaining barrier charges; the ratio applies only while this is above 0.
		/// </summary>
		private int m_BarrierCount;

		private bool m_IsGuard;
		/// <summary>
		/// Counts down from 3 through MemberChangeRecastDecrement and stops at 0.
		/// </summary>
		private int m_MemberChangeRecast;
		private int m_ChargeCount;
		/// <summary>
		/// Added to the unique skill's recast to form the charge limit; SetChargeCount resets it.
		/// </summary>
		private int m_ChargeCountMaxAdd;

		private bool m_WasAttacked;
		private bool m_WasAttackedOnSleeping;

		private static TurnBuff[] CreateBuffs(int num)
		{
			// Each slot gets its own instance, so buffs never share state.
			TurnBuff[] buffs = new TurnBuff[num];
			for (int i = 0; i < num; i++)
			{
				buffs[i] = new TurnBuff();
			}
			return buffs;
		}

		//------------------------------------------------------
		// セットアップ. townBuffParams は eTownObjectBuffType 順の%値(null可).
		// 中断データから復元した場合はHPなどの状態を保ったまま基本値だけ計算し直す.
		//------------------------------------------------------
		public void SetupParams(CharacterHandler owner, float[] townBuffParams)
		{
			m_Owner = owner;
			CharacterParam p = owner.CharaParam;
			// Each stat takes its town buff percent, except Luck, which gets none.
			m_MaxHp = ApplyBuff(p.Hp, townBuffParams, (int)eTownObjectBuffType.Hp);
			m_Status[(int)BattleDefine.eStatus.Atk] = ApplyBuff(p.Atk, townBuffParams, (int)eTownObjectBuffType.Atk);
			m_Status[(int)BattleDefine.eStatus.Mgc] = ApplyBuff(p.Mgc, townBuffParams, (int)eTownObjectBuffType.Mgc);
			m_Status[(int)BattleDefine.eStatus.Def] = ApplyBuff(p.Def, townBuffParams, (int)eTownObjectBuffType.Def);
			m_Status[(int)BattleDefine.eStatus.MDef] = ApplyBuff(p.MDef, townBuffParams, (int)eTownObjectBuffType.MDef);
			m_Status[(int)BattleDefine.eStatus.Spd] = ApplyBuff(p.Spd, townBuffParams, (int)eTownObjectBuffType.Spd);
			m_Status[(int)BattleDefine.eStatus.Luck] = p.Luck;
			for (int i = 0; i < m_TownResist.Length; i++)
			{
				// Town resist percents start at ResistFire and follow element order, so those two
				// enum blocks must stay aligned.
				int idx = (int)eTownObjectBuffType.ResistFire + i;
				// A missing or short buff array gives a resist of 0.
				m_TownResist[i] = (townBuffParams != null && idx < townBuffParams.Length) ? townBuffParams[idx] : 0f;
			}
			if (!m_IsSetuped)
			{
				m_IsSetuped = true;
				m_Hp = m_MaxHp;
				m_DeadDetail = BattleDefine.eDeadDetail.Alive;
			}
			// The clamp handles a max HP that has shrunk; for example, saved HP 1200 with a new
			// max of 1000 becomes 1000.
			m_Hp = Mathf.Clamp(m_Hp, 0, m_MaxHp);
		}

		private static int ApplyBuff(int value, float[] buffs, int index)
		{
			if (buffs == null || index >= buffs.Length)
			{
				return value;
			}
			// Applies a percent buff: 1000 with +15 gives 1150 and with -20 gives 800, rounded to
			// the nearest integer.
			return Mathf.RoundToInt(value * (1f + buffs[index] * 0.01f));
		}

		//------------------------------------------------------
		// HP・死亡.
		//------------------------------------------------------
		public int GetHp() { return m_Hp; }
		public int FixedMaxHp() { return m_MaxHp; }

		public float GetHpRatio()
		{
			// A max HP of zero gives 0 instead of dividing by zero.
			return m_MaxHp > 0 ? (float)m_Hp / m_MaxHp : 0f;
		}

		public bool IsHpRange(float min, float max)
		{
			float ratio = GetHpRatio();
			// Both ends are inclusive, so min 0 and max 0.5 match exactly half HP.
			return ratio >= min && ratio <= max;
		}

		// HPを増減させ、実際に変化した量を返す. 0になったら死亡準備状態にする.
		public int CalcHp(int value)
		{
			int before = m_Hp;
			// Overflow is clamped: HP 80 of 100 healed by 50 becomes 100 and returns 20, while
			// damage of -200 from 80 returns -80.
			m_Hp = Mathf.Clamp(m_Hp + value, 0, m_MaxHp);
			// Only Alive moves to Dead_Ready, so later hits never step a finished death back.
			if (m_Hp <= 0 && m_DeadDetail == BattleDefine.eDeadDetail.Alive)
			{
				m_DeadDetail = BattleDefine.eDeadDetail.Dead_Ready;
			}
			return m_Hp - before;
		}

		public void RecoveryFullHp()
		{
			// Does not change the death stage.
			m_Hp = m_MaxHp;
		}

		public bool IsDead()
		{
			// Dead_Ready already counts as dead before the death effect finishes.
			return m_DeadDetail != BattleDefine.eDeadDetail.Alive;
		}

		public BattleDefine.eDeadDetail GetDeadDetail() { return m_DeadDetail; }
		public void SetDeadDetail(BattleDefine.eDeadDetail detail) { m_DeadDetail = detail; }

		public void UpdateDeadDetailIfReady()
		{
			if (m_DeadDetail == BattleDefine.eDeadDetail.Dead_Ready)
			{
				// Has no effect when Alive or already complete.
				m_DeadDetail = BattleDefine.eDeadDetail.Dead_Complete;
			}
		}

		//------------------------------------------------------
		// ステータス(バフ・状態異常込み).
		//------------------------------------------------------
		public int FixedStatus(BattleDefine.eStatus status)
		{
			// For example, base Atk 200 with a +30% buff under Bearish gives 1.3 × 0.7 = 0.91, or
			// 182.
			float coef = 1f + m_StatusBuffs[(int)status].m_Value * 0.01f;
			if (IsEnableStateAbnormal(eStateAbnormal.Bearish) && (status == BattleDefine.eStatus.Atk || status == BattleDefine.eStatus.Mgc))
			{
				coef *= BEARISH_COEF;
			}
			// The coefficient is floored at 0 and the result at 1, so even -150% leaves the stat
			// at 1.
			return Mathf.Max(1, Mathf.RoundToInt(m_Status[(int)status] * Mathf.Max(coef, 0f)));
		}

		public float FixedSpd() { return FixedStatus(BattleDefine.eStatus.Spd); }

		public void SetStatusBuff(BattleDefine.eStatus status, float value, int turn)
		{
			m_StatusBuffs[(int)status].Set(value, turn);
		}

		// eStatus 順. 上昇中=1, 下降中=-1, なし=0.
		public int[] GetStatusBuffFlags()
		{
			// For example, Atk +20 for 2 turns and Def -10 for 1 turn give [1, 0, -1, 0, 0, 0].
			return GetSignFlags(m_StatusBuffs);
		}

		public void ResetStatusBuffAll() { ResetAll(m_StatusBuffs); }
		public void DecreaseTurnStatusBuffAll(bool isTurnOwner) { DecreaseAll(m_StatusBuffs, isTurnOwner); }

		//------------------------------------------------------
		// 属性耐性(%). 正なら被ダメージ減.
		//------------------------------------------------------
		public float GetResistElement(eElementType element)
		{
			if (element == eElementType.None)
			{
				return 0f;
			}
			// Town resist adds to any active turn resist; an expired turn resist is 0 after Reset.
			return m_TownResist[(int)element] + m_ResistElements[(int)element].m_Value;
		}

		public void SetResistElement(eElementType element, float value, int turn)
		{
			m_ResistElements[(int)element].Set(value, turn);
		}

		public int[] GetResistElementFlags() { return GetSignFlags(m_ResistElements); }
		public void ResetResistElementAll() { ResetAll(m_ResistElements); }
		public void DecreaseTurnResistElementAll(bool isTurnOwner) { DecreaseAll(m_ResistElements, isTurnOwner); }

		//------------------------------------------------------
		// 状態異常.
		//------------------------------------------------------
		public bool IsEnableStateAbnormal(eStateAbnormal state)
		{
			return m_StateAbnormals[(int)state].IsEnable();
		}

		public bool IsEnableStateAbnormalAny()
		{
			for (int i = 0; i < m_StateAbnormals.Length; i++)
			{
				if (m_StateAbnormals[i].IsEnable())
				{
					return true;
				}
			}
			return false;
		}

		public bool[] GetStateAbnormalFlags()
		{
			// Builds a fresh array on each call, indexed by eStateAbnormal.
			bool[] flags = new bool[m_StateAbnormals.Length];
			for (int i = 0; i < flags.Length; i++)
			{
				flags[i] = m_StateAbnormals[i].IsEnable();
			}
			return flags;
		}

		public void SetStateAbnormal(eStateAbnormal state, int turn)
		{
			// Reapplying replaces the remaining turns instead of adding to them.
			m_StateAbnormals[(int)state].Set(1f, turn);
		}

		public void ResetStateAbnormal(eStateAbnormal state) { m_StateAbnormals[(int)state].Reset(); }
		public void ResetStateAbnormalAll() { ResetAll(m_StateAbnormals); }
		public void DecreaseTurnStateAbnormalAll(bool isTurnOwner) { DecreaseAll(m_StateAbnormals, isTurnOwner); }

		public TurnBuff GetStateAbnormalDisableBuff() { return m_StateAbnormalDisable; }
		public bool GetStateAbnormalDisableBuffValue() { return m_StateAbnormalDisable.IsEnable(); }
		public void ResetStateAbnormalDisableBuff() { m_StateAbnormalDisable.Reset(); }

		public TurnBuff GetStateAbnormalAddProbabilityBuff() { return m_StateAbnormalAddProbability; }
		public float GetStateAbnormalAddProbabilityBuffValue() { return m_StateAbnormalAddProbability.m_Value; }
		public void ResetStateAbnormalAddProbabilityBuff() { m_StateAbnormalAddProbability.Reset(); }

		// 眠っている間に攻撃を受けたら目覚める.
		public bool CanPossibleCancelSleep()
		{
			// Both conditions are needed; the attacked-while-asleep flag is set from outside
			// through SetWasAttackedOnSleeping.
			return IsEnableStateAbnormal(eStateAbnormal.Sleep) && m_WasAttackedOnSleeping;
		}

		//------------------------------------------------------
		// その他のターン制効果.
		//------------------------------------------------------
		public TurnBuff GetWeakElementBonusBuff() { return m_WeakElementBonus; }
		public float GetWeakElementBonusBuffValue() { return m_WeakElementBonus.m_Value; }
		public void ResetWeakElementBonusBuff() { m_WeakElementBonus.Reset(); }

		public TurnBuff GetHateChange() { return m_HateChange; }
		public float GetHateChangeValue() { return m_HateChange.m_Value; }
		public void ResetHateChange() { m_HateChange.Reset(); }

		public TurnBuff GetRegene() { return m_Regene; }
		public void ResetRegene() { m_Regene.Reset(); }

		//------------------------------------------------------
		// 次の攻撃への補正. 攻撃に使われたら印を付け、ターン終了で消える.
		//------------------------------------------------------
		public float GetNextBuffCoef(BattleDefine.eNextBuff type) { return m_NextBuffs[(int)type]; }

		public void SetNextBuff(BattleDefine.eNextBuff type, float coef)
		{
			m_NextBuffs[(int)type] = coef;
			// Setting a boost clears its used mark, so a new boost is not wiped by the next reset
			// of used boosts.
			m_NextBuffUsed[(int)type] = false;
		}

		public void UseNextBuff(BattleDefine.eNextBuff type)
		{
			// A zero boost is never marked, so nothing is cleared for it.
			if (m_NextBuffs[(int)type] != 0f)
			{
				m_NextBuffUsed[(int)type] = true;
			}
		}

		public void ResetNextBuffIfUsed()
		{
			for (int i = 0; i < m_NextBuffs.Length; i++)
			{
				// Unused boosts carry over to later turns.
				if (m_NextBuffUsed[i])
				{
					m_NextBuffs[i] = 0f;
					m_NextBuffUsed[i] = false;
				}
			}
		}

		public void ResetNextBuffAll()
		{
			// Clears every boost, whether used or not.
			for (int i = 0; i < m_NextBuffs.Length; i++)
			{
				m_NextBuffs[i] = 0f;
				m_NextBuffUsed[i] = false;
			}
		}

		//------------------------------------------------------
		// バリア. 攻撃を受けたターンの終わりに残り回数が1減る.
		//------------------------------------------------------
		public void SetBarrier(float cutRatio, int count)
		{
			m_BarrierCutRatio = cutRatio;
			m_BarrierCount = count;
		}

		/// <summary>
		/// The ratio counts only while charges remain.
		/// </summary>
		public float GetBarrierCutRatio() { return m_BarrierCount > 0 ? m_BarrierCutRatio : 0f; }

		public void DecreaseBarrier()
		{
			// Decrements only above zero, and reaching zero clears the ratio too; for example, a
			// count of 2 lasts two calls.
			if (m_BarrierCount > 0 && --m_BarrierCount <= 0)
			{
				ResetBarrier();
			}
		}

		public void ResetBarrier()
		{
			m_BarrierCutRatio = 0f;
			m_BarrierCount = 0;
		}

		//------------------------------------------------------
		// 防御.
		//------------------------------------------------------
		public void GuardOff() { m_IsGuard = false; }
		public bool IsGuard() { return m_IsGuard; }

		//------------------------------------------------------
		// 交代リキャスト.
		//------------------------------------------------------
		public int GetMemberChangeRecast() { return m_MemberChangeRecast; }
		public int GetMemberChangeRecastMax() { return MEMBER_CHANGE_RECAST_MAX; }
		public void MemberChangeRecastZero() { m_MemberChangeRecast = 0; }
		/// <summary>
		/// Sets the count to 3, so three decrements bring it back to 0.
		/// </summary>
		public void MemberChangeRecastFull() { m_MemberChangeRecast = MEMBER_CHANGE_RECAST_MAX; }

		public void MemberChangeRecastDecrement()
		{
			if (m_MemberChangeRecast > 0)
			{
				m_MemberChangeRecast--;
			}
		}

		//------------------------------------------------------
		// チャージ(敵の必殺技までの行動回数). 最大値は固有技のリキャスト.
		//------------------------------------------------------
		public int GetChargeCount() { return m_ChargeCount; }

		public int GetChargeCountMax()
		{
			// Player characters and objects without an owner report no charge limit.
			if (m_Owner == null || m_Owner.IsUserControll)
			{
				return 0;
			}
			BattleCommandData command = m_Owner.CharaBattle.GetUniqueSkillCommandData();
			if (command == null || command.SkillParam == null)
			{
				return 0;
			}
			// The limit is the unique skill's recast plus any adjustment, never below 0; for
			// example, recast 4 with a -1 adjustment needs 3.
			return Mathf.Max(0, command.RecastMax + m_ChargeCountMaxAdd);
		}

		public bool IsChargeCountMax()
		{
			int max = GetChargeCountMax();
			// A max of 0 never counts as full.
			return max > 0 && m_ChargeCount >= max;
		}

		public void SetChargeCount(int count)
		{
			m_ChargeCount = count;
			// Setting a count also clears the max adjustment.
			m_ChargeCountMaxAdd = 0;
		}

		public void CalcChargeCount(int value)
		{
			// Never goes below 0, and there is no upper clamp against the max.
			m_ChargeCount = Mathf.Max(0, m_ChargeCount + value);
		}

		// 必要チャージ数の増減.
		public void CalcChargeCountMax(int value)
		{
			// Adjustments stack: +1 twice raises the limit by 2.
			m_ChargeCountMaxAdd += value;
		}

		//------------------------------------------------------
		// 被攻撃フラグ.
		//------------------------------------------------------
		public bool WasAttacked() { return m_WasAttacked; }
		public void SetWasAttacked(bool flg) { m_WasAttacked = flg; }
		public void SetWasAttackedOnSleeping(bool flg) { m_WasAttackedOnSleeping = flg; }

		//------------------------------------------------------
		private static int[] GetSignFlags(TurnBuff[] buffs)
		{
			int[] flags = new int[buffs.Length];
			for (int i = 0; i < buffs.Length; i++)
			{
				if (buffs[i].IsEnable())
				{
					// Only active buffs report a sign; an active buff with value 0 reports 0.
					flags[i] = buffs[i].m_Value > 0f ? 1 : (buffs[i].m_Value < 0f ? -1 : 0);
				}
			}
			return flags;
		}

		private static void ResetAll(TurnBuff[] buffs)
		{
			for (int i = 0; i < buffs.Length; i++)
			{
				buffs[i].Reset();
			}
		}

		private static void DecreaseAll(TurnBuff[] buffs, bool isTurnOwner)
		{
			for (int i = 0; i < buffs.Length; i++)
			{
				buffs[i].DecreaseTurn(isTurnOwner);
			}
		}
	}
}
