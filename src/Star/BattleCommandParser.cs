/*
 * Resolves battle commands into effects on characters and updates the shared BattleOrder turn
 * queue. SolveCommandAt picks the targets of each skill content set through GetTargets, skips dead
 * ones, and hands each one to SolveContent. SolveContent changes the target's battle parameters
 * and records hits and flags in the command's SolveResult. Attack damage goes through SolveAttack,
 * which also feeds stun values and death records. The order helpers treat frame 0 as the acting
 * character: after acting it is moved by speed and load factor, and the stun and order-change
 * adjustments skip it. Turn helpers handle paralysis, poison and regeneration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	/// <summary>
	/// コマンド解決. 技効果(ダメージ・回復・バフ・状態異常など)の計算と行動順の更新.
	/// 技効果の引数(m_Args)は種類ごとに次の並び:
	///  Attack: [0]威力%, [1]スタン係数%, [2..7]属性(eElementType順, 0以外でその属性).
	///  Recover/Regene: [0]威力%(魔力比), [1]ターン(Regeneのみ).
	///  StatusChange: [0..5]変化%(eStatus順), [6]ターン.  ElementResist: [0..5]耐性%(eElementType順), [6]ターン.
	///  Abnormal: [0]eStateAbnormal, [1]確率%, [2]ターン.  AbnormalDisable: [0]ターン.
	///  AbnormalAdditionalProbability/WeakElementBonus/HateChange: [0]値, [1]ターン.
	///  ElementChange: [0]属性.  NextAttackUp: [0]0=攻撃,1=魔法, [1]値%.  Barrier: [0]軽減%, [1]回数.
	///  RecastChange: [0]割合(負で短縮).  DorrivikJumpGaugeChange: [0]ゲージ量.  OrderChange: [0]行動値.
	///  ChargeChange: [0]必要数の増減.  ChainCoefChange: [0]係数.  Card: [0]残り回数, [1]カードの技ID.
	/// </summary>
	public static class BattleCommandParser
	{
		private const float CRITICAL_COEF = 1.5f;
		private const float CRITICAL_PROB_BASE = 5f;		// %
		private const float WEAK_COEF = 1.5f;
		private const float REGIST_COEF = 0.5f;
		private const float GUARD_COEF = 0.5f;
		private const float DAMAGE_RANDOM_RANGE = 0.05f;
		private const float CHAIN_COEF = 0.1f;
		private const float POISON_RATIO = 0.1f;			// 最大HPに対する毒ダメージ.
		private const float PARALYSIS_PROB = 50f;			// %
		private const float STUN_DECREASE_RATIO = 0.25f;	// ターン開始時に減るスタン値(最大値比).
		/// <summary>
		/// Divided by speed in CalcOrderValue, so speed 100 gives an order value of 100 before
		/// clamping.
		/// </summary>
		private const float ORDER_VALUE_BASE = 10000f;

		//------------------------------------------------------
		// 属性.
		//------------------------------------------------------
		// 引数の属性に強い属性. 火<水<土<風<火, 月と太陽は互いに弱点.
		public static eElementType GetStrongElementType(eElementType elementType)
		{
			switch (elementType)
			{
			case eElementType.Fire: return eElementType.Water;
			case eElementType.Water: return eElementType.Earth;
			case eElementType.Earth: return eElementType.Wind;
			case eElementType.Wind: return eElementType.Fire;
			case eElementType.Moon: return eElementType.Sun;
			case eElementType.Sun: return eElementType.Moon;
			}
			// None and any value not listed have no stronger element.
			return eElementType.None;
		}

		// 攻撃属性と防御側属性の相性. 1=弱点を突いた, -1=耐性, 0=通常. 複数属性は最も有利なもの.
		public static int JudgeElementCompatibility(List<eElementType> attackElementTypes, eElementType defElementType)
		{
			// Starts at -1, so the result is -1 only when every element is resisted; any neutral
			// element lifts it to 0 and any weak hit to 1. For example, Fire and Water against a
			// Fire defender gives 1.
			int result = -1;
			if (attackElementTypes == null || attackElementTypes.Count == 0)
			{
				// No attack element counts as neutral.
				return 0;
			}
			for (int i = 0; i < attackElementTypes.Count; i++)
			{
				int value = 0;
				// Weak hit when this attack element is the one strong against the defender.
				if (GetStrongElementType(defElementType) == attackElementTypes[i] && attackElementTypes[i] != eElementType.None)
				{
					value = 1;
				}
				else if (GetStrongElementType(attackElementTypes[i]) == defElementType && defElementType != eElementType.None
					&& defElementType != eElementType.Moon && defElementType != eElementType.Sun)
				{
					// Resisted when the defender is strong against this element. Moon and Sun
					// defenders never resist, so Moon against Sun counts only as a weak hit.
					value = -1;
				}
				result = Mathf.Max(result, value);
			}
			return result;
		}

		//------------------------------------------------------
		// 行動順.
		//------------------------------------------------------
		// 素早さから次の行動までの値. 速いほど小さい.
		public static float CalcOrderValue(float spd)
		{
			// Speed below 1 is treated as 1, so the raw value is at most ORDER_VALUE_BASE; speed
			// 50 gives 200.
			float value = ORDER_VALUE_BASE / Mathf.Max(1f, spd);
			float min = BattleUtility.DefVal(eBattleDefineDB.OrderValueMin);
			float max = BattleUtility.DefVal(eBattleDefineDB.OrderValueMax);
			// Clamps only when the defined range is valid; if max is not above min, the raw value
			// is kept.
			if (max > min)
			{
				value = Mathf.Clamp(value, min, max);
			}
			return value;
		}

		// 先頭の行動者を、選んだコマンドの負荷に応じた位置へ入れ直す. 入れた位置を返す.
		// カードや行動不能(commandIndex=-1)は元の並びに戻すだけ.
		public static int UpdateOrder(BattleOrder order, int commandIndex = -1, bool isUniqueSkill = false)
		{
			BattleOrder.FrameData top = order.GetFrameDataAt(0);
			if (top == null)
			{
				return 0;
			}
			// Non-character frames such as cards are not moved; the order is reverted through
			// RevertFrames instead.
			if (!top.IsCharaType)
			{
				order.RevertFrames();
				return 0;
			}
			CharacterHandler owner = top.m_Owner;
			float loadFactor = 1f;
			BattleCommandData command = null;
			// The unique skill takes precedence over commandIndex, and an out-of-range index
			// leaves the load factor at 1.
			if (isUniqueSkill)
			{
				command = owner.CharaBattle.GetUniqueSkillCommandData();
			}
			else if (commandIndex >= 0 && commandIndex < owner.CharaBattle.CommandNum)
			{
				command = owner.CharaBattle.GetCommandDataAt(commandIndex);
			}
			if (command != null)
			{
				loadFactor = command.LoadFactor;
			}
			// The delay is the speed-based value times the load factor. An order value of 100 with
			// load factor 1.5 passes 150, and the position returned by MoveTopFrameWhileFixing is
			// returned.
			return order.MoveTopFrameWhileFixing(CalcOrderValue(owner.CharaBattle.Param.FixedSpd()) * loadFactor);
		}

		// 合体攻撃の参加者を、それぞれの素早さで並べ直す.
		public static void UpdateOrderAfterTogetherAttack(BattleOrder order, List<CharacterHandler> togetherCharaHndls)
		{
			// Each participant is reinserted relative to the current top frame's value, or to 0
			// when the queue is empty; top 300 and speed 100 give 400.
			float topValue = order.GetFrameDataAt(0) != null ? order.GetFrameDataAt(0).m_OrderValue : 0f;
			for (int i = 0; i < togetherCharaHndls.Count; i++)
			{
				CharacterHandler charaHndl = togetherCharaHndls[i];
				if (charaHndl == null)
				{
					continue;
				}
				// Removing first keeps a single frame per participant; null entries are skipped.
				order.RemoveFrameData(BattleOrder.eFrameType.Chara, charaHndl);
				order.AddFrameData(BattleOrder.eFrameType.Chara, charaHndl, topValue + CalcOrderValue(charaHndl.CharaBattle.Param.FixedSpd()), null);
			}
			// Sorted once after all reinsertions, then the layout is saved with SaveFrames.
			order.SortOrder();
			order.SaveFrames();
		}

		// スタン値が最大になったキャラをスタンさせ、行動順の最後へ回す. スタンしたキャラを返す.
		public static List<CharacterHandler> UpdateOrderOnStun(BattleOrder order)
		{
			List<CharacterHandler> stunCharaHndls = new List<CharacterHandler>();
			// The largest order value in the queue, so stunned characters can be placed behind
			// everyone.
			float lastValue = 0f;
			for (int i = 0; i < order.GetFrameNum(); i++)
			{
				lastValue = Mathf.Max(lastValue, order.GetFrameDataAt(i).m_OrderValue);
			}
			// Starts at 1, so the acting character in frame 0 is never stunned here. The Contains
			// check means JudgeAndApplyStun runs at most once for a character that owns several
			// frames.
			for (int i = 1; i < order.GetFrameNum(); i++)
			{
				BattleOrder.FrameData frame = order.GetFrameDataAt(i);
				if (!frame.IsCharaType || stunCharaHndls.Contains(frame.m_Owner) || frame.m_Owner.CharaBattle.Param.IsDead())
				{
					continue;
				}
				if (frame.m_Owner.CharaBattle.JudgeAndApplyStun())
				{
					stunCharaHndls.Add(frame.m_Owner);
				}
			}
			for (int i = 0; i < stunCharaHndls.Count; i++)
			{
				order.RemoveFrameData(BattleOrder.eFrameType.Chara, stunCharaHndls[i]);
				// Every stunned character gets the same value, one past the previous last frame.
				order.AddFrameData(BattleOrder.eFrameType.Chara, stunCharaHndls[i], lastValue + 1f, null);
			}
			// Re-sorting is needed only when frames were moved.
			if (stunCharaHndls.Count > 0)
			{
				order.SortOrder();
			}
			return stunCharaHndls;
		}

		public static float CalcStunDecreaseValueOnTurnStart()
		{
			// Negative because it is subtracted: a quarter of the maximum stun value, so -25 when
			// the maximum is 100.
			return -BattleUtility.DefVal(eBattleDefineDB.StunValueMax) * STUN_DECREASE_RATIO;
		}

		//------------------------------------------------------
		// ターゲット.
		//------------------------------------------------------
		// 単体ターゲットが倒れていたら、生きている先頭のメンバーに合わせる.
		public static void OptimizeTargetIndex(CharacterHandler owner, eSkillTargetType targetType)
		{
			BattlePartyData party;
			if (targetType == eSkillTargetType.TgtSingle)
			{
				party = owner.CharaBattle.TgtParty;
			}
			else if (targetType == eSkillTargetType.MySingle)
			{
				party = owner.CharaBattle.MyParty;
			}
			else
			{
				// Other target types have no single index to fix.
				return;
			}
			// The index is always stored in the owner's own party, even when TgtSingle looks it up
			// in the opponent party.
			BattlePartyData myParty = owner.CharaBattle.MyParty;
			CharacterHandler current = party.GetMember(myParty.SingleTargetIndex);
			if (IsAlive(current))
			{
				return;
			}
			// Scans Join_1 to Join_3 in order; if nobody is alive the index stays unchanged.
			for (BattleDefine.eJoinMember join = BattleDefine.eJoinMember.Join_1; join <= BattleDefine.eJoinMember.Join_3; join++)
			{
				if (IsAlive(party.GetMember(join)))
				{
					myParty.SingleTargetIndex = join;
					return;
				}
			}
		}

		public static CharacterHandler GetTgtSingleCharaHndlFromCommand(CharacterHandler owner, BattleCommandData command)
		{
			CharacterHandler target = owner.CharaBattle.TgtParty.GetMember(owner.CharaBattle.MyParty.SingleTargetIndex);
			// Falls back to the first living joined opponent, or to null when none is alive;
			// GetTargets drops that null.
			return IsAlive(target) ? target : FirstAlive(owner.CharaBattle.TgtParty);
		}

		public static List<CharacterHandler> GetTgtAllCharaHndlsFromCommand(CharacterHandler owner, BattleCommandData command)
		{
			return owner.CharaBattle.TgtParty.GetJoinMembers(true);
		}

		public static CharacterHandler GetMySingleCharaHndlFromCommand(CharacterHandler owner, BattleCommandData command)
		{
			CharacterHandler target = owner.CharaBattle.MyParty.GetMember(owner.CharaBattle.MyParty.SingleTargetIndex);
			// Falls back to the owner itself when the chosen ally is missing or dead.
			return IsAlive(target) ? target : owner;
		}

		public static List<CharacterHandler> GetMyAllCharaHndlsFromCommand(CharacterHandler owner, BattleCommandData command, bool isAliveOnly)
		{
			return owner.CharaBattle.MyParty.GetJoinMembers(isAliveOnly);
		}

		// コマンドの技効果が対象にするキャラ. targets=相手側, myTargets=自分側.
		public static void GetTakeCharaList(BattleCommandData command, out List<CharacterHandler> targets, out List<CharacterHandler> myTargets)
		{
			// Both lists are always created, and they stay empty when the command cannot be
			// resolved.
			targets = new List<CharacterHandler>();
			myTargets = new List<CharacterHandler>();
			if (command == null || command.Owner == null || command.SkillContentSets == null)
			{
				return;
			}
			for (int i = 0; i < command.SkillContentSets.Count; i++)
			{
				eSkillTargetType targetType = command.SkillContentSets[i].m_Target;
				List<CharacterHandler> list = GetTargets(command, targetType, null);
				// Only TgtSingle and TgtAll fill targets; Self, MySingle and MyAll fill myTargets.
				// A character met again in a later content set is added only once.
				List<CharacterHandler> dest = (targetType == eSkillTargetType.TgtSingle || targetType == eSkillTargetType.TgtAll) ? targets : myTargets;
				for (int j = 0; j < list.Count; j++)
				{
					if (!dest.Contains(list[j]))
					{
						dest.Add(list[j]);
					}
				}
			}
		}

		private static List<CharacterHandler> GetTargets(BattleCommandData command, eSkillTargetType targetType, CharacterHandler limitTarget)
		{
			CharacterHandler owner = command.Owner;
			List<CharacterHandler> list = new List<CharacterHandler>();
			// Target types not listed yield an empty list.
			switch (targetType)
			{
			case eSkillTargetType.Self: list.Add(owner); break;
			case eSkillTargetType.TgtSingle: list.Add(GetTgtSingleCharaHndlFromCommand(owner, command)); break;
			case eSkillTargetType.TgtAll: list.AddRange(GetTgtAllCharaHndlsFromCommand(owner, command)); break;
			case eSkillTargetType.MySingle: list.Add(GetMySingleCharaHndlFromCommand(owner, command)); break;
			case eSkillTargetType.MyAll: list.AddRange(GetMyAllCharaHndlsFromCommand(owner, command, true)); break;
			}
			// Single-target getters can return null when nobody qualifies.
			list.RemoveAll(c => c == null);
			// limitTarget narrows only opponent-side types, so own-side effects of the same hit
			// still apply. A limitTarget not in the list empties it.
			if (limitTarget != null && (targetType == eSkillTargetType.TgtSingle || targetType == eSkillTargetType.TgtAll))
			{
				list.RemoveAll(c => c != limitTarget);
			}
			return list;
		}

		private static bool IsAlive(CharacterHandler charaHndl)
		{
			// Null counts as not alive.
			return charaHndl != null && !charaHndl.CharaBattle.Param.IsDead();
		}

		private static CharacterHandler FirstAlive(BattlePartyData party)
		{
			List<CharacterHandler> members = party.GetJoinMembers(true);
			return members.Count > 0 ? members[0] : null;
		}

		//------------------------------------------------------
		// コマンド選択(混乱・オート).
		//------------------------------------------------------
		// 混乱中は混乱時にも使えるコマンドから無作為に選び、相手も無作為に選ぶ.
		public static int SolveConfusionCommand(CharacterHandler charaHndl)
		{
			List<int> candidates = new List<int>();
			List<BattleCommandData> commands = charaHndl.CharaBattle.GetCommandDatas();
			for (int i = 0; i < commands.Count; i++)
			{
				// Candidates must be marked usable under confusion and also be executable now.
				if (commands[i].CanUseOnConfusion && charaHndl.CharaBattle.CanBeExecCommand(i))
				{
					candidates.Add(i);
				}
			}
			List<CharacterHandler> targets = charaHndl.CharaBattle.TgtParty.GetJoinMembers(true);
			if (targets.Count > 0)
			{
				// The integer Random.Range excludes its upper bound, so any living opponent can be
				// picked. The target index is set even when no command qualifies.
				charaHndl.CharaBattle.MyParty.SingleTargetIndex = targets[Random.Range(0, targets.Count)].CharaBattle.Join;
			}
			// Falls back to command 0 when nothing qualifies.
			return candidates.Count > 0 ? candidates[Random.Range(0, candidates.Count)] : 0;
		}

		// オート: 使える技のうち最後(強い)ものを、なければ通常攻撃を選ぶ.
		public static int SolveAutoCommand(CharacterHandler charaHndl)
		{
			// Stops before index 0, which is the fallback; with 4 commands it tries 3, 2 and then
			// 1.
			for (int i = charaHndl.CharaBattle.CommandNum - 1; i > 0; i--)
			{
				if (charaHndl.CharaBattle.CanBeExecCommand(i))
				{
					return i;
				}
			}
			return 0;
		}

		//------------------------------------------------------
		// ターン送りの効果.
		//------------------------------------------------------
		// 麻痺していると一定確率で行動できない.
		public static bool SolveParalysisCancel(CharacterHandler charaHndl)
		{
			// True only when paralysis is active and a roll from 0 to 100 falls below 50.
			return charaHndl.CharaBattle.Param.IsEnableStateAbnormal(eStateAbnormal.Paralysis)
				&& Random.Range(0f, 100f) < PARALYSIS_PROB;
		}

		// 毒ダメージを与え、その値(負)を返す.
		public static int SolvePoison(CharacterHandler charaHndl)
		{
			CharacterBattleParam param = charaHndl.CharaBattle.Param;
			// Ten percent of max HP, at least 1; max HP 1000 gives 100.
			int damage = Mathf.Max(1, Mathf.RoundToInt(param.FixedMaxHp() * POISON_RATIO));
			// Capped at HP minus 1 so poison cannot take the last point: with HP 50 the 100
			// becomes 49, and with HP 1 it becomes 0.
			damage = Mathf.Min(damage, Mathf.Max(0, param.GetHp() - 1));
			return param.CalcHp(-damage);
		}

		// リジェネの回復をし、その値を返す. isFullPoint は全快していたか.
		public static int SolveRegene(CharacterHandler charaHndl, out bool isFullPoint)
		{
			CharacterBattleParam param = charaHndl.CharaBattle.Param;
			// Assigned before the Unhappy check, so the out value is always set.
			isFullPoint = param.GetHp() >= param.FixedMaxHp();
			if (param.IsEnableStateAbnormal(eStateAbnormal.Unhappy))
			{
				return 0;
			}
			// The regene value is a percent of max HP; 5 with max HP 1000 heals 50.
			int value = Mathf.RoundToInt(param.FixedMaxHp() * param.GetRegene().m_Value * 0.01f);
			return param.CalcHp(value);
		}

		//------------------------------------------------------
		// 技効果の解決.
		//------------------------------------------------------
		/// <summary>
		/// 技効果を解決する. index&lt;0 なら全効果. options[0] はこのヒットの割合(0以下なら1).
		/// targetCharaHndl があれば相手側はそのキャラだけにする.
		/// </summary>
		public static bool SolveCommandAt(BattleCommandData command, int index, float[] options, CharacterHandler targetCharaHndl, out List<SkillActionEffectSet> out_effectSets)
		{
			out_effectSets = new List<SkillActionEffectSet>();
			if (command == null || command.Owner == null || command.SkillContentSets == null)
			{
				return false;
			}
			// A negative index covers all sets; otherwise only that one set is resolved.
			int from = index < 0 ? 0 : index;
			int to = index < 0 ? command.SkillContentSets.Count : index + 1;
			if (from >= command.SkillContentSets.Count)
			{
				return false;
			}
			// For example, options {0.5} halves the power of this hit.
			float hitRatio = (options != null && options.Length > 0 && options[0] > 0f) ? options[0] : 1f;

			// Counts the action only while no target results exist yet. SolveContent adds a result
			// for each processed target, so later hits of the same command are not counted again.
			if (command.SolveResult.m_CharaResults.Count == 0)
			{
				CountAction(command);
			}
			bool isSolved = false;
			for (int i = from; i < to && i < command.SkillContentSets.Count; i++)
			{
				BattleCommandData.SkillContentSet set = command.SkillContentSets[i];
				List<CharacterHandler> targets = GetTargets(command, set.m_Target, targetCharaHndl);
				for (int j = 0; j < targets.Count; j++)
				{
					// A target killed by an earlier set or hit gets nothing further.
					if (targets[j].CharaBattle.Param.IsDead())
					{
						continue;
					}
					SkillActionEffectSet effectSet = SolveContent(command, set.m_Data, targets[j], hitRatio);
					if (effectSet != null)
					{
						out_effectSets.Add(effectSet);
					}
					// Set even when SolveContent returns null, so true means some living target
					// was processed.
					isSolved = true;
				}
			}
			return isSolved;
		}

		private static void CountAction(BattleCommandData command)
		{
			BattlePartyData party = command.Owner.CharaBattle.MyParty;
			// Other command types, such as cards, are not counted.
			switch (command.CommandType)
			{
			case BattleCommandData.eCommandType.NormalAttack:
				party.IncrementActionCount(BattlePartyData.eActionCountType.NormalAttackUseCount);
				break;
			case BattleCommandData.eCommandType.Skill:
			case BattleCommandData.eCommandType.WeaponSkill:
			case BattleCommandData.eCommandType.UniqueSkill:
				party.IncrementActionCount(BattlePartyData.eActionCountType.SkillUseCount);
				break;
			}
		}

		private static float Arg(float[] args, int index)
		{
			// Missing arguments read as 0, so for short arrays the turn counts fall back to their
			// Max(1, …) minimum.
			return (args != null && index < args.Length) ? args[index] : 0f;
		}

		private static SkillActionEffectSet SolveContent(BattleCommandData command, SkillContentListDB_Data data, CharacterHandler target, float hitRatio)
		{
			CharacterHandler owner = command.Owner;
			CharacterBattleParam tgtParam = target.CharaBattle.Param;
			// A result entry is created for every processed target, even for effects that record
			// nothing in it.
			BattleCommandSolveResult.CharaResult result = command.SolveResult.GetOrAddCharaResult(target);
			float[] args = data.m_Args;
			SkillActionEffectSet effectSet = new SkillActionEffectSet(target);
			switch ((eSkillContentType)data.m_Type)
			{
			case eSkillContentType.Attack:
				// Attack writes its hits into result itself and produces no effect set.
				SolveAttack(command, args, target, hitRatio, result);
				return null;

			case eSkillContentType.Recover:
				{
					int value = 0;
					bool isUnhappy = tgtParam.IsEnableStateAbnormal(eStateAbnormal.Unhappy);
					if (!isUnhappy)
					{
						// Caster's magic times arg0 percent times hitRatio, at least 1; magic 200,
						// arg0 150 and hitRatio 0.5 give 150.
						int power = Mathf.RoundToInt(owner.CharaBattle.Param.FixedStatus(BattleDefine.eStatus.Mgc) * Arg(args, 0) * 0.01f * hitRatio);
						value = tgtParam.CalcHp(Mathf.Max(1, power));
					}
					// Written on every recovery, so the flag shows the latest recovery on this
					// target; an Unhappy target still gets a zero-valued hit.
					result.SetIsSpecialReasonFlg(BattleCommandSolveResult.eSpecialReason.RecoveryValueIsZeroBecauseUnhappy, isUnhappy);
					result.AddRecoverHit(new BattleCommandSolveResult.HitData(value, false, 0));
					return effectSet.SetupTo_Recover(value);
				}

			case eSkillContentType.StatusChange:
				{
					float[] values = new float[(int)BattleDefine.eStatus.Num];
					bool isUp = false;
					for (int i = 0; i < values.Length; i++)
					{
						values[i] = Arg(args, i);
						if (values[i] != 0f)
						{
							// Zero entries leave that status untouched, and the turn count is at
							// least 1.
							tgtParam.SetStatusBuff((BattleDefine.eStatus)i, values[i], Mathf.Max(1, (int)Arg(args, values.Length)));
							isUp |= values[i] > 0f;
						}
					}
					float[] abs = new float[values.Length];
					for (int i = 0; i < abs.Length; i++)
					{
						abs[i] = Mathf.Abs(values[i]);
					}
					// Shown as Up if any value was positive, so a mixed buff and debuff appears as
					// Up, with absolute values.
					return isUp ? effectSet.SetupTo_StatusChange_Up(abs) : effectSet.SetupTo_StatusChange_Down(abs);
				}

			case eSkillContentType.StatusChangeReset:
				tgtParam.ResetStatusBuffAll();
				return null;

			case eSkillContentType.Abnormal:
				{
					eStateAbnormal state = (eStateAbnormal)(int)Arg(args, 0);
					// The chance adds the caster's add-probability buff, so 30 plus 20 gives a 50
					// percent roll; a chance of 0 or less never succeeds.
					float prob = Arg(args, 1) + owner.CharaBattle.Param.GetStateAbnormalAddProbabilityBuffValue();
					// The target's abnormal-disable buff blocks it regardless of the chance.
					if (!tgtParam.GetStateAbnormalDisableBuffValue() && Random.Range(0f, 100f) < prob)
					{
						tgtParam.SetStateAbnormal(state, Mathf.Max(1, (int)Arg(args, 2)));
						result.SetIsSpecialReasonFlg(BattleCommandSolveResult.eSpecialReason.BecameStateAbnormal, true);
						return effectSet.SetupTo_Abnormal(state);
					}
					return effectSet.SetupTo_AbnormalMiss();
				}

			case eSkillContentType.AbnormalRecover:
				// The flag is set only when something was actually cured, but the effect is shown
				// either way.
				if (tgtParam.IsEnableStateAbnormalAny())
				{
					tgtParam.ResetStateAbnormalAll();
					result.SetIsSpecialReasonFlg(BattleCommandSolveResult.eSpecialReason.RecoverdStateAbnormal, true);
				}
				return effectSet.SetupTo_AbnormalRecover();

			case eSkillContentType.AbnormalDisable:
				// Stored with value 1 for arg0 turns, at least 1.
				tgtParam.GetStateAbnormalDisableBuff().Set(1f, Mathf.Max(1, (int)Arg(args, 0)));
				return null;

			case eSkillContentType.AbnormalAdditionalProbability:
				tgtParam.GetStateAbnormalAddProbabilityBuff().Set(Arg(args, 0), Mathf.Max(1, (int)Arg(args, 1)));
				return effectSet.SetupTo_AbnormalAdditionalProbability(Arg(args, 0) > 0f);

			case eSkillContentType.ElementResist:
				{
					SkillActionEffectSet ret = null;
					// Every nonzero entry is applied, but only the first is shown: positive as Up,
					// negative as Down with its magnitude.
					for (int i = 0; i < (int)eElementType.Num; i++)
					{
						float value = Arg(args, i);
						if (value == 0f)
						{
							continue;
						}
						tgtParam.SetResistElement((eElementType)i, value, Mathf.Max(1, (int)Arg(args, (int)eElementType.Num)));
						if (ret == null)
						{
							ret = value > 0f ? effectSet.SetupTo_ElementResist_Up((eElementType)i, value) : effectSet.SetupTo_ElementResist_Down((eElementType)i, -value);
						}
					}
					// Null when every resist value is 0.
					return ret;
				}

			case eSkillContentType.ElementChange:
				// Overwrites the element on CharaParam. SolveAttack uses that element both as the
				// default attack element and for defense compatibility.
				target.CharaParam.ElementType = (eElementType)(int)Arg(args, 0);
				return effectSet.SetupTo_ElementChange(target.CharaParam.ElementType);

			case eSkillContentType.WeakElementBonus:
				tgtParam.GetWeakElementBonusBuff().Set(Arg(args, 0), Mathf.Max(1, (int)Arg(args, 1)));
				return effectSet.SetupTo_WeakElementBonus(Arg(args, 0));

			case eSkillContentType.NextAttackUp:
				{
					// Any arg0 other than 0 selects magic. The percent is stored as a fraction, so
					// 30 becomes 0.3 and SolveAttack multiplies the damage by 1.3.
					bool isAtk = Arg(args, 0) == 0f;
					tgtParam.SetNextBuff(isAtk ? BattleDefine.eNextBuff.Attack : BattleDefine.eNextBuff.Magic, Arg(args, 1) * 0.01f);
					return effectSet.SetupTo_NextAttackUp(isAtk, Arg(args, 1));
				}

			case eSkillContentType.NextAttackCritical:
				tgtParam.SetNextBuff(BattleDefine.eNextBuff.Critical, 1f);
				return effectSet.SetupTo_NextAttackCritical();

			case eSkillContentType.Barrier:
				// An arg0 of 40 stores a cut of 0.4, so SolveAttack keeps 60 percent of the
				// damage; the count is at least 1.
				tgtParam.SetBarrier(Arg(args, 0) * 0.01f, Mathf.Max(1, (int)Arg(args, 1)));
				return effectSet.SetupTo_Barrier();

			case eSkillContentType.RecastChange:
				target.CharaBattle.RecastChange(Arg(args, 0));
				return effectSet.SetupTo_RecastChange(Arg(args, 0) < 0f);

			case eSkillContentType.DorrivikJumpGaugeChange:
			case eSkillContentType.DorrivikJumpGaugeCoef:
				// Both types change the single gauge of the owner's BattleOrder by arg0, whoever
				// the target is.
				owner.CharaBattle.System.Order.GetGauge().CalcGauge(Arg(args, 0));
				return effectSet.SetupTo_DorrivikJumpGaugeChange();

			case eSkillContentType.OrderChange:
				{
					BattleOrder order = owner.CharaBattle.System.Order;
					// Starts at 1 so the acting frame keeps its place. Every other frame matched
					// to the target is shifted and floored at 0, so 120 with -50 becomes 70.
					for (int i = 1; i < order.GetFrameNum(); i++)
					{
						BattleOrder.FrameData frame = order.GetFrameDataAt(i);
						if (frame.CompareOwnerCharaOnly(target))
						{
							frame.m_OrderValue = Mathf.Max(0f, frame.m_OrderValue + Arg(args, 0));
						}
					}
					// Re-sorted because the changed values can reorder frames.
					order.SortOrder();
					return null;
				}

			case eSkillContentType.HateChange:
				tgtParam.GetHateChange().Set(Arg(args, 0), Mathf.Max(1, (int)Arg(args, 1)));
				return effectSet.SetupTo_HateChange(Arg(args, 0) > 0f, Arg(args, 0));

			case eSkillContentType.ChargeChange:
				tgtParam.CalcChargeCountMax((int)Arg(args, 0));
				return effectSet.SetupTo_ChargeChange(Arg(args, 0) > 0f);

			case eSkillContentType.ChainCoefChange:
				target.CharaBattle.MyParty.SetTogetherAttackChainCoefChange(Arg(args, 0));
				return effectSet.SetupTo_ChainCoefChange();

			case eSkillContentType.Card:
				{
					BattleCommandData card = new BattleCommandData();
					// A new Card command owned by the caster, using skill ID arg1 at the command's
					// skill level.
					card.Setup(BattleCommandData.eCommandType.Card, -1, owner, (int)Arg(args, 1), command.SkillLv, command.SkillLv, 0, -1, true);
					BattleOrder order = owner.CharaBattle.System.Order;
					BattleOrder.CardArguments cardArgs = new BattleOrder.CardArguments(Mathf.Max(1, (int)Arg(args, 0)), (int)Arg(args, 1), command.CommandIndex, card);
					// Queued at the caster's speed-based order value with arg0 uses, at least 1.
					// This runs once per living target, so a multi-target set queues one card per
					// target.
					order.AddFrameData(BattleOrder.eFrameType.Card, owner, CalcOrderValue(owner.CharaBattle.Param.FixedSpd()), cardArgs);
					order.SortOrder();
					command.SolveResult.m_IsCreatedCard = true;
					return null;
				}

			case eSkillContentType.StunRecover:
				target.CharaBattle.ResetStun();
				return effectSet.SetupTo_StunRecover();

			case eSkillContentType.Regene:
				// arg0 is stored as the percent of max HP that SolveRegene heals.
				tgtParam.GetRegene().Set(Arg(args, 0), Mathf.Max(1, (int)Arg(args, 1)));
				return effectSet.SetupTo_Regene();
			}
			// Content types not handled change nothing and show no effect.
			return null;
		}

		// ダメージ = 攻撃(魔力) * 威力% * 攻撃/(攻撃+防御) に、属性・会心・防御・バリア・連撃を掛ける.
		private static void SolveAttack(BattleCommandData command, float[] args, CharacterHandler target, float hitRatio, BattleCommandSolveResult.CharaResult result)
		{
			CharacterHandler owner = command.Owner;
			CharacterBattleParam ownParam = owner.CharaBattle.Param;
			CharacterBattleParam tgtParam = target.CharaBattle.Param;
			// Without skill parameters the attack counts as a physical normal attack; only the two
			// magic skill types use Mgc against MDef.
			eSkillType skillType = command.SkillParam != null ? (eSkillType)command.SkillParam.m_SkillType : eSkillType.NormalAttack_atk;
			bool isMagic = skillType == eSkillType.NormalAttack_mgc || skillType == eSkillType.Attack_mgc;

			float atk = ownParam.FixedStatus(isMagic ? BattleDefine.eStatus.Mgc : BattleDefine.eStatus.Atk);
			float def = tgtParam.FixedStatus(isMagic ? BattleDefine.eStatus.MDef : BattleDefine.eStatus.Def);
			// atk appears twice, so equal atk and def halve the result: atk 100, def 100, power
			// 200, load 1 and hitRatio 1 give 100.
			float damage = atk * Arg(args, 0) * 0.01f * command.LoadFactor * atk / (atk + def) * hitRatio;
			damage *= 1f + ownParam.GetNextBuffCoef(isMagic ? BattleDefine.eNextBuff.Magic : BattleDefine.eNextBuff.Attack);

			// 属性.
			List<eElementType> elements = new List<eElementType>();
			for (int i = 0; i < (int)eElementType.Num; i++)
			{
				if (Arg(args, i + 2) != 0f)
				{
					elements.Add((eElementType)i);
				}
			}
			// With no element flag set, the attacker's own element is used, so every attack has at
			// least one element.
			if (elements.Count == 0)
			{
				elements.Add(owner.CharaParam.ElementType);
			}
			int compatibility = JudgeElementCompatibility(elements, target.CharaParam.ElementType);
			if (compatibility > 0)
			{
				// Weak hits multiply by 1.5 plus the bonus percent, so a bonus of 20 gives 1.7.
				damage *= WEAK_COEF + ownParam.GetWeakElementBonusBuffValue() * 0.01f;
			}
			else if (compatibility < 0)
			{
				damage *= REGIST_COEF;
			}
			float resist = 0f;
			for (int i = 0; i < elements.Count; i++)
			{
				resist += tgtParam.GetResistElement(elements[i]);
			}
			// Resistance is averaged over the attack elements. Values 20 and 0 average 10 and keep
			// 90 percent, 100 or more zeroes the damage before the final minimum of 1, and
			// negative resistance raises damage.
			damage *= Mathf.Max(0f, 1f - resist / elements.Count * 0.01f);

			// 会心.
			float luck = ownParam.FixedStatus(BattleDefine.eStatus.Luck);
			float tgtLuck = tgtParam.FixedStatus(BattleDefine.eStatus.Luck);
			// A pending critical buff forces a critical. Otherwise the chance is 5 percent scaled
			// by the luck ratio, so luck 20 against 10 gives 10 percent.
			bool isCritical = ownParam.GetNextBuffCoef(BattleDefine.eNextBuff.Critical) > 0f
				|| Random.Range(0f, 100f) < CRITICAL_PROB_BASE * luck / Mathf.Max(1f, tgtLuck);
			if (isCritical)
			{
				damage *= CRITICAL_COEF;
			}

			if (tgtParam.IsGuard())
			{
				damage *= GUARD_COEF;
			}
			damage *= 1f - tgtParam.GetBarrierCutRatio();
			// Each chain step adds 0.1 plus the party's chain coefficient change; a chain count of
			// 2 gives ×1.2.
			damage *= 1f + owner.CharaBattle.TogetherAttackChainCount * (CHAIN_COEF + owner.CharaBattle.MyParty.GetTogetherAttackChainCoefChange());
			// Final spread of plus or minus 5 percent.
			damage *= 1f + Random.Range(-DAMAGE_RANDOM_RANGE, DAMAGE_RANDOM_RANGE);

			// 次の攻撃への補正は、攻撃したターンの終わりに消える.
			ownParam.UseNextBuff(isMagic ? BattleDefine.eNextBuff.Magic : BattleDefine.eNextBuff.Attack);
			ownParam.UseNextBuff(BattleDefine.eNextBuff.Critical);

			// At least 1 damage after rounding; the HP change returned by CalcHp is what gets
			// recorded.
			int value = tgtParam.CalcHp(-Mathf.Max(1, Mathf.RoundToInt(damage)));
			result.AddDamageHit(new BattleCommandSolveResult.HitData(value, isCritical, compatibility));

			// Marks the target as attacked, and as attacked while asleep when Sleep is active.
			tgtParam.SetWasAttacked(true);
			if (tgtParam.IsEnableStateAbnormal(eStateAbnormal.Sleep))
			{
				tgtParam.SetWasAttackedOnSleeping(true);
			}

			// スタン値. 最大HPに対するダメージの割合に比例し、弱点なら増える.
			float stun = BattleUtility.DefVal(eBattleDefineDB.StunValueMax) * -value / Mathf.Max(1f, tgtParam.FixedMaxHp())
				* (1f + Arg(args, 1) * 0.01f) * (compatibility > 0 ? WEAK_COEF : (compatibility < 0 ? REGIST_COEF : 1f));
			// Stun grows with the share of max HP lost, with arg1 and with the element result.
			// Maximum 100 and 200 damage on 1000 HP give 20; arg1 50 makes 30, and a weak hit
			// makes 45. It is added only when the target is not already stunned.
			if (!target.CharaBattle.IsStun())
			{
				target.CharaBattle.CalcStunValue(stun);
				owner.CharaBattle.SetIsStunerJudged(true);
			}

			// Only the first character to defeat a target is kept for this command.
			if (tgtParam.GetHp() <= 0 && !command.SolveResult.m_CharaDiedWithThisCommand.ContainsKey(target))
			{
				command.SolveResult.m_CharaDiedWithThisCommand.Add(target, owner);
			}
		}
	}
}
