/*
 * Decides an enemy's action each turn: which battle command to use and which join slot it targets.
 * SolveBattleAI uses the charge command list when the charge count is full; otherwise it first
 * applies pattern changes and then reads the current pattern's command list.
 * SolveBattleAI_CommandDatas takes the first command data that is under its cap and whose
 * conditions all pass, then picks a weighted exec entry. The target comes from SolveTargetJoin,
 * which either rotates targets or scores candidates by random hate, hate-change value and matched
 * single conditions. Results are written to the returned object and to the executor's battle
 * state: pattern index, party single target, AI flags, exec counts and action-count reset
 * requests.
 */
using System;
using System.Collections.Generic;


namespace Star
{
	/// <summary>
	/// Has no fields. Every result goes either to the returned BattleAISolveResult or into the
	/// executor's CharaBattle and party objects.
	/// </summary>
	public static class BattleAIParser
	{
		/// <summary>
		/// 敵AIの演算
		/// </summary>
		public static BattleAISolveResult SolveBattleAI(CharacterHandler executor)
		{
			// A fresh result starts with command index -1 and target None, and both solve paths
			// overwrite these values.
			BattleAISolveResult result = new BattleAISolveResult();

			// At full charge the charge command list is used, and pattern changes are not
			// evaluated on that turn.
			if(executor.CharaBattle.Param.IsChargeCountMax()){
				SolveBattleAI_ChargeSkill(executor, result);
			}else{
				SolveBattleAI_Skill(executor, result);
			}

			return result;
		}

		// 溜め攻撃のAI判定
		private static void SolveBattleAI_ChargeSkill(CharacterHandler executor, BattleAISolveResult out_result)
		{
            out_result.m_IsChargeSkill = true;
			// Charge commands belong to no pattern, so -1 is the pattern key under which their
			// exec counts are read and incremented.
			int patternIndex = -1;
			bool isExec = SolveBattleAI_CommandDatas(
				executor,
                executor.CharaBattle.GetUniqueSkillCommandDatas(),
				patternIndex,
				executor.BattleAIData.m_ChargeCommandDatas,
                executor.BattleAIData.m_SingleTargetPriorityWhenHateSame,
				out_result
			);
		}

		// 通常行動のAI判定
		private static void SolveBattleAI_Skill(CharacterHandler executor, BattleAISolveResult out_result)
		{
            out_result.m_IsChargeSkill = false;
			// パターン移行
			SolveBattleAI_ChangePattern(executor);

			// The index is read after the change step, so a switch made this turn takes effect at
			// once. An index past the end of the pattern list falls back to pattern 0.
			int patternIndex = executor.CharaBattle.GetAIPatternIndex();
			if(patternIndex >= executor.BattleAIData.m_PatternDatas.Count){
				patternIndex = 0;
			}

            BattleAIPatternData patternData = executor.BattleAIData.m_PatternDatas[patternIndex];
			bool isExec = SolveBattleAI_CommandDatas(
					executor,
					executor.CharaBattle.GetCommandDatas(),
					patternIndex,
					patternData.m_CommandDatas,
					executor.BattleAIData.m_SingleTargetPriorityWhenHateSame,
					out_result
			);
		}

		// 行動パターンチェンジのチェック、チェンジ判定の演算
		private static void SolveBattleAI_ChangePattern(CharacterHandler executor)
		{
            BattleAIData brainData = executor.BattleAIData;

            // チェンジデータが1以下の場合は、遷移先がない
            if(brainData.m_PatternDatas.Count <= 1){
                return;
            }

			// チェンジ条件がない場合は、遷移しない
			if(brainData.m_PatternChangeDatas.Count <= 0){
				return;
			}

			// 優先度順に判定
			for(int i=0; i<brainData.m_PatternChangeDatas.Count; i++){
				// ヒット済みの場合はスルー
				if(executor.CharaBattle.IsAIPatternChangeHitIndex(i)){
					continue;
				}

				BattleAIPatternChangeData changeData = brainData.m_PatternChangeDatas[i];
				// All conditions of an entry must pass. The first entry in list order that passes
				// and points to a different pattern wins, and no later entry is checked this turn.
				if(JudgeBattleAIPatternChangeConditions(executor, changeData.m_Conditions)){
					// 遷移先のパターンへ移行
					if(executor.CharaBattle.GetAIPatternIndex() != changeData.m_ChangeToPatternIndex){
						executor.CharaBattle.SetAIPatternIndex(changeData.m_ChangeToPatternIndex);
						// Marks entry i as used, so the IsAIPatternChangeHitIndex check above
						// skips it on later calls.
						executor.CharaBattle.AddAIPatternChangeHitIndex(i);
						break;
					}
				}
			}
		}


        // コマンドデータを演算し、コマンドのインデックスとターゲットキャラハンドラを取得する。
        private static bool SolveBattleAI_CommandDatas(CharacterHandler executor,
                                                       List<BattleCommandData> commands,
                                                       int patternIndex,
                                                       List<BattleAICommandData> aiCommandDatas,
                                                       eSingleTargetPriorityWhenHateSame singleTargetPriorityWhenHateSame,
                                                       BattleAISolveResult out_result)
		{
			// A value of -1 means no command data qualified. Otherwise it is the position in
			// aiCommandDatas, and that position also keys the exec counter.
			int currentExecDataIndex = -1;

			// 条件を満たしているコマンドデータを絞り込み
            if (null != aiCommandDatas)
            {
                for (int i = 0; i < aiCommandDatas.Count; ++i)
                {
                    // 実行数が設定されている場合はみる
                    if (0 < aiCommandDatas[i].m_ExecNum)
                    {
                        //実行回数を越えている場合はみない
                        int execed_num = executor.CharaBattle.GetAIExecedNum(patternIndex, i);
                        // An m_ExecNum of 0 or less means no limit. Otherwise an entry already
                        // chosen m_ExecNum times under this pattern index is skipped; a cap of 2
                        // stops it after two selections.
                        if (aiCommandDatas[i].m_ExecNum <= execed_num)
                        {
                            continue;
                        }
                    }

                    // 条件を満たしているかどうかチェック
                    if (JudgeBattleAICommandConditions(executor, aiCommandDatas[i].m_Conditions))
                    {
                        // List order is the priority, so the first qualifying entry is chosen even
                        // when later ones also qualify. An entry with an empty condition list
                        // always qualifies.
                        currentExecDataIndex = i;
                        break;
                    }
                }
            }

            if (-1 != currentExecDataIndex)
			{
                // Once the entry is chosen, each target-party action-count condition it holds asks
                // the target party to reset that counter.
                BattleAICommandData commandData = aiCommandDatas[currentExecDataIndex];

				// アクション回数リセットフラグチェック
				RequestResetActionCount(executor.CharaBattle.TgtParty, commandData.m_Conditions);

				// 条件を満たす行動が存在する場合

				// 選択率に応じて行動パターン決定
				int execDataIndex = -1;

				// 元データの設定に問題があり、選択率が0％の場合はランダムで選ぶようにする。
				float ratioSum = 0.0f;
                int dataCount = commandData.m_ExecDatas.Count;
				for (int i = 0; i < dataCount; ++i)
				{
					ratioSum += commandData.m_ExecDatas[i].m_Ratio;
				}
				// If every ratio is 0, the divisor becomes 100 so no division by zero occurs.
				// Every ratio then stays 0, so the roll below matches only when r is exactly 0,
				// and otherwise the fallback picks entry 0.
				if(ratioSum == 0.0f)
				{
					ratioSum = 100.0f;
				}

				// 選択率を求める
				float[] ratios = new float[dataCount];
				for (int i = 0; i < dataCount; ++i)
				{
					// Ratios are normalised to fractions of their sum, so 30 and 70 become 0.3 and
					// 0.7. The integer m_Ratio is divided by a float, so nothing is truncated.
					ratios[i] = commandData.m_ExecDatas[i].m_Ratio/ratioSum;
				}

				// Unity's float Random.Range includes both ends, so r lies in [0, 1].
				float r = UnityEngine.Random.Range(0.0f, 1.0f);
				float threshold = 0.0f;
				for(int i=0; i<dataCount; i++){
					// Walks cumulative intervals. With 0.3 and 0.7, r = 0.5 misses [0, 0.3] and
					// then falls in [0.3, 1.0], which picks index 1. Bounds are inclusive, so a
					// value exactly on a boundary goes to the earlier entry.
					if(r >= threshold && r <= threshold + ratios[i]){
						execDataIndex = i;
						break;
					}
					threshold += ratios[i];
				}
				// Catches a roll that no interval covered, for example when float rounding leaves
				// the running total just below r.
				if(execDataIndex == -1)
				{
					execDataIndex = 0;
				}

                // The chosen entry supplies the command index, the target mode, the single
                // conditions and the flags written below.
                BattleAIExecData execData = commandData.m_ExecDatas[execDataIndex];

				out_result.m_CommandIndex = execData.m_CommandIndex;
                int commandNum = commands.Count;
                // A command index past the end of the character's command list falls back to
                // command 0.
                if (out_result.m_CommandIndex >= commandNum)
				{
					out_result.m_CommandIndex = 0;
				}

				// コマンドの選択率で単体コマンドのターゲットを決定する。
                out_result.m_TargetJoin = SolveTargetJoin(
                                            executor,
                                            commands[out_result.m_CommandIndex],
                                            execData.m_IsCommandTargetSelectionInOrder,
                                            execData.m_SingleConditions,
                                            singleTargetPriorityWhenHateSame);

                // ターゲットを決定する。
                executor.CharaBattle.MyParty.SingleTargetIndex = out_result.m_TargetJoin;

				// フラグ
                executor.CharaBattle.SetAIWriteFlags(execData.m_AIFlags);

                // 行動回数を加算する。
                executor.CharaBattle.IncrementAIExecedNum(patternIndex, currentExecDataIndex);

				// Exec counts, flags and reset requests change only on this path, after the party
				// single target has been set.
				return true;
			}
			else
			{
				// どの条件も満たしていない場合

                // 最初のコマンド
                out_result.m_CommandIndex = 0;

                // ターゲットを決定する。(最初のコマンドの情報を使って決定する)
                out_result.m_TargetJoin = SolveTargetJoin(
                                            executor,
                                            commands[out_result.m_CommandIndex],
                                            false,                                  // 順番選択しない
                                            null,                                   // 単体条件なし
                                            singleTargetPriorityWhenHateSame);

				// ターゲットを決定する。
                executor.CharaBattle.MyParty.SingleTargetIndex = out_result.m_TargetJoin;
			}

			// No entry qualified. Command 0 was used with plain hate targeting, without rotation
			// or single conditions, and no exec count, flag or reset request was touched.
			return false;
		}

		// 行動チェンジ条件満たしているかどうかチェック
		private static bool JudgeBattleAIPatternChangeConditions(CharacterHandler executor, List<BattleAIPatternChangeCondition> conditions)
		{
			// AND
			for(int i=0; i<conditions.Count; i++){
				// Uses AND logic: any failing condition returns false, and an empty list passes.
				if(!JudgeBattleAIPatternChangeCondition(executor, conditions[i])){
					return false;
				}
			}

			return true;
		}

		private static bool JudgeBattleAIPatternChangeCondition(CharacterHandler executor, BattleAIPatternChangeCondition condition)
		{
			switch(condition.m_Type){
			default :
				break;
			}

			return false;
		}


		// コマンド条件満たしているかどうかチェック
		private static bool JudgeBattleAICommandConditions(CharacterHandler executor, List<BattleAICommandCondition> conditions)
		{
			// AND
			for(int i=0; i<conditions.Count; i++){
				// Stops at the first failing condition. An empty list returns true, so a command
				// data with no conditions always qualifies.
				if(!JudgeBattleAICommandCondition(executor, conditions[i])){
					return false;
				}
			}

			return true;
		}

		private static bool JudgeBattleAICommandCondition(CharacterHandler executor, BattleAICommandCondition condition)
		{
			// Each type dispatches to its own judge. A type without a case yields false, which
			// fails the whole AND.
			switch(condition.m_Type){
			case eBattleAICommandConditionType.Self_HpRange :
				return Judge_Self_HpRange(executor, condition);
			case eBattleAICommandConditionType.Self_StateAbnormal:
				return Judge_Self_StateAbnormal(executor, condition);
			case eBattleAICommandConditionType.Self_StatusChange :
				return Judge_Self_StatusChange(executor, condition);
			case eBattleAICommandConditionType.Self_ChargeCount :
				return Judge_Self_ChargeCount(executor, condition);
			case eBattleAICommandConditionType.MyParty_AliveNum :
				return Judge_MyParty_AliveNum(executor, condition);
			case eBattleAICommandConditionType.TgtParty_AliveNum :
				return Judge_TgtParty_AliveNum(executor, condition);
			case eBattleAICommandConditionType.TgtParty_StateAbnormalCount :
				return Judge_TgtParty_StateAbnormalCount(executor, condition);
			case eBattleAICommandConditionType.TgtParty_NormalAttackUseCount :
				return Judge_TgtParty_NormalAttackUseCount(executor, condition);
			case eBattleAICommandConditionType.TgtParty_SkillUseCount :
				return Judge_TgtParty_SkillUseCount(executor, condition);
			case eBattleAICommandConditionType.TgtParty_TogetherAttackUseCount :
				return Judge_TgtParty_TogetherAttackUseCount(executor, condition);
			case eBattleAICommandConditionType.TgtParty_MemberChangeCount :
				return Judge_TgtParty_MemberChangeCount(executor, condition);
			case eBattleAICommandConditionType.Flag:
				return Judge_Flag(executor, condition);
			default :
				break;
			}

			return false;
		}


		//-------------------------------------------

		/// <summary>
		/// コマンド条件:自分のHP割合をチェック
		/// </summary>
		private static bool Judge_Self_HpRange(CharacterHandler executor, BattleAICommandCondition condition)
		{
			// The args hold percentages, so 0 and 50 become the 0.0 to 0.5 range passed to
			// IsHpRange.
			return executor.CharaBattle.Param.IsHpRange(condition.m_Args[0] / 100f, condition.m_Args[1] / 100f);
		}

		/// <summary>
		/// コマンド条件：自分の状態異常をチェック
		/// </summary>
        private static bool Judge_Self_StateAbnormal(CharacterHandler executor, BattleAICommandCondition condition)
		{
			// Arg 0 selects what to test: 0 and 1 test for any abnormal state, and values from 2
			// upward are cast to eStateAbnormal after subtracting 2. Arg 1 inverts the result.
			int elem_type  = (int)condition.m_Args[0];
			int judge_type = (int)condition.m_Args[1];//0が含まれている、1が含まれていない

			switch (elem_type)
			{
			case 0:
				
				// For elem 0, judge 0 passes when no abnormal state is active and judge 1 passes
				// when one is. Elem 1 is the reverse.
				if (judge_type == 0)
				{
                    if (!executor.CharaBattle.Param.IsEnableStateAbnormalAny())
					{
						return true;
					}
				}
				else
				{
                    if (executor.CharaBattle.Param.IsEnableStateAbnormalAny())
					{
						return true;
					}
				}
				return false;

			case 1:
				if (judge_type == 0)
				{
                    if (executor.CharaBattle.Param.IsEnableStateAbnormalAny())
					{
						return true;
					}
				}
				else
				{
                    if (!executor.CharaBattle.Param.IsEnableStateAbnormalAny())
					{
						return true;
					}
				}
				return false;

			default:
				{
					// Elem 5 checks eStateAbnormal value 3. Judge 0 passes if that state is
					// active, and any other judge value passes if it is not.
					eStateAbnormal state_abnomal = (eStateAbnormal)(elem_type - 2);
                    bool tmp = executor.CharaBattle.Param.IsEnableStateAbnormal(state_abnomal);
					if (judge_type == 0)
					{
						if (tmp)
						{
							return true;
						}
					}
					else
					{
						if (!tmp)
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// コマンド条件：自分の状態変化のチェック
		/// </summary>
		private static bool Judge_Self_StatusChange(CharacterHandler executor, BattleAICommandCondition condition)
		{
			// Ranges of arg 0: 0 to 5 test for a buff (a positive flag) on that status, and 6 to
			// 11 test for a debuff (a negative flag) on the status at arg minus 6. 13 tests for
			// any buff, 14 for any debuff, and every other value, 12 included, tests whether all
			// flags are 0.
			int elem_type = (int)condition.m_Args[0];
			int judge_type = (int)condition.m_Args[1];//0が含まれている、1が含まれていない

            // Holds one signed entry per status, indexed by BattleDefine.eStatus. Positive and
            // negative values are read as buff and debuff below.
            int[] value = executor.CharaBattle.Param.GetStatusBuffFlags();

			if (elem_type >= 0 && elem_type < 6)
			{
				BattleDefine.eStatus status = (BattleDefine.eStatus)(elem_type);
				int tmp = value[(int)status];
				if (judge_type == 0)
				{
					if (tmp > 0)
					{
						return true;
					}
				}
				else
				{
					if (tmp <= 0)
					{
						return true;
					}
				}
			}
			else if (elem_type >= 6 && elem_type < 12)
			{
				// Elem 8 reads status 2, and judge 0 then passes when value[2] is below 0.
				BattleDefine.eStatus status = (BattleDefine.eStatus)(elem_type - 6);
				int tmp = value[(int)status];
				if (judge_type == 0)
				{
					if (tmp < 0)
					{
						return true;
					}
				}
				else
				{
					if (tmp >= 0)
					{
						return true;
					}
				}
			}
			else if (elem_type == 13)//ばふの何らかがかかっていないか
			{
				if (judge_type == 0)
				{
					for (int i = 0; i < value.Length; i++)
					{
						if (value[i] > 0)
						{
							return true;
						}
					}
				}
				else
				{
					// For judge 1 the flag starts true and any positive entry clears it, so the
					// check passes only when no buff is present.
					bool is_buff = true;
					for (int i = 0; i < value.Length; i++)
					{
						if (value[i] > 0)
						{
							is_buff = false;
						}
					}
					if (is_buff)
					{
						return true;
					}
				}
			}
			else if (elem_type == 14)//デバフの何らかがかかっていないか
			{
				if (judge_type == 0)
				{
					for (int i = 0; i < value.Length; i++)
					{
						if (value[i] < 0)
						{
							return true;
						}
					}
				}
				else
				{
					// Mirrors the buff case: any negative entry clears the flag, so judge 1 passes
					// only when no debuff is present.
					bool is_buff = true;
					for (int i = 0; i < value.Length; i++)
					{
						if (value[i] < 0)
						{
							is_buff = false;
						}
					}
					if (is_buff)
					{
						return true;
					}
				}
			}
			else
			{
				// In this fallback, judge 0 passes when every flag is exactly 0, and any other
				// judge value passes when at least one flag is nonzero.
				if (judge_type == 0)
				{
					bool is_buff = true;
					for (int i = 0; i < value.Length; i++)
					{
						if (value[i] != 0)
						{
							is_buff = false;
						}
					}
					if (is_buff)
					{
						return true;
					}
				}
				else
				{
					for (int i = 0; i < value.Length; i++)
					{
						if (value[i] != 0)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// コマンド条件：自分の溜め回数チェック
		/// </summary>
		private static bool Judge_Self_ChargeCount(CharacterHandler executor, BattleAICommandCondition condition)
		{
			// Arg 0 is the threshold and arg 1 the comparison: 0 means charge count >= threshold,
			// 1 means <=, and 2 means equal. Any other comparison value fails.
			int args0 = (int)condition.m_Args[0];
			int judge_type = (int)condition.m_Args[1];//0以上1以下2一致

            int value = executor.CharaBattle.Param.GetChargeCount();

			switch (judge_type)
			{
			case 0:
				if (value >= args0)
				{
					return true;
				}
				break;
			case 1:
				if (value <= args0)
				{
					return true;
				}
				break;
			case 2:
				if (value == args0)
				{
					return true;
				}
				break;
			}

			return false;
		}

		/// <summary>
		/// コマンド条件：自分パーティのキャラ数チェック
		/// </summary>
		private static bool Judge_MyParty_AliveNum(CharacterHandler executor, BattleAICommandCondition condition)
		{
            int args0 = (int)condition.m_Args[0];
            int judge_type = (int)condition.m_Args[1];//0以上1以下2一致

            // Counts joined members with GetJoinCharaNum(true) and uses the same 0/1/2 comparison
            // scheme, so args {2, 1} pass with one or two members.
            int value = executor.CharaBattle.MyParty.GetJoinCharaNum(true);

            switch (judge_type)
            {
            case 0:
                if (value >= args0)
                {
                    return true;
                }
                break;
            case 1:
                if (value <= args0)
                {
                    return true;
                }
                break;
            case 2:
                if (value == args0)
                {
                    return true;
                }
                break;
            }

            return false;
		}

		/// <summary>
		/// コマンド条件：相手パーティのキャラ数チェック
		/// </summary>
		private static bool Judge_TgtParty_AliveNum(CharacterHandler executor, BattleAICommandCondition condition)
		{
            int args0 = (int)condition.m_Args[0];
            int judge_type = (int)condition.m_Args[1];//0以上1以下2一致

            // Same scheme as the own-party check, applied to the opposing party.
            int value = executor.CharaBattle.TgtParty.GetJoinCharaNum(true);

            switch (judge_type)
            {
            case 0:
                if (value >= args0)
                {
                    return true;
                }
                break;
            case 1:
                if (value <= args0)
                {
                    return true;
                }
                break;
            case 2:
                if (value == args0)
                {
                    return true;
                }
                break;
            }

            return false;
		}

		/// <summary>
		/// コマンド条件：相手パーティの状態異常している数をチェック
		/// </summary>
		private static bool Judge_TgtParty_StateAbnormalCount(CharacterHandler executor, BattleAICommandCondition condition)
		{
			// Takes three args: a state selector, a count and a comparison. Selector 0 counts
			// members with no abnormal state, 1 counts those with any, and 2 upward counts a
			// specific eStateAbnormal at selector minus 2.
			int elem_type = (int)condition.m_Args[0];
			int num = (int)condition.m_Args[1];
			int judge_type = (int)condition.m_Args[2];//0以上1以下2一致

			int value = 0;

			switch (elem_type)
			{
			case 0:
                value = executor.CharaBattle.TgtParty.GetStateAbnormalCountNone(true);
				break;
			case 1:
                value = executor.CharaBattle.TgtParty.GetStateAbnormalCountAny(true);
				break;
			default:
				{
					eStateAbnormal state_abnomal = (eStateAbnormal)(elem_type - 2);
                    value = executor.CharaBattle.TgtParty.GetStateAbnormalCountSpecific(state_abnomal, true);
				}
				break;
			}


			// Compares the counted members with the count arg. Selector 1, count 2 and comparison
			// 0 pass when at least two opponents have any abnormal state.
			switch (judge_type)
			{
			case 0:
				if (value >= num)
				{
					return true;
				}
				break;
			case 1:
				if (value <= num)
				{
					return true;
				}
				break;
			case 2:
				if (value == num)
				{
					return true;
				}
				break;
			}

			return false;
		}

		/// <summary>
		/// コマンド条件：通常攻撃を使用した回数をチェック
		/// </summary>
		private static bool Judge_TgtParty_NormalAttackUseCount(CharacterHandler executor, BattleAICommandCondition condition)
		{
			int num = (int)condition.m_Args[0];

			// Passes once the opposing party's counter reaches arg 0. When the command data
			// holding this condition is chosen, RequestResetActionCount asks for this counter to
			// be reset.
			int value = executor.CharaBattle.TgtParty.GetActionCount(BattlePartyData.eActionCountType.NormalAttackUseCount);

			if (value >= num)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// コマンド条件：スキル（通常攻撃以外）使用回数をチェック
		/// </summary>
		private static bool Judge_TgtParty_SkillUseCount(CharacterHandler executor, BattleAICommandCondition condition)
		{
			int num = (int)condition.m_Args[0];

			// Same threshold test as the normal-attack check, applied to the skill-use counter.
			int value = executor.CharaBattle.TgtParty.GetActionCount(BattlePartyData.eActionCountType.SkillUseCount);

			if (value >= num)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// コマンド条件：合体技を使用した回数をチェック
		/// </summary>
		private static bool Judge_TgtParty_TogetherAttackUseCount(CharacterHandler executor, BattleAICommandCondition condition)
		{
			int num = (int)condition.m_Args[0];

			// Same threshold test, applied to the together-attack counter.
			int value = executor.CharaBattle.TgtParty.GetActionCount(BattlePartyData.eActionCountType.TogetherAttackUseCount);

			if (value >= num)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// コマンド条件：メンバーチェンジした回数をチェック
		/// </summary>
		private static bool Judge_TgtParty_MemberChangeCount(CharacterHandler executor, BattleAICommandCondition condition)
		{
			int num = (int)condition.m_Args[0];

			// Same threshold test, applied to the member-change counter.
			int value = executor.CharaBattle.TgtParty.GetActionCount(BattlePartyData.eActionCountType.MemberChangeCount);

			if(value >= num)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// コマンド条件：フラグがセット(フラグON)されているかどうか
		/// </summary>
		private static bool Judge_Flag(CharacterHandler executor, BattleAICommandCondition condition)
		{
			List<BattleAIFlag> flags = new List<BattleAIFlag>();

			// フラグは1データで、フラグ名とON/OFF属性が入っている。
			int flag_num = condition.m_Args.Length / 2;

			// Args are read in pairs of flag ID and state, where 1 means on and any other value
			// means off. {3, 1, 5, 0} builds ID 3 on and ID 5 off, and a trailing odd value is
			// ignored.
			for(int i=0; i<flag_num; i++){
				BattleAIFlag flag = new BattleAIFlag();

				flag.m_ID = (int)condition.m_Args[i*2];
				flag.m_IsFlag = ((int)condition.m_Args[i*2+1] == 1) ? true : false;

				flags.Add(flag);
			}

			// All rebuilt flags go to JudgeAIFlags in one call, and its answer is the condition
			// result.
			if(executor.CharaBattle.JudgeAIFlags(flags)){
				return true;
			}
			return false;
		}

		//-------------------------------------------


		/// <summary>
		/// 行動の対象Joinを求める
		/// </summary>
		private static BattleDefine.eJoinMember SolveTargetJoin(CharacterHandler executor, BattleCommandData commandData, bool isCommandTargetSelectionInOrder, List<BattleAICommandTargetSingleCondition> singleConditions, eSingleTargetPriorityWhenHateSame singleTargetPriorityWhenHateSame)
		{
			List<CharacterHandler> targetCandidates = null;

            // Only single-target commands get a chosen target: TgtSingle picks among the opposing
            // joined members and MySingle among allies. Any other target type returns None at
            // once.
            switch (commandData.MainSkillTargetType)
            {
            case eSkillTargetType.TgtSingle:
                targetCandidates = executor.CharaBattle.TgtParty.GetJoinMembers(true);
                break;
			case eSkillTargetType.MySingle:
                targetCandidates = executor.CharaBattle.MyParty.GetJoinMembers(true);
				break;
			default:
				return BattleDefine.eJoinMember.None;//通常は錯乱とか、防御状態の時
			}

			// A lone candidate needs no scoring.
			if (targetCandidates.Count == 1)
			{
				return targetCandidates[0].CharaBattle.Join;
			}

            // ターゲット候補からタゲ変除外対象を除外したリストを定義。
            List<CharacterHandler> otherTargetCandidates = new List<CharacterHandler>(targetCandidates);
            // 順番固定なら、先行でタゲ変を入れているキャラを優先。
            List<CharacterHandler> priorityTargetCandidates = new List<CharacterHandler>();

			// In-order mode splits candidates by hate-change value. Positive values become
			// priority candidates, negative values are dropped from the rotation list, and zero
			// values stay only in the rotation list.
			if (isCommandTargetSelectionInOrder)
			{
				for (int i = 0; i < targetCandidates.Count; i++)
				{
					float hateRate = targetCandidates[i].CharaBattle.Param.GetHateChangeValue();
					if (hateRate > 0.0f)
					{
                        priorityTargetCandidates.Add(targetCandidates[i]);
					}
					else if (hateRate < 0.0f)
					{
                        otherTargetCandidates.Remove(targetCandidates[i]);
					}
				}

                // 優先度リストの候補が1つなら、候補確定。
				if (priorityTargetCandidates.Count == 1)
				{
                    return priorityTargetCandidates[0].CharaBattle.Join;
				}
                // 2つ以上候補がいるなら、優先度リストの中からヘイトで決める。
                else if(priorityTargetCandidates.Count > 1)
                {
                    // When there are several priority candidates, the hate scoring below is
                    // limited to them. In-order mode skips single conditions and the Join_1 bonus
                    // there.
                    targetCandidates = priorityTargetCandidates;
                }
                // otherTargetCandidatesの候補が1人だったらその候補で確定。
                // 複数なら、前回のターゲットの次から候補を順番に選ぶ。
                else if (otherTargetCandidates.Count > 0)
                {
					if (otherTargetCandidates.Count == 1)
                    {
                        return otherTargetCandidates[0].CharaBattle.Join;
                    }

                    // Rotation starts from the last single target for this target type and steps
                    // the join value by one modulo 3 until it lands on a member of
                    // otherTargetCandidates, so a previous value of 2 tries 0 first, then 1.
                    BattleDefine.eJoinMember nextTgtJoin = executor.CharaBattle.GetOldSingleTargetIndex(commandData.MainSkillTargetType);
                    bool is_other_targetable = false;
                    while(!is_other_targetable)
                    {
                        nextTgtJoin = (BattleDefine.eJoinMember)(((int)nextTgtJoin + 1) % 3);
                        for(int i=0; i<otherTargetCandidates.Count; i++)
                        {
                            if (otherTargetCandidates[i].CharaBattle.Join == nextTgtJoin)
                            {
                                is_other_targetable = true;
                                break;
                            }
                        }
                    }

                    return nextTgtJoin;
				}
			}

            // This point is reached when in-order mode is off or when there are several priority
            // candidates. It is also reached when every candidate had a negative hate-change value
            // and the rotation list is empty, in which case all candidates are scored.
            List<BattleAIHateResult> hateResults = new List<BattleAIHateResult>();

            // One struct is reused for every candidate. List.Add stores a copy of a struct, so
            // each entry keeps its own values.
            BattleAIHateResult hateResult = new BattleAIHateResult();
            int HateValueMin = (int)BattleUtility.DefVal(eBattleDefineDB.HateValueMin);
            int HateValueMax = (int)BattleUtility.DefVal(eBattleDefineDB.HateValueMax);
            int HateAIConditionCoef = (int)BattleUtility.DefVal(eBattleDefineDB.HateAIConditionCoef);
            for (int i = 0; i < targetCandidates.Count; i++)
            {
                hateResult.m_Join = targetCandidates[i].CharaBattle.Join;

				// ヘイトをランダムで決める。
                hateResult.m_HateValue = (float)UnityEngine.Random.Range(HateValueMin, HateValueMax + 1);

                float hateRate = targetCandidates[i].CharaBattle.Param.GetHateChangeValue();
                // Base hate is an integer in [HateValueMin, HateValueMax], because Unity's int
                // Random.Range excludes its max; that is why 1 is added. It is then scaled by 1
                // plus the hate-change value, so 50 with 0.2 gives 60.
                hateResult.m_HateValue *= 1.0f + hateRate;

                // 順番選択じゃなければ、条件ヒット個数と1Pキャラのヘイトを設定しておく。
                if (!isCommandTargetSelectionInOrder)
                {
                    // Each matched single condition adds HateAIConditionCoef, so two hits with a
                    // coefficient of 10 add 20. Join_1 also receives the fixed HateValueJoin1
                    // bonus.
                    hateResult.m_HitSingleConditionCount = CalcHitSingleConditionCount(executor, targetCandidates[i], singleConditions);

                    hateResult.m_HateValue += (HateAIConditionCoef * hateResult.m_HitSingleConditionCount);

				    if (hateResult.m_Join == BattleDefine.eJoinMember.Join_1)
				    {
					    hateResult.m_HateValue += BattleUtility.DefVal(eBattleDefineDB.HateValueJoin1);
				    }
                }
                else
                {
                    // In-order mode scores only random hate and the hate-change value, so hit
                    // counts are zeroed for the tie checks.
                    hateResult.m_HitSingleConditionCount = 0;
                }

                hateResults.Add(hateResult);
            }
            return SolveTargetJoinFromHateResults(hateResults, singleTargetPriorityWhenHateSame);
        }

        // 各キャラのヘイトから、ターゲットするJoinを求める
        private static BattleDefine.eJoinMember SolveTargetJoinFromHateResults(List<BattleAIHateResult> hateResults, eSingleTargetPriorityWhenHateSame singleTargetPriorityWhenHateSame)
        {
            // Only neighbours are compared, so each flag stays true only if every entry equals the
            // first. With one entry, both flags stay true.
            bool isAllHateSame = true;
            bool isAllHitSingleConditionCountSame = true;
            for (int i = 1; i < hateResults.Count; ++i)
            {
                if (hateResults[i].m_HateValue != hateResults[i - 1].m_HateValue)
                {
                    isAllHateSame = false;
                }

                if (hateResults[i].m_HitSingleConditionCount != hateResults[i - 1].m_HitSingleConditionCount)
                {
                    isAllHitSingleConditionCountSame = false;
                }
            }

            // ヘイトが全部同じ場合
            if (isAllHateSame)
            {
                // ヒットした単体条件の数が全部同じなら、先頭を選ぶ。
                if (isAllHitSingleConditionCountSame)
                {
                    // A full tie on both hate and hit count picks the first candidate in list
                    // order.
                    return hateResults[0].m_Join;
                }
                else
                {
                    // ヒットした単体条件の数が違うなら、単体条件ヒット数が最大のものを選ぶ
                    int execCommandIndex = 0;
                    for (int i = 1; i < hateResults.Count; ++i)
                    {
                        // Strict greater-than keeps the earliest index among equal maxima.
                        if (hateResults[i].m_HitSingleConditionCount > hateResults[execCommandIndex].m_HitSingleConditionCount)
                        {
                            execCommandIndex = i;
                        }
                    }

                    return hateResults[execCommandIndex].m_Join;
                }
            }

            // ヘイトが違う場合

            // ヘイト・条件ヒット個数の順番に並べ替える。
            Sort.StableSort<BattleAIHateResult>(hateResults, CompareHateResult);

            // After sorting by descending hate and then descending hit count, topHateCount counts
            // the leading entries that share the top hate. Hates 80, 80 and 60 give 2.
            int topHateIndex = 0;
            int topHateCount = 1;
            for (int i = 1; i < hateResults.Count; ++i)
            {
                if (hateResults[i].m_HateValue != hateResults[topHateIndex].m_HateValue)
                {
                    break;
                }
                ++topHateCount;
            }

            // ヘイトと単体条件ヒット数が同じ場合
            for (int i = 1; i < topHateCount; ++i)
            {
                // Cuts the leading group at the first entry whose hit count differs from the top
                // one, so only entries tied on both values remain.
                if (hateResults[i].m_HitSingleConditionCount != hateResults[topHateIndex].m_HitSingleConditionCount)
                {
                    topHateCount = i;
                    break;
                }
            }

            // ヘイトと単体条件ヒット数が同じ場合は、後で選択時の優先度で比較するため、
            // リストの先頭に来るように指定の優先度でソートする。
            if (1 < topHateCount)
            {
				// The tie-break order comes from the AI data: ABC favours lower Join
				// values, otherwise higher ones.
				if (eSingleTargetPriorityWhenHateSame.ABC == singleTargetPriorityWhenHateSame)
				{
					// Only the first topHateCount entries are reordered, and the rest keep their
					// sorted order.
					hateResults.Sort(0, topHateCount, Comparer<BattleAIHateResult>.Create(CompareHateResult_JoinABC));
				}
				else
				{
					hateResults.Sort(0, topHateCount, Comparer<BattleAIHateResult>.Create(CompareHateResult_JoinCBA));
				}
            }

            // ヘイトと単体条件ヒット数と選択時の優先度を見て、先頭のキャラを返す
            return hateResults[0].m_Join;
        }

        // ヘイトの降順、同じならＡＩ抽出条件ヒット数の降順
        private static int CompareHateResult(BattleAIHateResult A, BattleAIHateResult B)
        {
            // A negative result puts A first, so higher hate leads. Hit count breaks ties in
            // descending order, and 0 leaves the order to the sort.
            if (A.m_HateValue > B.m_HateValue)
            {
                return -1;
            }

            if (A.m_HateValue < B.m_HateValue)
            {
                return 1;
            }

            if (A.m_HitSingleConditionCount > B.m_HitSingleConditionCount)
            {
                return -1;
            }

            if (A.m_HitSingleConditionCount < B.m_HitSingleConditionCount)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Orders by ascending Join for ABC tie-breaks.
        /// </summary>
        private static int CompareHateResult_JoinABC(BattleAIHateResult A, BattleAIHateResult B)
        {
            if (A.m_Join > B.m_Join)
            {
                return 1;
            }

            if (A.m_Join < B.m_Join)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Orders by descending Join, used for every priority setting other than ABC.
        /// </summary>
        private static int CompareHateResult_JoinCBA(BattleAIHateResult A, BattleAIHateResult B)
        {
            if (A.m_Join > B.m_Join)
            {
                return -1;
            }

            if (A.m_Join < B.m_Join)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// ターゲットを選ぶ計算に使う、単体条件のヒット数を計算する
        /// </summary>
        private static int CalcHitSingleConditionCount(CharacterHandler executor, CharacterHandler targetCharaHndl, List<BattleAICommandTargetSingleCondition> singleConditions)
        {
            // 単体ターゲット指定コマンドのターゲット選択率
            int hitCount = 0;

            // A null list, passed from the no-match fallback, scores 0 hits.
            if (null != singleConditions)
            {
                for (int i = 0; i < singleConditions.Count; ++i)
                {
                    // Each passing condition adds one hit whatever its type, so a duplicated
                    // condition counts twice. A type without a case adds nothing.
                    switch (singleConditions[i].m_Type)
                    {
                        case eBattleAICommandTargetSingleConditionType.Dying:
                            if (Judge_Dying(targetCharaHndl, singleConditions[i]))
                            {
                                hitCount++;
                            }
                            break;
                        case eBattleAICommandTargetSingleConditionType.Element:
                            if (Judge_Element(targetCharaHndl, singleConditions[i]))
                            {
                                hitCount++;
                            }
                            break;
                        case eBattleAICommandTargetSingleConditionType.Class:
                            if (Judge_Class(targetCharaHndl, singleConditions[i]))
                            {
                                hitCount++;
                            }
                            break;
                        case eBattleAICommandTargetSingleConditionType.StateAbnormal:
                            if (Judge_StateAbnormal(targetCharaHndl, singleConditions[i]))
                            {
                                hitCount++;
                            }
                            break;
                        // 弱点だけ敵自身との相性で決まるので、敵自身のキャラハンドラと比較する。
                        case eBattleAICommandTargetSingleConditionType.WeakElement:
                            if (Judge_WeakElement(executor, targetCharaHndl, singleConditions[i]))
                            {
                                hitCount++;
                            }
                            break;
                    }
                }
            }

            return hitCount;
        }

		/// <summary>
		/// AI条件：瀕死状態かどうかチェック
		/// </summary>
		private static bool Judge_Dying(CharacterHandler charaHndl, BattleAICommandTargetSingleCondition singleCondition)
		{
            // The threshold is max HP times the DyingHpRatio percentage, truncated to int. A max
            // HP of 1000 at 25 gives 250, so HP of 250 or less counts as dying.
            int hp_threshold = (int)(charaHndl.CharaBattle.Param.FixedMaxHp() * (BattleUtility.DefVal(eBattleDefineDB.DyingHpRatio) * 0.01f));

            if (charaHndl.CharaBattle.Param.GetHp() <= hp_threshold)
            {
                return true;
            }

			return false;
		}

		/// <summary>
		/// AI条件：属性チェック
		/// </summary>
		private static bool Judge_Element(CharacterHandler charaHndl, BattleAICommandTargetSingleCondition singleCondition)
		{
			// Arg 0 is cast to eElementType and compared with the target's element.
			eElementType condOwnElement = (eElementType)(int)singleCondition.m_Args[0];

            if (charaHndl.CharaParam.ElementType == condOwnElement)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// AI条件：職業チェック
		/// </summary>
		private static bool Judge_Class(CharacterHandler charaHndl, BattleAICommandTargetSingleCondition singleCondition)
		{
			// Arg 0 is cast to eClassType and compared with the target's class.
			eClassType jobParam = (eClassType)(int)singleCondition.m_Args[0];

            if (charaHndl.CharaParam.ClassType == jobParam)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// AI条件：状態異常チェック
		/// </summary>
		private static bool Judge_StateAbnormal(CharacterHandler charaHndl, BattleAICommandTargetSingleCondition singleCondition)
		{
			// Selector 0 hits a target with no abnormal state, 1 hits one with any, and 2 upward
			// hits the specific eStateAbnormal at selector minus 2. Unlike the self check, there
			// is no inverting arg.
			int statusParam0 = (int)singleCondition.m_Args[0];

			switch (statusParam0)
			{
			case 0:
                if (!charaHndl.CharaBattle.Param.IsEnableStateAbnormalAny())
				{
					return true;
				}
				break;

			case 1:
                if (charaHndl.CharaBattle.Param.IsEnableStateAbnormalAny())
				{
					return true;
				}
				break;
			default:
				{
					eStateAbnormal state_abnomal = (eStateAbnormal)(statusParam0 - 2);
                    if (charaHndl.CharaBattle.Param.IsEnableStateAbnormal(state_abnomal))
					{
						return true;
					}
				}
				break;
			}

			return false;
		}

		/// <summary>
		/// AI条件：弱点チェック
		/// </summary>
		private static bool Judge_WeakElement(CharacterHandler executor, CharacterHandler targetCharaHndl, BattleAICommandTargetSingleCondition singleCondition)
		{
            // The element comes from GetStrongElementType applied to the executor's own element,
            // and a target of that element counts as a hit.
            eElementType weakType = BattleCommandParser.GetStrongElementType(executor.CharaParam.ElementType);

            if (targetCharaHndl.CharaParam.ElementType == weakType)
            {
                return true;
            }

			return false;
		}

		/// <summary>
		/// 何らかのアクション回数をリセットする。
		/// </summary>
		private static void RequestResetActionCount(BattlePartyData party, List<BattleAICommandCondition> conditions)
		{
			// Each listed condition of a counter type sends its own reset request to the given
			// party. Other condition types are ignored.
			for (int i = 0; i < conditions.Count; ++i)
			{
				switch (conditions[i].m_Type)
				{
				case eBattleAICommandConditionType.TgtParty_NormalAttackUseCount:
                    party.RequestResetActionCount(BattlePartyData.eActionCountType.NormalAttackUseCount);
					break;
				case eBattleAICommandConditionType.TgtParty_SkillUseCount:
                    party.RequestResetActionCount(BattlePartyData.eActionCountType.SkillUseCount);
					break;
				case eBattleAICommandConditionType.TgtParty_TogetherAttackUseCount:
                    party.RequestResetActionCount(BattlePartyData.eActionCountType.TogetherAttackUseCount);
					break;
				case eBattleAICommandConditionType.TgtParty_MemberChangeCount:
                    party.RequestResetActionCount(BattlePartyData.eActionCountType.MemberChangeCount);
					break;
				}
			}
		}

        /// <summary>
        /// ヘイトソート用の構造体
        /// </summary>
        private struct BattleAIHateResult
        {
            /// <summary>
            /// The target slot this score belongs to.
            /// </summary>
            public BattleDefine.eJoinMember m_Join;
            /// <summary>
            /// Random hate scaled by the hate-change value, plus any condition and Join_1 bonuses.
            /// </summary>
            public float m_HateValue;
			public int m_HitSingleConditionCount;
        };

    }

    // AI演算の結果
    public class BattleAISolveResult
    {
		// 溜め攻撃の判定中か
		public bool m_IsChargeSkill;

		// 演算結果の行動コマンドインデックス
		public int m_CommandIndex;

		// 演算結果のターゲットJoin
		public BattleDefine.eJoinMember m_TargetJoin;

		/// <summary>
		/// The defaults -1 and None mark a result that no solve step has filled yet.
		/// </summary>
		public BattleAISolveResult()
		{
			m_IsChargeSkill = false;
			m_CommandIndex = -1;
			m_TargetJoin = BattleDefine.eJoinMember.None;
		}
	}
}
