/*
 * Runs the turn cycle of a battle: status effects at turn end, sliding the action order, choosing
 * a command, running it, and cleaning up afterwards. The cycle also covers together attacks,
 * master skills, swapping members with the bench, and a friend joining part-way through. Frame 0
 * of m_Order is always treated as the current turn owner. m_InputData holds what was selected, and
 * m_ExecCommand holds the command being run until ClearExecCommand. Many steps come in pairs: one
 * method starts an action and an IsComplete/IsDone method is polled until it finishes.
 * m_DeadPlayerDatas and m_DropItemsFromChara carry results from PostAfterExecCommand into the
 * later member-change and drop-animation steps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	public partial class BattleSystem : MonoBehaviour
	{
		/// <summary>
		/// Handles one pre-end event and returns true when it showed a message or effect. It
		/// returns false when the event did not apply, for example when there is no command result,
		/// nobody can wake, or the owner frame is not a character.
		/// </summary>
		private bool TurnEndPreProcess(BattleDefine.eTurnPreEndEvent type)
		{
			switch (type)
			{
				case BattleDefine.eTurnPreEndEvent.AwakeFromSleep:
					{
						// The result comes from the command that just ran, so this case does
						// nothing after ClearExecCommand has nulled m_ExecCommand.
						BattleCommandSolveResult solveResult = null;

						if (m_ExecCommand != null)
						{
							solveResult = m_ExecCommand.SolveResult;
						}

						List<CharacterHandler> awakeResults = new List<CharacterHandler>();

						if (solveResult != null)
						{
							// Only characters the command affected, the keys of m_CharaResults,
							// are checked for waking from sleep.
							foreach (var item in solveResult.m_CharaResults.Keys)
							{
								if (item.CharaBattle.Param.CanPossibleCancelSleep())
								{
									awakeResults.Add(item);
								}
							}

							if (awakeResults.Count > 0)
							{
								// One waker gets a message with their nickname; two or more share
								// a generic message with no names.
								if (awakeResults.Count == 1)
								{
									m_BattleUI.GetBattleMessage().SetMessage(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.BattleNoticeSleepOff_Single, awakeResults[0].GetNickName()), false);
								}
								else
								{
									m_BattleUI.GetBattleMessage().SetMessage(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.BattleNoticeSleepOff_Multiple), false);
								}

								return true;
							}
						}
					}
					break;
				case BattleDefine.eTurnPreEndEvent.AbnormalPoison:
					{
						// Poison ticks only for the turn owner at order frame 0, and only when
						// that frame belongs to a character rather than another frame type.
						BattleOrder.FrameData ownerFrame = m_Order.GetFrameDataAt(0);

						if (ownerFrame.IsCharaType)
						{
							CharacterHandler owner = ownerFrame.m_Owner;
							if (owner.CharaBattle.Param.IsEnableStateAbnormal(eStateAbnormal.Poison))
							{
								// SolvePoison returns the damage points; the same number is then
								// shown at the body locator.
								int damagePoints = BattleCommandParser.SolvePoison(owner);
								owner.CharaBattle.RequestDamageMode();
								Transform trans;
								float offsetHeight;
								owner.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, false, out trans, out offsetHeight);
								m_BattleUI.DisplayDamage(damagePoints, false, 0, false, true, trans, offsetHeight);
								SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.BTL_ACT_HIT_1_SLASH, 1.0f);
								// Refreshes the status display of the owner's party slot so it
								// matches the damage just applied.
								UpdateUICharaStatus(owner.CharaBattle.MyParty.PartyType, owner.CharaBattle.Join, 1, true, false);

								return true;
							}
						}
					}
					break;
				case BattleDefine.eTurnPreEndEvent.Regene:
					{
						BattleOrder.FrameData ownerFrame = m_Order.GetFrameDataAt(0);

						if (ownerFrame.IsCharaType)
						{
							CharacterHandler owner = ownerFrame.m_Owner;
							if (owner.CharaBattle.Param.GetRegene().IsEnable())
							{
								bool isFullPoint = false;
								// SolveRegene returns the healed points and reports through
								// isFullPoint, which is passed to the display.
								int damagePoints = BattleCommandParser.SolveRegene(owner, out isFullPoint);
								// The facial change is only requested when something was actually
								// healed, so a zero result shows the number without it.
								if (damagePoints > 0)
								{
									owner.CharaBattle.RequestAutoFacial(9);
								}
								Transform trans;
								float offsetHeight;
								owner.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, false, out trans, out offsetHeight);
								m_BattleUI.DisplayDamage(damagePoints, false, 0, isFullPoint, false, trans, offsetHeight);
								UpdateUICharaStatus(owner.CharaBattle.MyParty.PartyType, owner.CharaBattle.Join, 1, true, false);
								string key = "ef_btl_recover_00";
								Vector3 pos = owner.CacheTransform.position;
								int sortingOrder = 1000;
								// Starts from the owner's position and sorting order 1000;
								// CorrectEffectParam may adjust both by ref before the effect
								// plays.
								SkillActionUtility.CorrectEffectParam(m_MainCamera, key, ref pos, ref sortingOrder);
								// The effect is turned 180 degrees around Y and parented to the
								// owner's parent transform.
								SingletonMonoBehaviour<EffectManager>.Inst.Play(key, pos
									, Quaternion.Euler(0f, 180f, 0f), Vector3.one, owner.CacheTransform.parent, false, sortingOrder);

								return true;
							}
						}
					}
					break;
			}

			return false;
		}

		/// <summary>
		/// Advances the order data first and then gives the same m_Order to the indicator, so the
		/// UI reflects the slid state. The new frame 0 then decides the owner image and which
		/// command buttons are shown.
		/// </summary>
		private void OrderSlide()
		{
			m_IsAfterOrderSlide = true;

			m_Order.SlideFrames();
			var orderWindow = m_BattleUI.GetOrder();
			orderWindow.SlideFrames(m_Order);

			BattleOrder.FrameData ownerFrame = m_Order.GetFrameDataAt(0);
			if (ownerFrame.IsCharaType)
			{
				CharacterHandler ownerChara = ownerFrame.m_Owner;
				// 残像
				if (ownerChara.CharaResource.ResourceType == eCharaResourceType.Player)
				{
					// The owner image is only set for characters whose resource type is Player.
					m_BattleUI.SetOwnerImage(ownerChara.CharaParam.CharaID, true);
				}
				// コマンドセット
				if (ownerChara.CharaBattle.MyParty.IsPlayerParty)
				{
					SetupCommandButton(true, false);
				}
				else
				{
					m_BattleUI.SetCommandSetBlank();
				}
			}
		}

		/// <summary>
		/// 操作入力開始
		/// </summary>
		/// <returns>【true】自動で先に進める、【false】コマンド入力待ち</returns>
		private bool CommandInputStart()
		{
			// m_Owner is used without an IsCharaType check, so this expects frame 0 to hold a
			// character.
			BattleOrder.FrameData ownerFrame = m_Order.GetFrameDataAt(0);
			CharacterHandler charaHndl = ownerFrame.m_Owner;

			// 混乱
			if (charaHndl.CharaBattle.Param.IsEnableStateAbnormal(eStateAbnormal.Confusion))
			{
				// Confusion is checked before the party, so a confused player character also picks
				// its command automatically. This is the only path that returns true.
				CommandDecisonByConfusion();

				return true;
			}
			// 自パーティ
			else if (charaHndl.CharaBattle.MyParty.IsPlayerParty)
			{
				if (m_Option.GetIsAuto())
				{
					CommandDecisonByAuto();
				}
				else
				{
					// Manual input: target changes by touch are enabled, the friend button works
					// only while the friend is unused, and button 0 is preselected.
					IsEnableTouchChangeTarget = true;
					m_BattleUI.StartCommandInput();
					m_BattleUI.GetFriendButton().SetEnableInput(!BSD.FrdUsed);
					int select = 0;
					m_BattleUI.SetCommandButtonSelecting(select);
					SelectCommandButton(select, true);
				}
				// Both the player path and the enemy path return false and mark m_Scaler dirty.
				m_Scaler.IsDirty = true;
				return false;
			}
			// 相手パーティ
			else
			{
				CommandDecisionByAI();
				m_Scaler.IsDirty = true;
				return false;
			}
		}
		/// <summary>
		/// A confused character gets its command index from the parser. It is shown as decided only
		/// for the player party, then selected and confirmed, followed by the confusion notice.
		/// </summary>
		private void CommandDecisonByConfusion()
		{
			BattleOrder.FrameData ownerFrame = m_Order.GetFrameDataAt(0);
			CharacterHandler charaHndl = ownerFrame.m_Owner;

			int commandIndex = BattleCommandParser.SolveConfusionCommand(charaHndl);

			if (charaHndl.CharaBattle.MyParty.IsPlayerParty)
			{
				m_BattleUI.SetCommandButtonDecided(commandIndex, true);
			}
			SelectCommandButton(commandIndex, true);
			// The flag is the charge-skill flag that the AI path passes as m_IsChargeSkill; a
			// confused command is never treated as one.
			m_InputData.InputCommand_Decide(false);

			string text = string.Format(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.BattleNoticeConfusion, charaHndl.GetNickName()));
			m_BattleUI.GetBattleMessage().SetMessage(text, false);
		}
		private void CommandDecisonByAuto()
		{
			BattleOrder.FrameData ownerFrame = m_Order.GetFrameDataAt(0);
			CharacterHandler charaHndl = ownerFrame.m_Owner;

			// Auto mode mirrors the confusion path without the notice message.
			int commandIndex = BattleCommandParser.SolveAutoCommand(charaHndl);

			if (charaHndl.CharaBattle.MyParty.IsPlayerParty)
			{
				m_BattleUI.SetCommandButtonDecided(commandIndex, true);
			}
			SelectCommandButton(commandIndex, true);
			m_InputData.InputCommand_Decide(false);
		}
		/// <summary>
		/// Enemy decision. The AI result gives a command index and a charge-skill flag. UpdateOrder
		/// uses both to recompute the order and returns the frame index the indicator shows as
		/// selecting. The matching command data supplies the target type for OptimizeTargetIndex.
		/// </summary>
		private void CommandDecisionByAI()
		{
			BattleOrder.FrameData ownerFrame = m_Order.GetFrameDataAt(0);
			CharacterHandler charaHndl = ownerFrame.m_Owner;

			BattleAISolveResult result = BattleAIParser.SolveBattleAI(charaHndl);
			m_InputData.SelectCommandIndex = result.m_CommandIndex;
			int framesIndex = 0;
			BattleCommandData commandData = null;
			if (result.m_IsChargeSkill)
			{
				framesIndex = BattleCommandParser.UpdateOrder(m_Order, m_InputData.SelectCommandIndex, true);
				commandData = charaHndl.CharaBattle.GetUniqueSkillCommandData();
			}
			else
			{
				framesIndex = BattleCommandParser.UpdateOrder(m_Order, m_InputData.SelectCommandIndex, false);
				commandData = charaHndl.CharaBattle.GetCommandDataAt(m_InputData.SelectCommandIndex);
			}
			BattleCommandParser.OptimizeTargetIndex(charaHndl, commandData.MainSkillTargetType);

			var orderIndic = m_BattleUI.GetOrder();

			orderIndic.SetFrames(m_Order, framesIndex, Star.UI.Battle.BattleOrderIndicator.eMoveType.Selecting);

			// Confirms with the same charge flag so the unique-skill choice carries into
			// execution.
			m_InputData.InputCommand_Decide(result.m_IsChargeSkill);
		}

		private void ExecCommandOfTurnOwner()
		{
			BattleOrder.FrameData ownerFrame = m_Order.GetFrameDataAt(0);
			CharacterHandler ownerChara = ownerFrame.m_Owner;

			// RequestCommandMode returns the command that is now running. It stays in
			// m_ExecCommand for IsCompleteExecCommandAnim and the AwakeFromSleep check.
			m_ExecCommand = ownerChara.CharaBattle.RequestCommandMode(m_SkillActionPlayer, m_InputData.SelectCommandIndex, m_InputData.SelectIsUniqueSkill);

			m_BattleUI.GetBattleMessage().SetMessage(m_ExecCommand.SkillParam.m_SkillName, false);
			m_BattleUI.GetOrder().MoveOwnerFrameToSelectFrame();
		}
		private void ExecSkillCard()
		{
			BattleOrder.FrameData ownerFrame = m_Order.GetFrameDataAt(0);

			// Index -1 stands for a card here, the same sentinel that
			// ReturnFromCancelTogetherAttack maps back to button 0.
			int framesIndex = BattleCommandParser.UpdateOrder(m_Order, -1, false);

			var orderIndic = m_BattleUI.GetOrder();

			orderIndic.SetFrames(m_Order, framesIndex, Star.UI.Battle.BattleOrderIndicator.eMoveType.Selecting);
			orderIndic.MoveOwnerFrameToSelectFrame();

			// A card frame carries its own command in m_CardArgs. That command's SAP and SAG ids
			// select the action plan and graphics played on the computed target lists.
			m_ExecCommand = ownerFrame.m_CardArgs.m_Command;

			SkillActionPlan sap = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.FindSAP(m_ExecCommand.SAP_ID);
			SkillActionGraphics sag = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.FindSAG(m_ExecCommand.SAG_ID);

			List<CharacterHandler> targets, myTargets;
			BattleCommandParser.GetTakeCharaList(m_ExecCommand, out targets, out myTargets);

			m_SkillActionPlayer.Play(sap, sag, ownerFrame.m_Owner, m_ExecCommand, targets, myTargets, null);
			m_BattleUI.GetBattleMessage().SetMessage(ownerFrame.m_CardArgs.m_Command.SkillParam.m_SkillName, false);
		}

		/// <summary>
		/// Finished only when the skill action player has stopped and the command owner has left
		/// Command mode. A null player or command counts as finished for that check.
		/// </summary>
		private bool IsCompleteExecCommandAnim()
		{
			if (m_SkillActionPlayer != null && m_SkillActionPlayer.IsPlaying())
			{
				return false;
			}
			if (m_ExecCommand != null && m_ExecCommand.Owner.CharaBattle.Mode == CharacterBattle.eMode.Command)
			{
				return false;
			}

			return true;
		}
		private void ClearExecCommand()
		{
			m_ExecCommand = null;
			// Clears both the running command and the input selection so the next turn starts from
			// nothing.
			m_InputData.Reset();
		}

		/// <summary>
		/// Processes each character killed by this command. Its order frame is removed, keeping the
		/// index and value it had. A dead player is recorded for replacement and game over. A dead
		/// enemy has its drop judged by wave and join slot, and the drop waits in
		/// m_DropItemsFromChara until its death animation ends.
		/// </summary>
		private void PostAfterExecCommand(BattleCommandSolveResult solveResult)
		{
			foreach (var charaHndl in solveResult.m_CharaDiedWithThisCommand.Keys)
			{
				int orderIndex = 0;
				float orderValue = 0f;
				m_Order.RemoveFrameData(BattleOrder.eFrameType.Chara, charaHndl, out orderIndex, out orderValue);

				if (charaHndl.CharaBattle.MyParty.IsPlayerParty)
				{
					BattleSystem.DeadCharaData data;
					data.m_Join = charaHndl.CharaBattle.Join;
					data.m_OrderIndex = orderIndex;
					data.m_OrderValue = orderValue;
					m_DeadPlayerDatas.Add(data);
				}
				else
				{
					BattleDropItem dropItem = JudgeDropItem(BSD.WaveIdx, charaHndl.CharaBattle.Join);
					if (dropItem != null)
					{
						// AddOrReplace keeps one pending drop per character.
						m_DropItemsFromChara.AddOrReplace(charaHndl, dropItem);
					}
				}
				charaHndl.CharaBattle.RequestDeadMode();
				charaHndl.CharaBattle.Param.UpdateDeadDetailIfReady();
			}

			// m_DeadPlayerDatas builds up across calls until CalcAutoMemberChange clears it. With
			// 2 entries, Range(0, 2) returns 0 or 1, because the integer overload excludes the
			// maximum.
			if (m_DeadPlayerDatas != null && m_DeadPlayerDatas.Count > 0)
			{
				int randomIndex = UnityEngine.Random.Range(0, m_DeadPlayerDatas.Count);
				m_CharaHndlForGameOver = PlayerParty.GetMember(m_DeadPlayerDatas[randomIndex].m_Join);
			}

			// After the deaths, every character's status is refreshed with the ToDamage trigger.
			UpdateAllCharacterStatus((int)CharacterDefine.eTrigger.ToDamage, true);
			m_BattleUI.PlayInReward();
		}
		private bool IsCompletePostAfterExecCommand()
		{
			// Polls both parties (0 and 1) across front join slots 0 to 2; any death animation
			// still playing means the step is not complete.
			for (int i = 0; i < 2; i++)
			{
				BattlePartyData partyData = m_Parties[i];
				for (int join = 0; join < 3; join++)
				{
					CharacterHandler charaHndl = partyData.GetMember((BattleDefine.eJoinMember)join);
					if (charaHndl == null)
					{
						continue;
					}

					if (charaHndl.CharaBattle.IsPlayingDeadAnim())
					{
						return false;
					}
				}
			}

			// A treasure box still flying, started from OnEndDeadAnimation, also holds the step.
			if (m_DropObjectManager.IsPlayingTreasureBox())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Called per character when its death animation ends. If a drop was recorded, a treasure
		/// box flies from the body to the reward position in the UI.
		/// </summary>
		private void OnEndDeadAnimation(CharacterHandler charaHndl)
		{
			if (m_DropItemsFromChara.ContainsKey(charaHndl))
			{
				BattleDropItem dropItem = m_DropItemsFromChara[charaHndl];
				Vector3 startPos = charaHndl.CacheTransform.position;
				Vector3 endPos = m_BattleUI.GetWorldRewardPosition();
				// One above the character's sorting order, so the box draws over the body.
				int sortOrder = charaHndl.CharaAnim.GetSortingOrder() + 1;
				m_DropObjectManager.PlayTreasureBox(dropItem, startPos, endPos, m_ObjRoot, sortOrder, OnCompleteDropItem);
				// Removing the entry means each drop plays only once.
				m_DropItemsFromChara.Remove(charaHndl);
			}
		}
		private void OnCompleteDropItem(BattleDropItem dropItem)
		{
			m_Result.AddItem(dropItem);
			// The reward counter is set to the total number of items collected so far,
			// m_DropItems.Count.
			m_BattleUI.GetReward().SetRewardNum(dropItem.GetTreasureBoxIndex(), m_Result.m_DropItems.Count, true);
		}

		/// <summary>
		/// Requests the last-blow presentation once per battle when every enemy is dead on the
		/// final wave. WaveIdx is zero-based, so with WaveNum 3 it fires only at index 2.
		/// </summary>
		public void JudgeAndRequestLastBlow(CharacterHandler charaHndl)
		{
			// 既に依頼してる
			if (m_IsRequestLastBlow)
			{
				return;
			}
			// 倒してない
			if (!EnemyParty.CheckDeadAll())
			{
				return;
			}
			// 最終のウェーブじゃない
			if (BSD.WaveIdx != BSD.WaveNum - 1)
			{
				return;
			}

			m_IsRequestLastBlow = true;
			m_LastBlowCharaHndl = charaHndl;

			// Slow motion and camera shake only play when no unique skill scene is active.
			if (m_UniqueSkillScene == null)
			{
				m_Scaler.SetChangeTimeScale(0.5f, 2.4f, 1f);
				m_BattleCamera.Shake(BattleCamera.eShakeType.LastBlow);
			}
		}

		public void CalcTogetherAttackGauge(float value)
		{
			// チュートリアル中はためない
			BattleTutorial.eSeq seq = m_Tutorial.GetSeq();
			// The gauge does not fill during tutorial steps before _11_WAVE_IDX_1_TIPS_UNIQUE_SKILL; None means no
			// tutorial is running.
			if (seq != BattleTutorial.eSeq.None && seq < BattleTutorial.eSeq._11_WAVE_IDX_1_TIPS_UNIQUE_SKILL)
			{
				value = 0f;
			}

			// The (possibly zeroed) value is added first, and the button then shows the gauge's
			// resulting total.
			m_Order.GetGauge().CalcGauge(value);
			m_BattleUI.GetTogetherButton().Apply(m_Order.GetGauge().GetValue(), false);
		}
		/// <summary>
		/// A together attack continues only while its data is available, it has not ended, and the
		/// current wave is not cleared.
		/// </summary>
		private bool CanBeContinueTogetherAttack()
		{
			if (!m_Order.GetTogetherData().IsAvailable())
			{
				return false;
			}
			if (m_Order.GetTogetherData().IsEnd())
			{
				return false;
			}
			if (CheckClearCurrentWave())
			{
				return false;
			}

			return true;
		}
		private bool IsExistUniqueSkillSceneOfTurnOwner()
		{
			// 現在のカウント
			int count = m_Order.GetTogetherData().GetCount();
			// ジョインした順番
			List<BattleDefine.eJoinMember> joinOrder = m_Order.GetTogetherData().GetJoinOrder();

			// 現在のカウントで呼ばれてる人を取得
			BattleDefine.eJoinMember owner = joinOrder[count];
			// joinOrder[count] is the participant whose turn it is now, so GetCount must be below
			// the join-order length.
			CharacterHandler ownerChara = PlayerParty.GetMember(owner);

			// スキルデータを取得
			BattleCommandData commandData = ownerChara.CharaBattle.GetUniqueSkillCommandData();

			// シーンが存在しているか
			if (commandData.IsExistUniqueSkillScene)
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// Runs the current together-attack participant's unique skill and returns whether it has a
		/// dedicated scene.
		/// </summary>
		private bool ExecTogetherAttackOfTurnOwner()
		{
			// 現在のカウント
			int count = m_Order.GetTogetherData().GetCount();
			// ジョインした順番
			List<BattleDefine.eJoinMember> joinOrder = m_Order.GetTogetherData().GetJoinOrder();

			// 現在のカウントで呼ばれてる人を取得
			BattleDefine.eJoinMember owner = joinOrder[count];
			CharacterHandler ownerChara = PlayerParty.GetMember(owner);

			// スキルデータを取得
			BattleCommandData commandData = ownerChara.CharaBattle.GetUniqueSkillCommandData();
			// The unique skill becomes m_ExecCommand; its target is optimized and its use count is
			// incremented before any presentation.
			m_ExecCommand = commandData;
			BattleCommandParser.OptimizeTargetIndex(ownerChara, m_ExecCommand.MainSkillTargetType);

			// スキル使用回数のインクリメント
			m_ExecCommand.IncrementSkillUseNum();

			// 専用シーンが存在しているか
			bool isExistUniqueSkillScene = m_ExecCommand.IsExistUniqueSkillScene;
			if (isExistUniqueSkillScene)
			{
				// カウントをインクリメント
				m_Order.GetTogetherData().IncreaseCount();
				// 表示までの待機
				m_UniqueSkillScene = new BattleUniqueSkillScene();
				// ターゲット
				CharacterHandler targetSingle = BattleCommandParser.GetTgtSingleCharaHndlFromCommand(ownerChara, m_ExecCommand);
				List<CharacterHandler> targetAll = BattleCommandParser.GetTgtAllCharaHndlsFromCommand(ownerChara, m_ExecCommand);
				// When there is no all-target list, the scene gets a list holding just the single
				// target, or an empty list when there is none.
				if (targetAll == null)
				{
					targetAll = new List<CharacterHandler>();
					if (targetSingle != null)
					{
						targetAll.Add(targetSingle);
					}
				}
				// 味方
				CharacterHandler mySingle = BattleCommandParser.GetMySingleCharaHndlFromCommand(ownerChara, m_ExecCommand);
				List<CharacterHandler> myAll = BattleCommandParser.GetMyAllCharaHndlsFromCommand(ownerChara, m_ExecCommand, true);
				if (myAll == null)
				{
					myAll = new List<CharacterHandler>();
					if (mySingle != null)
					{
						myAll.Add(mySingle);
					}
				}

				bool isCamOut = true;

				// count is the value read before IncreaseCount, so the scene receives this
				// participant's position in the chain.
				m_UniqueSkillScene.Prepare(commandData.UniqueSkillScene, this, m_MainCamera, ownerChara
					, targetAll, targetSingle
					, myAll, mySingle
					, isCamOut
					, count);

				// The battle UI and reward are hidden while the dedicated scene plays; without a
				// scene only the transit fade plays out.
				m_BattleUI.Hide();
				m_BattleUI.PlayOutReward();
			}
			else
			{
				m_BattleUI.GetTransitFade().PlayOut();
			}

			return isExistUniqueSkillScene;
		}
		private void ExecTogetherAttackOfTurnOwnerNotEffect()
		{
			// 現在のカウント
			int count = m_Order.GetTogetherData().GetCount();
			// ジョインした順番
			List<BattleDefine.eJoinMember> joinOrder = m_Order.GetTogetherData().GetJoinOrder();

			// 現在のカウントで呼ばれてる人を取得
			BattleDefine.eJoinMember owner = joinOrder[count];
			CharacterHandler ownerChara = PlayerParty.GetMember(owner);

			// スキル使用
			m_ExecCommand = ownerChara.CharaBattle.RequestCommandMode(m_SkillActionPlayer, m_InputData.SelectCommandIndex, m_InputData.SelectIsUniqueSkill, count);

			// カウントをインクリメント
			m_Order.GetTogetherData().IncreaseCount();
		}

		/// <summary>
		/// Reads the count without changing it, so it shows the skill of the participant
		/// joinOrder[count] points to at call time.
		/// </summary>
		private void DisplaySkillNameTogetherAttackOfTurnOwner()
		{
			// 現在のカウント
			int count = m_Order.GetTogetherData().GetCount();
			// ジョインした順番
			List<BattleDefine.eJoinMember> joinOrder = m_Order.GetTogetherData().GetJoinOrder();

			// 現在のカウントで呼ばれてる人を取得
			BattleDefine.eJoinMember owner = joinOrder[count];
			CharacterHandler ownerChara = PlayerParty.GetMember(owner);

			// スキルデータを取得
			BattleCommandData commandData = ownerChara.CharaBattle.GetUniqueSkillCommandData();
			m_BattleUI.GetUniqueSkillNameWindow().SetText(commandData.SkillParam.m_SkillName, null, commandData.SkillLv);
		}
		/// <summary>
		/// Runs death handling, then picks a total display from the hit counts. For example, 3
		/// damage hits and 0 recover hits gives damage-only with the chain count; both kinds gives
		/// the combined display. No hits shows nothing and returns false.
		/// </summary>
		private bool PostTogetherAttackOfTurnOwner()
		{
			PostAfterExecCommand(m_ExecCommand.SolveResult);

			int damageHitNum = m_ExecCommand.SolveResult.GetTotalDamageHitNum();
			int recoverHitNum = m_ExecCommand.SolveResult.GetTotalRecoverHitNum();
			int totalDamage = m_ExecCommand.SolveResult.GetTotalDamageHitValue();
			int totalRecover = m_ExecCommand.SolveResult.GetTotalRecoverHitValue();
			if (damageHitNum > 0 && recoverHitNum == 0)
			{
				m_BattleUI.GetTotalDamageDisplay().PlayTotalDamageOnly(1.8f, totalDamage, m_ExecCommand.Owner.CharaBattle.TogetherAttackChainCount);
			}
			else if (recoverHitNum > 0 && damageHitNum == 0)
			{
				m_BattleUI.GetTotalDamageDisplay().PlayTotalRecoverOnly(1.8f, totalRecover, m_ExecCommand.Owner.CharaBattle.TogetherAttackChainCount);
			}
			else if (damageHitNum > 0 || recoverHitNum > 0)
			{
				m_BattleUI.GetTotalDamageDisplay().Play(1.8f, totalDamage, totalRecover);
			}

			return (damageHitNum > 0 || recoverHitNum > 0);
		}
		private void ReturnFromCancelTogetherAttack()
		{
			// The selection is read before Reset, and -1 (a card) is mapped to button 0 so a valid
			// button is reselected.
			int select = m_InputData.SelectCommandIndex;
			if (select == -1) // Card
			{
				select = 0;
			}
			m_InputData.Reset();

			var togetherButton = m_BattleUI.GetTogetherButton();
			togetherButton.SetEnableRender(true);

			m_BattleUI.GetFriendButton().SetEnableInput(!BSD.FrdUsed);

			m_BattleUI.SetCommandButtonSelecting(select);
			SelectCommandButton(select, true);
			SetTurnOwnerMarker(true);
		}

		/// <summary>
		/// Sets the master skill flag and counter, then takes the chosen master orb command with
		/// the current turn owner as its owner.
		/// </summary>
		private void ExecMasterSkill()
		{
			BSD.MstSkillFlg = true;
			BSD.MstSkillCount++;

			CharacterHandler ownerChara = m_Order.GetFrameOwnerAt(0);

			m_ExecCommand = m_MasterOrbData.GetCommandDataAt(m_InputData.SelectMasterSkillIndex);
			m_ExecCommand.SetOwner(ownerChara);
			// ターゲットを指定したものに
			if (m_InputData.SelectSingleTargetIndex != BattleDefine.eJoinMember.None)
			{
				ownerChara.CharaBattle.MyParty.SingleTargetIndex = m_InputData.SelectSingleTargetIndex;
			}

			// Order frames are reverted before the skill plays, the same step
			// ChangePlayerJoinMember takes before rewriting frame 0.
			m_Order.RevertFrames();

			SkillActionPlan sap = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.FindSAP(m_ExecCommand.SAP_ID);
			SkillActionGraphics sag = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.FindSAG(m_ExecCommand.SAG_ID);

			List<CharacterHandler> targets, myTargets;
			BattleCommandParser.GetTakeCharaList(m_ExecCommand, out targets, out myTargets);

			m_SkillActionPlayer.Play(sap, sag, ownerChara, m_ExecCommand, targets, myTargets, null);
		}

		private void ChangePlayerJoinMember_GotoBench()
		{
			CharacterHandler charaHndl = m_Order.GetFrameOwnerAt(0);
			if (charaHndl != null)
			{
				ChangePlayerJoinMember_GotoBenchMove(charaHndl);
				SetTurnOwnerMarker(false);
			}
		}
		private void ChangePlayerJoinMember_GotoBenchMove(CharacterHandler charaHndl)
		{
			// Walks the owner to its back locator, keeping the Z it already stands at.
			Vector3 outPos = m_PosLocator_Player.GetBackLocatorPos((int)charaHndl.CharaBattle.Join);
			// Z軸は元からいるポジションを採用する
			outPos.z = charaHndl.CacheTransform.localPosition.z;
			charaHndl.CharaBattle.RequestOutMode(outPos);
		}
		/// <summary>
		/// False while the owner is still walking, and also when frame 0 has no owner.
		/// </summary>
		private bool IsCompleteGotoBench()
		{
			// チェンジ元の到着チェック
			CharacterHandler charaHndl = m_Order.GetFrameOwnerAt(0);
			if (charaHndl != null)
			{
				return charaHndl.CharaBattle.IsArrivalOutToPos();
			}

			return false;
		}
		/// <summary>
		/// The incoming member is Bench_1 offset by SelectBenchIndex. If that member is not fully
		/// prepared, preparation starts and the method returns false so it can be called again. A
		/// missing member also returns false.
		/// </summary>
		private bool ChangePlayerJoinMember_GotoJoin()
		{
			// 次に出すキャラ
			CharacterHandler charaHndl = PlayerParty.GetMember(BattleDefine.eJoinMember.Bench_1 + m_InputData.SelectBenchIndex);
			if (charaHndl != null)
			{
				if (charaHndl.IsDonePreparePerfect())
				{
					// ジョインに移動
					BattleOrder.FrameData ownerFrame = m_Order.GetFrameDataAt(0);
					ChangePlayerJoinMember_GotoJoinMove(charaHndl, (int)ownerFrame.m_Owner.CharaBattle.Join);
				}
				else
				{
					charaHndl.PrepareWithoutResourceSetup(false);
					return false;
				}
			}
			else
			{
				return false;
			}

			return true;
		}
		/// <summary>
		/// Unlike ChangePlayerJoinMember_GotoJoin, a missing bench member counts as done here.
		/// </summary>
		private bool IsDonePrepareChangePlayerJoinMember()
		{
			CharacterHandler charaHndl = PlayerParty.GetMember(BattleDefine.eJoinMember.Bench_1 + m_InputData.SelectBenchIndex);
			if (charaHndl != null)
			{
				if (charaHndl.IsDonePreparePerfect())
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}
		private void ChangePlayerJoinMember_GotoJoinMove(CharacterHandler charaHndl, int locatorIndex)
		{
			Vector3 inPos = m_PosLocator_Player.GetBackLocatorPos(locatorIndex);
			Vector3 joinPos = m_PosLocator_Player.GetLocatorPos(locatorIndex);

			charaHndl.CharaBattle.RequestInMode();
			// The move lasts six frames at the target frame rate; at 30 fps that is 6 × 1/30 = 0.2
			// s.
			charaHndl.CharaBattle.MoveToPositionTime(inPos, joinPos, 6f * (1f / (float)Application.targetFrameRate));
			charaHndl.SetEnableRender(true);
		}
		private bool IsCompleteGotoJoin()
		{
			// Checks slots Bench_1 through 5, because incoming members still sit in bench slots
			// while walking; the swap happens later.
			for (int i = (int)BattleDefine.eJoinMember.Bench_1; i <= 5; ++i)
			{
				CharacterHandler charaHndl = PlayerParty.GetMember((BattleDefine.eJoinMember)i);
				if (charaHndl == null)
				{
					continue;
				}
				if (charaHndl.CharaBattle.IsMoveTo)
				{
					return false;
				}
			}

			return true;
		}
		/// <summary>
		/// Completes a manual swap. The outgoing member is hidden, the slots are swapped, and the
		/// reverted order has frame 0 rewritten to the member now in the old join slot with order
		/// value 0. The frames are saved, and command input restarts on button 0.
		/// </summary>
		private void ChangePlayerJoinMember()
		{
			PlayerParty.IncrementActionCount(BattlePartyData.eActionCountType.MemberChangeCount);

			// ジョインキャラの解除
			BattleOrder.FrameData ownerFrame = m_Order.GetFrameDataAt(0);
			BattleDefine.eJoinMember from = ownerFrame.m_Owner.CharaBattle.Join;
			// チェンジ先
			BattleDefine.eJoinMember to = BattleDefine.eJoinMember.Bench_1 + m_InputData.SelectBenchIndex;

			CharacterHandler outCharaHndl = PlayerParty.GetMember(from);
			CharacterHandler inCharaHndl = PlayerParty.GetMember(to);
			if (outCharaHndl != null)
			{
				outCharaHndl.SetEnableRender(false);
			}

			PlayerParty.ChangeJoinMember(from, to);

			m_Order.RevertFrames();

			BattleOrder.FrameData getOwnerFrame = m_Order.GetFrameDataAt(0);
			getOwnerFrame.m_Owner = PlayerParty.GetMember(from);
			getOwnerFrame.m_OrderValue = 0;

			m_Order.SaveFrames();

			UpdateUIPlayerStatus(from, 1, false, false);
			m_BattleUI.SetOwnerImage(inCharaHndl.CharaParam.CharaID, true);
			SetTurnOwnerMarker(true);
			m_InputData.Reset();
			m_BattleUI.StartCommandInput();
			m_BattleUI.GetFriendButton().SetEnableInput(!BSD.FrdUsed);
			SetupCommandButton(false, true);
			int select = 0;
			m_BattleUI.SetCommandButtonSelecting(select);
			SelectCommandButton(select, true);

			if (IsWarningWave() == false)
			{
				inCharaHndl.PlayVoice(eSoundVoiceListDB.voice_401);
			}
			else
			{
				// ピンチ時には差し替えセリフを無しにする
				inCharaHndl.PlayVoice(eSoundVoiceListDB.voice_401);
			}
		}

		/// <summary>
		/// Pairs each dead player slot with a bench replacement and returns true when at least one
		/// pair was made.
		/// </summary>
		private bool CalcAutoMemberChange()
		{
			m_AutoMemberChangeDatas.Clear();

			int benchFriend = 0;
			List<CharacterHandler> benchList = PlayerParty.GetBenchMembers(true);
			for (int i = 0; i < m_DeadPlayerDatas.Count; ++i)
			{
				BattleDefine.eJoinMember toJoin = m_DeadPlayerDatas[i].m_Join;
				CharacterHandler coreCharaHndl = PlayerParty.GetMember(toJoin);
				if (coreCharaHndl == null)
				{
					continue;
				}

				BattleDefine.eJoinMember fromBench = BattleDefine.eJoinMember.None;

				// コアが助っ人ならちゃんと自分の助っ人が登場するようにする
				if (coreCharaHndl.IsFriendChara)
				{
					CharacterHandler benchFriendHndl = PlayerParty.GetMember(BattleDefine.eJoinMember.Bench_Friend);
					if (benchFriendHndl != null && !benchFriendHndl.CharaBattle.Param.IsDead())
					{
						fromBench = benchFriendHndl.CharaBattle.Join;
					}
				}
				// 順番で出すべきひとを決める
				if (fromBench == BattleDefine.eJoinMember.None)
				{
					// benchFriend is a cursor so each bench member is used once. With two dead
					// members and bench [A, B], the first gets A and the second gets B.
					for (int j = benchFriend; j < benchList.Count; ++j)
					{
						CharacterHandler charaHndl = benchList[j];
						if (charaHndl != null)
						{
							fromBench = charaHndl.CharaBattle.Join;
							benchFriend++;
							break;
						}
					}
				}

				// Stops at the first dead slot that has no replacement; that slot and any later
				// ones are left as they are.
				if (fromBench == BattleDefine.eJoinMember.None)
				{
					break;
				}

				BattleSystem.AutoMemberChangeData toData;
				toData.m_Join = toJoin;
				toData.m_Bench = fromBench;
				toData.m_OrderIndex = m_DeadPlayerDatas[i].m_OrderIndex;
				toData.m_OrderValue = m_DeadPlayerDatas[i].m_OrderValue;
				m_AutoMemberChangeDatas.Add(toData);
			}

			// The dead records are always cleared here, whether or not a replacement was found.
			m_DeadPlayerDatas.Clear();

			return (m_AutoMemberChangeDatas.Count > 0);
		}
		/// <summary>
		/// Starts preparation for every replacement. Only once all of them are prepared does it
		/// move them all to their join positions at the same time.
		/// </summary>
		private bool ChangePlayerJoinMember_GotoJoinOnPlayerDead()
		{
			bool isDone = true;
			for (int i = 0; i < m_AutoMemberChangeDatas.Count; ++i)
			{
				CharacterHandler benchCharaHndl = PlayerParty.GetMember(m_AutoMemberChangeDatas[i].m_Bench);
				if (benchCharaHndl != null && !benchCharaHndl.IsDonePreparePerfect())
				{
					benchCharaHndl.PrepareWithoutResourceSetup(false);
					isDone = false;
				}
			}

			if (isDone)
			{
				for (int i = 0; i < m_AutoMemberChangeDatas.Count; ++i)
				{
					CharacterHandler benchCharaHndl = PlayerParty.GetMember(m_AutoMemberChangeDatas[i].m_Bench);
					if (benchCharaHndl != null)
					{
						ChangePlayerJoinMember_GotoJoinMove(benchCharaHndl, (int)m_AutoMemberChangeDatas[i].m_Join);
					}
				}
			}

			return isDone;
		}
		private bool IsDonePrepareChangePlayerJoinMember_GotoJoinOnPlayerDead()
		{
			for (int i = 0; i < m_AutoMemberChangeDatas.Count; ++i)
			{
				CharacterHandler benchCharaHndl = PlayerParty.GetMember(m_AutoMemberChangeDatas[i].m_Bench);
				if (benchCharaHndl != null && !benchCharaHndl.IsDonePreparePerfect())
				{
					return false;
				}
			}

			return true;
		}
		private void ChangePlayerDeadMember()
		{
			try
			{
				for (int i = 0; i < m_AutoMemberChangeDatas.Count; ++i)
				{
					CharacterHandler benchCharaHndl = PlayerParty.GetMember(m_AutoMemberChangeDatas[i].m_Bench);
					PlayerParty.ChangeJoinMember(m_AutoMemberChangeDatas[i].m_Join, m_AutoMemberChangeDatas[i].m_Bench);
					// Each replacement gets an order frame with the dead member's saved order
					// value, and the order is sorted once after all are added.
					m_Order.AddFrameData(BattleOrder.eFrameType.Chara, benchCharaHndl, m_AutoMemberChangeDatas[i].m_OrderValue);
					UpdateUIPlayerStatus(m_AutoMemberChangeDatas[i].m_Join, 1, false, false);
				}

				m_Order.SortOrder();
			}
			catch (System.Exception)
			{
				// ここでエラー出るとゲームオーバーにならずに動かなくなる
			}
		}

		/// <summary>
		/// Starts a friend joining mid-battle, only while the friend is unused and the battle is
		/// waiting on an order slide or on command input. The situation is recorded for later
		/// steps, and true means an interruption began.
		/// </summary>
		private bool InterruptFriendJoinSelect()
		{
			// 使ってたら何も起こらない
			if (BSD.FrdUsed)
			{
				return false;
			}

			switch (m_MainStep)
			{
				// 行動順スライドのタイミング
				case eMainStep.OrderSlide_Wait:
				case eMainStep.OrderSlide_AfterWait:
					m_InterruptFriendOccurredSituation = eInterruptFriendOccurredSituation.OrderSliding;
					break;
				// コマンド入力開始のタイミング
				case eMainStep.CommandInput_Wait:
					m_InterruptFriendOccurredSituation = eInterruptFriendOccurredSituation.CommandInput;
					break;
				// 上記以外では何もしない
				default:
					m_InterruptFriendOccurredSituation = eInterruptFriendOccurredSituation.None;
					return false;
			}

			// ベンチキャラが複数いる可能性を考え、最前のベンチ未使用席を取得
			BattleDefine.eJoinMember benchFriendJoinMember = BattleDefine.eJoinMember.None;
			// Looks for the first front slot (0 to 2) that is empty or holds a dead character.
			for (int i = 0; i < 3; ++i)
			{
				BattleDefine.eJoinMember joinmem = (BattleDefine.eJoinMember)i;
				CharacterHandler chara = PlayerParty.GetMember(joinmem);
				if (chara == null || chara.CharaBattle.Param.IsDead())
				{
					benchFriendJoinMember = joinmem;
					break;
				}
			}

			// ベンチキャラが死んでいない
			SetTurnOwnerMarker(false);
			// With a free slot, the friend joins there immediately. With no free slot, the
			// join-select UI opens with the target marker on the first join member.
			if (benchFriendJoinMember != BattleDefine.eJoinMember.None)
			{
				// 直接実行の関数を呼ぶ
				m_InputData.InputInterruptFriend_Select(benchFriendJoinMember);
				// 直接実行
				ExecInterruptFriend();
				// 戦場を閉じる演出だけ待ってから次へ
				m_BattleUI.PlayOutTopUI();
				// 必要なステップへ
				SetMainStep(eMainStep.InterruptFriendExecute_0);
			}
			// ベンチキャラが死んでいる
			else
			{
				// 注意書きページに
				m_InputData.InputInterruptFriend_Start();
				IsEnableTouchChangeTarget = true;
				List<CharacterHandler> joinArray = PlayerParty.GetJoinMembers(true);
				UpdateTargetMarkerOnInterruptFriend(joinArray[0].CharaBattle.Join);
				m_BattleUI.OpenInterruptFriendJoinSelect();
				SetMainStep(eMainStep.InterruptFriendJoinSelect_Wait);
			}

			return true;
		}
	}
}
