/*
 * Drives the battle's main phase as a frame-by-frame state machine. Each call first reapplies the
 * battle speed when the scaler is flagged dirty and ticks the jump scene and unique-skill scene if
 * they exist. It then runs exactly one case of the switch on m_MainStep. Most cases either start
 * an action and advance with SetMainStep, or break early until a timer, fade, camera move, cut-in
 * or party animation finishes, so one step can last many calls. A turn runs wave-in, order check,
 * command input, execution, post-command checks, stun handling and turn end, then loops, moves to
 * wave-out, or ends in clear or game over. The return value stays BattleMain except at wave change
 * (Prepare) and when the battle ends (BattleFinished).
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Galvitia;
using Star.UI;
using Star.UI.BookList;
using Star.UI.Warp;

namespace Star
{
	public partial class BattleSystem : MonoBehaviour
	{
		/// <summary>
		/// Returns the mode for the caller to use next. Every step that only breaks falls through
		/// to BattleMain at the end, so waiting steps keep the battle in this mode.
		/// </summary>
		eMode Update_Main()
		{
			// The speed is reapplied only while IsDirty is set. The flag is cleared only after a
			// scale is actually set, so if no turn owner is found it stays set and the next call
			// tries again.
			if (m_Scaler != null && m_Scaler.IsDirty)
			{
				// During a unique-skill scene, or the continuation step that has no scene effect,
				// the UniqueSkill speed level is used no matter which side owns the turn.
				if (IsInUniqueSkillScene || m_MainStep == eMainStep.UniqueSkillScenePrepare_WaitOnNotEffect_0)
				{
					this.m_Scaler.SetBaseTimeScale(LocalSaveData.Inst.GetBattleSpeedScale(LocalSaveData.eBattleSpeedLv.UniqueSkill));
					m_Scaler.IsDirty = false;
				}
				else if (m_Order != null)
				{
					// Frame 0 of the order is the current turn owner, and its party picks the
					// level. For example, on an enemy's turn the EN level is used, otherwise PL.
					CharacterHandler Handl = m_Order.GetFrameOwnerAt(0);
					if(Handl != null)
					{
						if (Handl.CharaBattle.MyParty.IsEnemyParty)
						{
							this.m_Scaler.SetBaseTimeScale(LocalSaveData.Inst.GetBattleSpeedScale(LocalSaveData.eBattleSpeedLv.EN));
						}
						else
						{
							this.m_Scaler.SetBaseTimeScale(LocalSaveData.Inst.GetBattleSpeedScale(LocalSaveData.eBattleSpeedLv.PL));
						}
						m_Scaler.IsDirty = false;
					}
				}
			}

			// Both sub-scenes are updated before the switch, so the steps below see their current
			// prepare, play and destroy state in the same call. Each reference is nulled once its
			// destroy completes.
			if (m_DorrivikJumpScene != null)
			{
				m_DorrivikJumpScene.Update();
			}

			if(m_UniqueSkillScene != null)
			{
				m_UniqueSkillScene.Update();
			}

            // Runs on every call whatever the current step is.
            UpdateTouchCancleAuto();

			switch (m_MainStep)
			{
				case eMainStep.First:
					{
						// Nothing in the first step happens until the loading UI reports complete.
						if (!GameSystem.Inst.LoadingUI.IsComplete())
						{
							break;
						}

						RequestSort();

						m_BattleUI.Hide();
						// The background animation is started only if it is not already playing,
						// so repeated calls do not restart it.
						if (!m_BattleBG.IsPlayingAnim())
						{
							m_BattleBG.Play();
						}

						// For waves after the first, the wave-transition fade shown by
						// WaveOut_Wait_2 is still rendering, so it is played out here.
						if (BSD.WaveIdx != 0 && m_BattleUI.GetTransitFade().IsEnableRender())
						{
							m_BattleUI.GetTransitFade().PlayOut();
						}
						if (IsWarningWave())
						{
							SetMainStep(eMainStep.WarningStart);
						}
						else
						{
							SetMainStep(eMainStep.WaveInCharacter);
						}
					}
					break;
				case eMainStep.WarningStart:
					{
						// Both the global fade and the wave-transition fade must be finished
						// before the warning banner plays.
						if (!GameSystem.Inst.FadeMng.IsComplete())
						{
							break;
						}
						if (!m_BattleUI.GetTransitFade().IsHideComplete())
						{
							break;
						}
						m_BattleUI.GetWarningStart().Play();
						// Records whether the enemy party played its warning voice.
						// WaveInCharacter_Wait reads this to skip the player party's voice_401 so
						// the two voices do not both play.
						m_PlayedWarningVoice = EnemyParty.PlayVoice("voice_400");
						SoundCueSheetDB_Param param = GameSystem.Inst.DbMng.SoundCueSheetDB.GetParam(eSoundCueSheetDB.BGM);
						// The battle BGM is resumed only when its cue is not already playing on
						// the BGM cue sheet.
						if (!GameSystem.Inst.SoundMng.IsPlayingBGM(param.m_CueSheet, m_BgmCueName))
						{
							GameSystem.Inst.SoundMng.ResumeBGM();
						}
						this.SetMainStep(eMainStep.WarningStart_Wait);
					}
					break;
				case eMainStep.WarningStart_Wait:
					{
						if (m_BattleUI.GetWarningStart().IsPlaying())
						{
							break;
						}
						SetMainStep(eMainStep.WaveInCharacter);
					}
					break;
				case eMainStep.WaveInCharacter:
					{
						if (!GameSystem.Inst.FadeMng.IsComplete())
						{
							break;
						}
						if (!m_BattleUI.GetTransitFade().IsHideComplete())
						{
							break;
						}
						WaveInParty();
						SetMainStep(eMainStep.WaveInCharacter_Wait);
					}
					break;
				case eMainStep.WaveInCharacter_Wait:
					{
						RequestSort();

						// Waits until every party finishes its wave-in movement before voices and
						// bench handling.
						if (!IsCompleteWaveInParty())
						{
							break;
						}
						// 初回か！？WarningWaveの場合はVoice再生しない
						if (BSD.WaveIdx == 0 && !IsWarningWave())
						{
							// Taken with the warning-wave branch below, voice_401 plays on the
							// first wave or on any warning wave, unless the warning voice already
							// played. For example, a second, non-warning wave plays no voice.
							if (!this.m_PlayedWarningVoice)
							{
								this.PlayerParty.PlayVoice(eSoundVoiceListDB.voice_401);
							}
						}
						// WarningWaveの場合はボイス再生
						else if (IsWarningWave() && !m_PlayedWarningVoice)
						{
							this.PlayerParty.PlayVoice(eSoundVoiceListDB.voice_401);
						}

						// ベンチのキャラは初手では非表示しておく
						for (int i = 3; i < 6; i++)
						{
							// Join-member slots 3 to 5 are hidden, so only slots 0 to 2 are drawn
							// when the turn begins.
							CharacterHandler Handl = PlayerParty.GetMember((BattleDefine.eJoinMember)i);
							if (Handl != null)
							{
								Handl.SetEnableRender(false);
							}
						}

                        // The start sequence of timer, camera and title cut-in runs only on the
                        // first wave of a multi-wave battle with ContCount 0. A one-wave battle
                        // with WaveNum 1 goes straight to OrderCheck.
                        if (BSD.WaveIdx == 0 && BSD.WaveNum > 1 && BSD.ContCount == 0)
						{
							this.SetMainStep(eMainStep.BattleStart);
						}
						else
						{
							UpdateAllCharacterStatus(1);
							SetMainStep(eMainStep.OrderCheck);
						}
					}
					break;
				case eMainStep.BattleStart:
					{
						// The camera is snapped to default with a zero duration once the wave-in
						// wait has elapsed, and the Start cut-in plays only after the camera stops
						// moving.
						m_Timer.SetTimeAndPlay(BATTLE_START_WAVEIN_WAIT_TIME);
						this.SetMainStep(eMainStep.BattleStart_Wait_0);
					}
					break;
				case eMainStep.BattleStart_Wait_0:
					{
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}
						this.m_BattleCamera.ToDefault(0.0f);
						this.SetMainStep(eMainStep.BattleStart_Wait_1);
					}
					break;
				case eMainStep.BattleStart_Wait_1:
					{
						if (m_BattleCamera.IsMoving)
						{
							break;
						}
						m_TitleCutIn.Play(BattleTitleCutIn.eType.Start);
						this.SetMainStep(eMainStep.BattleStart_Wait_2);
					}
					break;
				case eMainStep.BattleStart_Wait_2:
					{
						if (!m_TitleCutIn.IsCompletePlay())
						{
							break;
						}
						// Character status is refreshed with mode 1 before the first order check,
						// the same as on the direct path from WaveInCharacter_Wait.
						UpdateAllCharacterStatus(1);
						SetMainStep(eMainStep.OrderCheck);
					}
					break;
				case eMainStep.OrderSlide:
					{
						// Between turns the order display slides. The next turn starts only when
						// the slide ends and any time still left on m_Timer has run out.
						this.OrderSlide();
						this.SetMainStep(eMainStep.OrderSlide_Wait);
					}
					break;
				case eMainStep.OrderSlide_Wait:
					{
						if (m_BattleUI.GetOrder().IsSlide())
						{
							break;
						}
						this.SetMainStep(eMainStep.OrderSlide_AfterWait);
					}
					break;
				case eMainStep.OrderSlide_AfterWait:
					{
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}

						// The friend button is disabled before each order check.
						// MasterSkillExecute_1 re-enables it only while BSD.FrdUsed is false.
						m_BattleUI.GetFriendButton().SetEnableInput(false);

						SetMainStep(eMainStep.OrderCheck);
					}
					break;
				case eMainStep.OrderCheck:
					{
						// While the order popup shows, the turn does not start. TurnStartProcess
						// is called once the popup is gone.
						if (m_BattleUI.GetOrder().IsPopup())
						{
							break;
						}
						BattleOrder.eFrameType type = TurnStartProcess();
						// A character frame goes on to the skip check and a card frame executes
						// directly. Any other frame type leaves the step unchanged, so
						// TurnStartProcess runs again on the next call.
						switch(type)
						{
							case BattleOrder.eFrameType.Chara:
								SetMainStep(eMainStep.TurnSkipCheck);
								break;
							case BattleOrder.eFrameType.Card:
								this.SetMainStep(eMainStep.CommandExecute);
								break;
						}
					}
					break;
				case eMainStep.TurnSkipCheck:
					{
						// A skipped turn waits 1.8 s and then goes to TurnPreEnd, bypassing
						// command input and execution.
						if (TurnSkipProcess())
						{
							m_Timer.SetTimeAndPlay(1.8f);
							SetMainStep(eMainStep.TurnSkip_Wait);
						}
						else
						{
							this.SetMainStep(eMainStep.CommandInputStartCheck);
						}
					}
					break;
				case eMainStep.TurnSkip_Wait:
					{
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}
						SetMainStep(eMainStep.TurnPreEnd);
					}
					break;
				case eMainStep.CommandInputStartCheck:
					{
						// When CommandInputStart returns true, a 1.8 s delay is armed, and
						// CommandInput_Wait does not read input until it elapses.
						if (CommandInputStart())
						{
							m_Timer.SetTimeAndPlay(1.8f);
						}

						// チュートリアル //
						if (!m_Tutorial.IsSeq(BattleTutorial.eSeq.None))
						{
							BattleOrder.FrameData FrameData = m_Order.GetFrameDataAt(0);
							// Tutorial tips open only on a player-party turn, and only when the
							// sequence matches the current wave index, for example BTL_MASTER on
							// wave index 1.
							if (FrameData.m_Owner.CharaBattle.MyParty.IsPlayerParty)
							{
								// 追加のセットアップ //
								switch(m_Tutorial.GetSeq())
								{
									case BattleTutorial.eSeq._00_WAVE_IDX_0_TIPS_START:				{ if (BSD.WaveIdx == 0){ GameSystem.Inst.TutorialMng.OpenTipsWindow(eTutorialTipsListDB.BTL_BATTLE, OnCompleteTutorialTipsWindow);} }break;
									case BattleTutorial.eSeq._02_WAVE_IDX_0_TIPS_COMMAND:			{ if (BSD.WaveIdx == 0){ GameSystem.Inst.TutorialMng.OpenTipsWindow(eTutorialTipsListDB.BTL_COMMAND, OnCompleteTutorialTipsWindow);} }break;
									case BattleTutorial.eSeq._07_WAVE_IDX_1_TIPS_START:				{ if (BSD.WaveIdx == 1){ GameSystem.Inst.TutorialMng.OpenTipsWindow(eTutorialTipsListDB.BTL_MASTER, OnCompleteTutorialTipsWindow);} }break;
									case BattleTutorial.eSeq._11_WAVE_IDX_1_TIPS_UNIQUE_SKILL:		{ if (BSD.WaveIdx == 1){ GameSystem.Inst.TutorialMng.OpenTipsWindow(eTutorialTipsListDB.BTL_UNIQUESKILL, OnCompleteTutorialTipsWindow);} }break;
								}
							}
						}

						this.SetMainStep(eMainStep.CommandInput_Wait);
					}
					break;
				case eMainStep.CommandInput_Wait:
					{
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}
						CharacterHandler Handl = m_Order.GetFrameOwnerAt(0);
						// Auto mode decides a command only while no result exists and the turn
						// owner is a player-party member. Enemy turns and manual input are never
						// overridden here.
						if(m_InputData.Result == BattleInputData.eResult.None)
						{
							if((Handl.CharaBattle.MyParty.IsPlayerParty) && (m_Option.GetIsAuto() == true))
							{
								//この瞬間だけ自動でコマンドを決定する
								CommandDecisonByAuto();
							}
						}

						// The result picks the next branch. With no result yet, the default case
						// keeps polling target-change touches and the Android back key on each
						// call.
						switch(m_InputData.Result)
						{
							case BattleInputData.eResult.Command:
								this.CloseBattleUIOnPlayerTurn();
								this.SetMainStep(eMainStep.CommandExecute);
								break;
							case BattleInputData.eResult.Master:
								OpenMasterMenu();
								this.SetMainStep(eMainStep.MasterUIInput_Wait);
								break;
							case BattleInputData.eResult.TogetherAttack:
								this.OpenTogetherAttackMenu();
								this.SetMainStep(eMainStep.TogetherAttackInput_Wait);
								break;
							default:
								this.UpdateTouchChangeTargetIndex();
								m_BattleUI.UpdateAndroidBackKey();
								break;
						}
					}
					break;
				case eMainStep.MasterUIInput_Wait:
					{
						// Cancel is checked before the master-skill index, which is checked before
						// the bench index, so cancel wins if several are set. When none is set,
						// the menu stays open.
						if (m_InputData.IsCancel)
						{
							CloseMasterMenu();
							this.SetMainStep(eMainStep.CommandInput_Wait);
						}
						else if (m_InputData.SelectMasterSkillIndex != -1)
						{
							this.SetMainStep(eMainStep.MasterSkillExecute_0);
						}
						else if (m_InputData.SelectBenchIndex != -1)
						{
							// The master menu is closed with false only on the bench path.
							CloseMasterMenu(false);
							// ベンチへ退がる
							this.SetMainStep(eMainStep.MemberChangeExecute_0);
						}
					}
					break;
				case eMainStep.MasterSkillExecute_0:
					{
						this.ExecMasterSkill();
						this.SetMainStep(eMainStep.MasterSkillExecute_1);
					}
					break;
				case eMainStep.MasterSkillExecute_1:
					{
						// The skill action must finish playing before its player is destroyed and
						// command input is rebuilt.
						if (m_SkillActionPlayer.IsPlaying())
						{
							break;
						}
						// 消す
						m_SkillActionPlayer.Destroy();

						// The previously highlighted command is restored, with -1 meaning none so
						// that button 0 is used. It is captured before Reset clears the input
						// data.
						int selectCommandIdxResume = m_InputData.SelectCommandIndex;
						if (selectCommandIdxResume == -1)
						{
							selectCommandIdxResume = 0;
						}
						// マスタースキルのキャンセル時の再入力に備える
						m_InputData.Reset();
						// The input data is reset and the order frames saved so that cancelling a
						// later master skill can re-enter input from this state.
						m_Order.SaveFrames();

						// コマンド入力を開始する
						m_BattleUI.StartCommandInput();
						m_BattleUI.GetFriendButton().SetEnableInput(!BSD.FrdUsed);
						this.SetupCommandButton();
						m_BattleUI.SetCommandButtonSelecting(selectCommandIdxResume);
						this.SelectCommandButton(selectCommandIdxResume, true);
						// キャラを表示する
						this.UpdateAllCharacterStatus(2, true);
						// ターン持ちマーカーを更新する
						this.SetTurnOwnerMarker(true);

						BattleTutorial.eSeq Seq = m_Tutorial.GetSeq();
						// The charge-stun tip opens right after a master skill only at this
						// tutorial sequence.
						if (Seq == BattleTutorial.eSeq._09_WAVE_IDX_1_TIPS_CHARGESTUN)
						{
							 GameSystem.Inst.TutorialMng.OpenTipsWindow(eTutorialTipsListDB.BTL_CHARGE, OnCompleteTutorialTipsWindow);
						}

						this.SetMainStep(eMainStep.CommandInput_Wait);
					}
					break;
				case eMainStep.MemberChangeExecute_0:
					{
						// A member change goes to the bench first. After that,
						// ChangePlayerJoinMember_GotoJoin reports whether only the bench move is
						// needed, in which case joining and effect preparation are skipped.
						this.ChangePlayerJoinMember_GotoBench();
						this.SetMainStep(eMainStep.MemberChangeExecute_1);
					}
					break;
				case eMainStep.MemberChangeExecute_1:
					{
						RequestSort();

						if (!IsCompleteGotoBench())
						{
							break;
						}
						bool isOnlyToBench = this.ChangePlayerJoinMember_GotoJoin();
						if (isOnlyToBench)
						{
							// ベンチ戻すだけ
							this.SetMainStep(eMainStep.MemberChangeExecute_4);
						}
						else
						{
							this.SetMainStep(eMainStep.MemberChangeExecute_2);
						}
					}
					break;
				case eMainStep.MemberChangeExecute_2:
					{
						if (!IsDonePrepareChangePlayerJoinMember())
						{
							break;
						}

						// Party effects are prepared only after the incoming member's own
						// preparation is done. ChangePlayerJoinMember_GotoJoin is then called a
						// second time once IsPreparingEffect clears.
						PlayerParty.PrepareEffect();
						this.SetMainStep(eMainStep.MemberChangeExecute_3);
					}
					break;
				case eMainStep.MemberChangeExecute_3:
					{
						if (PlayerParty.IsPreparingEffect())
						{
							break;
						}
						this.ChangePlayerJoinMember_GotoJoin();
						this.SetMainStep(eMainStep.MemberChangeExecute_4);
					}
					break;
				case eMainStep.MemberChangeExecute_4:
					{
						RequestSort();

						if (!IsCompleteGotoJoin())
						{
							break;
						}

						// A voluntary member change completes back at CommandInput_Wait, so the
						// same turn owner still chooses a command afterward.
						this.ChangePlayerJoinMember();
						this.SetMainStep(eMainStep.CommandInput_Wait);
					}
					break;

				case eMainStep.AutoMemberChangeExecute_0:
					{
						// Replacing a dead member has no bench phase. The call returns true when
						// no preparation is needed, and then goes straight to waiting for the
						// join.
						bool isOnlyToJoin = this.ChangePlayerJoinMember_GotoJoinOnPlayerDead();
						if (isOnlyToJoin)
						{
							this.SetMainStep(eMainStep.AutoMemberChangeExecute_3);
						}
						else
						{
							this.SetMainStep(eMainStep.AutoMemberChangeExecute_1);
						}
					}
					break;
				case eMainStep.AutoMemberChangeExecute_1:
					{
						if (!IsDonePrepareChangePlayerJoinMember_GotoJoinOnPlayerDead())
						{
							break;
						}
						
						PlayerParty.PrepareEffect();
						this.SetMainStep(eMainStep.AutoMemberChangeExecute_2);
					}
					break;
				case eMainStep.AutoMemberChangeExecute_2:
					{
						if (PlayerParty.IsPreparingEffect())
						{
							break;
						}
						this.ChangePlayerJoinMember_GotoJoinOnPlayerDead();
						this.SetMainStep(eMainStep.AutoMemberChangeExecute_3);
					}
					break;
				case eMainStep.AutoMemberChangeExecute_3:
					{
						RequestSort();

						if (!IsCompleteGotoJoin())
						{
							break;
						}

						// Unlike a voluntary change, this path continues to PostCommandExecute, so
						// the remaining post-turn checks still run.
						this.ChangePlayerDeadMember();
						this.SetMainStep(eMainStep.PostCommandExecute);
					}
					break;				
				case eMainStep.GoBackFriendExecute_0:
					{
						// A returning friend follows the same bench, optional prepare and join
						// pattern as a member change, and ends at PostCommandExecute.
						this.ChangePlayerJoinMember_GotoBenchOnGoBackFriend();
						this.SetMainStep(eMainStep.GoBackFriendExecute_1);
					}
					break;
				case eMainStep.GoBackFriendExecute_1:
					{
						RequestSort();

						if (!IsCompleteGotoBenchOnGoBackFriend())
						{
							break;
						}
						bool isOnlyToBench = this.ChangePlayerJoinMember_GotoJoinOnGoBackFriend();
						if (isOnlyToBench)
						{
							// ベンチ戻すだけ
							this.SetMainStep(eMainStep.GoBackFriendExecute_4);
						}
						else
						{
							this.SetMainStep(eMainStep.GoBackFriendExecute_2);
						}
					}
					break;
				case eMainStep.GoBackFriendExecute_2:
					{
						if (!IsDonePrepareChangePlayerJoinMember_GotoJoinOnGoBackFriend())
						{
							break;
						}

						PlayerParty.PrepareEffect();
						this.SetMainStep(eMainStep.GoBackFriendExecute_3);
					}
					break;
				case eMainStep.GoBackFriendExecute_3:
					{
						if (PlayerParty.IsPreparingEffect())
						{
							break;
						}
						this.ChangePlayerJoinMember_GotoJoinOnGoBackFriend();
						this.SetMainStep(eMainStep.GoBackFriendExecute_4);
					}
					break;
				case eMainStep.GoBackFriendExecute_4:
					{
						RequestSort();

						if (!IsCompleteGotoJoinOnGoBackFriend())
						{
							break;
						}

						this.ChangePlayerJoinMemberOnGoBackFriend();
						this.SetMainStep(eMainStep.PostCommandExecute);
					}
					break;
					
				case eMainStep.InterruptFriendJoinSelect_Wait:
					{
						if (m_InputData.IsCancel)
						{
							// On cancel, ReturnFromCancelInterruptFriend chooses which step to
							// resume.
							eMainStep mainStep = ReturnFromCancelInterruptFriend();
							SetMainStep(mainStep);
						}
						else if(m_InputData.IsDecideInterruptJoin)
						{
							ExecInterruptFriend();
							this.SetMainStep(eMainStep.InterruptFriendExecute_0);
						}
						else
						{
							// Until the player decides or cancels, friend-join touch changes are
							// polled each call.
							UpdateTouchChangeInterruptFriedJoin();
						}
					}
					break;
				case eMainStep.InterruptFriendExecute_0:
					{
						CharacterHandler FriendCharaHndl = PlayerParty.GetFriend();
						// The cut-in plays for the friend's CharaID. If preparing it fails, the
						// battle goes to PrepareError instead of waiting.
						m_FriendCutIn.Play(FriendCharaHndl.CharaID);
						this.SetMainStep(eMainStep.InterruptFriendExecute_1);
					}
					break;
				case eMainStep.InterruptFriendExecute_1:
					{
						if (m_FriendCutIn.IsPrepareError())
						{
							this.SetMainStep(eMainStep.PrepareError);
							break;
						}
						if (!m_FriendCutIn.IsCompletePlay())
						{
							break;
						}
						// After the cut-in, the screen fades in from its current colour, and the
						// member swap starts only when that fade is complete.
						GameSystem.Inst.FadeMng.FadeInFromCurrentColor();
						this.SetMainStep(eMainStep.InterruptFriendExecute_2);
					}
					break;
				case eMainStep.InterruptFriendExecute_2:
					{
						if (!GameSystem.Inst.FadeMng.IsComplete())
						{
							break;
						}
						this.ChangePlayerJoinMember_GotoBenchOnInterruputFriend();
						this.SetMainStep(eMainStep.InterruptFriendExecute_3);
					}
					break;
				case eMainStep.InterruptFriendExecute_3:
					{
						RequestSort();

						if (!IsCompleteGotoBenchOnInterruputFriend())
						{
							break;
						}
						bool isOnlyToBench = this.ChangePlayerJoinMember_GotoJoinOnInterruputFriend();
						if (isOnlyToBench)
						{
							// ベンチ戻すだけ
							this.SetMainStep(eMainStep.InterruptFriendExecute_6);
						}
						else
						{
							this.SetMainStep(eMainStep.InterruptFriendExecute_4);
						}
					}
					break;
				case eMainStep.InterruptFriendExecute_4:
					{
						if (!IsDonePrepareChangePlayerJoinMember_GotoJoinOnInterruputFriend())
						{
							break;
						}

						PlayerParty.PrepareEffect();
						this.SetMainStep(eMainStep.InterruptFriendExecute_5);
					}
					break;
				case eMainStep.InterruptFriendExecute_5:
					{
						if (PlayerParty.IsPreparingEffect())
						{
							break;
						}
						this.ChangePlayerJoinMember_GotoJoinOnInterruputFriend();
						this.SetMainStep(eMainStep.InterruptFriendExecute_6);
					}
					break;
				case eMainStep.InterruptFriendExecute_6:
					{
						RequestSort();

						if (!IsCompleteGotoJoinOnInterruputFriend())
						{
							break;
						}

						// An interrupting friend returns to CommandInput_Wait, so the current
						// turn's command choice continues.
						this.ChangePlayerJoinMemberOnInterruputFriend();
						this.SetMainStep(eMainStep.CommandInput_Wait);
					}
					break;

				case eMainStep.TogetherAttackInput_Wait:
					{
						if (m_InputData.IsCancel)
						{
							// A cancel is honoured only once the together-select UI reports
							// IsSelectEnd. Until then it is ignored and this step repeats.
							if (m_BattleUI.GetTogetherSelect().IsSelectEnd() == true)
							{
								ReturnFromCancelTogetherAttack();
								SetMainStep(eMainStep.CommandInput_Wait);
							}
						}
						else if (m_Order.GetTogetherData().IsAvailable())
						{
							//合体技開始選択
							//こっからは戻れない
							if (m_BattleUI.GetTogetherCutIn().IsFilledScreen() == true)
							{
								this.SetMainStep(eMainStep.DorrivikJumpScenePrepare);
							}
						}
						else
						{
							this.UpdateTouchChangeTargetIndexOnTogetherAttack();
						}
					}
					break;
				case eMainStep.DorrivikJumpScenePrepare:
					{
						// A fresh jump scene is built each time. It receives the player members in
						// the together attack's join order.
						m_DorrivikJumpScene = new BattleDorrivikJumpScene();
						List<CharacterHandler> order = PlayerParty.GetMembers(m_Order.GetTogetherData().GetJoinOrder());
						m_DorrivikJumpScene.Prepare(this, MainCamera, order);
						this.SetMainStep(eMainStep.DorrivikJumpScenePrepare_Wait);
					}
					break;
				case eMainStep.DorrivikJumpScenePrepare_Wait:
					{
						// The error check comes first so that a failed preparation never waits
						// forever on IsCompltePrepare.
						if (m_DorrivikJumpScene.IsPrepareError())
						{
							// エラー描画中 //
							this.SetMainStep(eMainStep.PrepareError);
							break;
						}
						if (!m_DorrivikJumpScene.IsCompltePrepare())
						{
							break;
						}
						m_DorrivikJumpScene.Play();
						this.SetMainStep(eMainStep.DorrivikJumpScenePlaying);
					}
					break;
				case eMainStep.DorrivikJumpScenePlaying:
					{
						if (!m_DorrivikJumpScene.IsCompltePlay())
						{
							break;
						}
						m_DorrivikJumpScene.Destory();
						this.SetMainStep(eMainStep.DorrivikJumpSceneDestroy_Wait_0);
					}
					break;
				case eMainStep.DorrivikJumpSceneDestroy_Wait_0:
					{
						if (!m_DorrivikJumpScene.IsComplteDestory())
						{
							break;
						}
						// The reference is cleared only after the destroy completes, so the
						// per-call Update at the top stops ticking it from then on.
						m_DorrivikJumpScene = null;

						RequestSort();

						this.SetMainStep(eMainStep.TogetherAttackExecute_0);
					}
					break;
				case eMainStep.TogetherAttackExecute_0:
					{
						// Flags the speed for reapply on the next call. When the next step is
						// UniqueSkillScenePrepare_WaitOnNotEffect_0, the UniqueSkill level is
						// selected.
						m_Scaler.IsDirty = true;

						// A true result leads to the full unique-skill scene. A false result is a
						// continuation that runs without the scene and goes through
						// CommandExecute.
						bool isNotContinue = ExecTogetherAttackOfTurnOwner();
						if (isNotContinue)
						{
							// 合体技 //
							this.SetMainStep(eMainStep.UniqueSkillScenePrepare_Wait);
						}
						else
						{
							// 連続技(演出無し) //
							this.SetMainStep(eMainStep.UniqueSkillScenePrepare_WaitOnNotEffect_0);
						}
					}
					break;
				case eMainStep.UniqueSkillScenePrepare_WaitOnNotEffect_0:
					{
						// FadeOutが完了しているか？
						if (!m_BattleUI.GetTransitFade().IsHideComplete())
						{
							break;
						}
						// スキル名表示をHide //
						DisplaySkillNameTogetherAttackOfTurnOwner();
						// 報酬メニューをHide //
						m_BattleUI.PlayOutReward();
						// 後処理待ち //
						m_Timer.SetTimeAndPlay(1.5f);
						this.SetMainStep(eMainStep.UniqueSkillScenePrepare_WaitOnNotEffect_1);
					}
					break;
				case eMainStep.UniqueSkillScenePrepare_WaitOnNotEffect_1:
					{
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}
						// コマンド実行に遷移する
						this.SetMainStep(eMainStep.CommandExecute);
					}
					break;
				case eMainStep.UniqueSkillScenePrepare_Wait:
					{
						// The error check comes before the completion check, as in the jump scene.
						if (m_UniqueSkillScene.IsPrepareError())
						{
							// エラー描画中 //
							this.SetMainStep(eMainStep.PrepareError);
							break;
						}
						if (!m_UniqueSkillScene.IsCompltePrepare())
						{
							break;
						}
						// 演出前用を再生する //
						m_UniqueSkillScene.Play();
						this.SetMainStep(eMainStep.UniqueSkillScenePlaying);
					}
					break;
				case eMainStep.UniqueSkillScenePlaying:
					{
						if (!m_UniqueSkillScene.IsCompltePlay())
						{
							break;
						}
						// 演出中の破棄を行う //
						m_UniqueSkillScene.Destory();
						this.SetMainStep(eMainStep.UniqueSkillSceneDestroy_Wait_0);
					}
					break;
				case eMainStep.UniqueSkillSceneDestroy_Wait_0:
					{
						if (!m_UniqueSkillScene.IsComplteDestory())
						{
							break;
						}

						// 効果音の破棄 //
						m_UniqueSkillSceneUnloadCueSheetNames = m_UniqueSkillScene.UnloadCueSheetNames;

						m_UniqueSkillScene = null;
						// 総ダメージ数 //
						int hit_num = m_ExecCommand.SolveResult.GetTotalDamageHitNum();
						// 総回復数 //
						int heal_num = m_ExecCommand.SolveResult.GetTotalRecoverHitNum();
						// 総ダメージが1以上かつ総回復数が0ならば //
						if (hit_num > 0 && heal_num == 0)
						{
							// ターン持ちがメンバーならば //
							if (m_ExecCommand.Owner.CharaBattle.MyParty.IsPlayerParty)
							{
								this.m_BattleCamera.SetZoom(BattleCamera.eZoomType.ToEnemyOnUniqueSkillResult);
							}
							// それ以外なら //
							else
							{
								this.m_BattleCamera.SetZoom(BattleCamera.eZoomType.ToPlayerOnUniqueSkillResult);
							}
						}
						// 総回復数が1以上かつ総ダメージが0ならば //
						else if (heal_num > 0 && hit_num == 0)
						{
							// ターン持ちがメンバーならば //
							if (m_ExecCommand.Owner.CharaBattle.MyParty.IsPlayerParty)
							{
								this.m_BattleCamera.SetZoom(BattleCamera.eZoomType.ToPlayerOnUniqueSkillResult);
							}
							// それ以外なら //
							else
							{
								this.m_BattleCamera.SetZoom(BattleCamera.eZoomType.ToEnemyOnUniqueSkillResult);
							}
						}

						// 報酬メニューをDisplay //
						m_BattleUI.PlayInReward();
						// FadeOutさせる //
						m_BattleUI.GetTransitFade().PlayInQuick(BattleUniqueSkillScene.FADE_COLOR);
						m_BattleUI.GetTransitFade().PlayOut();

						RequestSort();

						this.SetMainStep(eMainStep.UniqueSkillSceneDestroy_Wait_1);
					}
					break;
				case eMainStep.UniqueSkillSceneDestroy_Wait_1:
					{
						if (!m_BattleUI.GetTransitFade().IsHideComplete())
						{
							break;
						}
						// 連続攻撃できるかチェック //
						bool is_continue_damage = PostTogetherAttackOfTurnOwner();
						// 次の連続攻撃があるならば //
						if (is_continue_damage)
						{
							// 2秒待機する //
							m_Timer.SetTimeAndPlay(2.0f);
						}
						// ないならば //
						else
						{
							// 指定の時間だけ待機する //
							m_Timer.SetTimeAndPlay(POST_TOGETHER_ATTACK_OF_TURN_OWNER_WAIT_TIME_NOHIT);
						}
						this.SetMainStep(eMainStep.UniqueSkillSceneDestroy_Wait_2);
					}
					break;
				case eMainStep.UniqueSkillSceneDestroy_Wait_2:
					{
						// 数値表示処理が完了していないならば //
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}
						// 「コマンド実行」後処理が完了していないならば //
						if (!this.IsCompletePostAfterExecCommand())
						{
							break;
						}
						// 効果音を開放する //
						if (m_UniqueSkillSceneUnloadCueSheetNames != null)
						{
							for (int i = 0; i < m_UniqueSkillSceneUnloadCueSheetNames.Count; i++)
							{
								GameSystem.Inst.SoundMng.UnloadCueSheet(m_UniqueSkillSceneUnloadCueSheetNames[i]);
							}
						}
						m_UniqueSkillSceneUnloadCueSheetNames = null;
						{
							bool isContinue = CanBeContinueTogetherAttack();
							// This is equivalent to "not continuing, or continuing without a
							// unique-skill scene". In either case the camera returns to default
							// over the NOHIT time, unless it is still zoomed.
							if (isContinue == false || (isContinue == true && IsExistUniqueSkillSceneOfTurnOwner() == false))
							{
								if (m_BattleCamera.IsZoomed == false)
								{
									//ひかりんじゅめら演出は、カメラ寄り演出のリターンムーブがないための対策
									this.m_BattleCamera.ToDefault(POST_TOGETHER_ATTACK_OF_TURN_OWNER_WAIT_TIME_NOHIT);
								}
							}
						}

						this.SetMainStep(eMainStep.PostCommandExecute);
					}
					break;
				case eMainStep.CommandExecute:
					{
						// A character frame runs either its normal command or, when the input
						// result is TogetherAttack, the no-effect continuation. A card frame runs
						// the skill card and arms a 1.8 s wait.
						BattleOrder.FrameData FrameData = m_Order.GetFrameDataAt(0);
						if (FrameData.IsCharaType)
						{
							if (m_InputData.Result != BattleInputData.eResult.TogetherAttack)
							{
								this.ExecCommandOfTurnOwner();
							}
							else
							{
								this.ExecTogetherAttackOfTurnOwnerNotEffect();
							}
						}
						else
						{
							this.ExecSkillCard();
							m_Timer.SetTimeAndPlay(1.8f);
						}

						this.SetMainStep(eMainStep.CommandExecute_Wait_0);
					}
					break;
				case eMainStep.CommandExecute_Wait_0:
					{
						
						RequestSort();
						
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}
						// 演出とキャラ制御を完了しているか？
						if (!IsCompleteExecCommandAnim())
						{
							break;
						}
						// 演出後の処理を開始する
						this.PostAfterExecCommand(m_ExecCommand.SolveResult);
						this.SetMainStep(eMainStep.CommandExecute_Wait_1);
					}
					break;
				case eMainStep.CommandExecute_Wait_1:
					{
						RequestSort();

						if (!IsCompletePostAfterExecCommand())
						{
							break;
						}
						// A normal command waits POST_COMMAND_EXE_WAIT_TIME. A together-attack
						// step waits only 0.5 s, after destroying any skill action player.
						if (m_InputData.Result != BattleInputData.eResult.TogetherAttack)
						{
							m_Timer.SetTimeAndPlay(POST_COMMAND_EXE_WAIT_TIME);
						}
						else
						{
							//連続攻撃と回復なら
							if(m_SkillActionPlayer != null)
							{
								m_SkillActionPlayer.Destroy();
							}
							m_Timer.SetTimeAndPlay(0.5f);

							//連続攻撃が発生した時、ダメージを受けたバブルのシルエット状態で微かにダメージ表示されてるのを再現
							for(int PartyIndex = 0;PartyIndex < 2; PartyIndex++)
							{
								for(int memberIndex = 0;memberIndex < 6;memberIndex++)
								{
									CharacterHandler tgtCharaHndl = Parties[PartyIndex].GetMember((BattleDefine.eJoinMember)memberIndex);
									if(tgtCharaHndl != null)
									{
										tgtCharaHndl.CharaBattle.ChangeMeshColor(tgtCharaHndl.CharaAnim.GetCurrentMeshColor(),Color.white,0.18f);
									}
								}
							}
						}

						this.SetMainStep(eMainStep.CommandExecute_Wait_2);

					}
					break;
				case eMainStep.CommandExecute_Wait_2:
					{
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}

						this.SetMainStep(eMainStep.PostCommandExecute);
					}
					break;
					
				case eMainStep.PostCommandExecute:
					{
						// The checks begin only after the camera stops moving. A continuing
						// together attack takes priority over an automatic member change, which
						// takes priority over a friend returning. The stun check runs only when
						// none applies.
						if (m_BattleCamera.IsMoving)
						{
							break;
						}
						// 連続攻撃できるかチェック //
						bool can_move_next = true;
						if (CanBeContinueTogetherAttack())
						{
							can_move_next = false;
							SetMainStep(eMainStep.TogetherAttackExecute_0);
						}
						else
						{
							// 自動交代
							if (CalcAutoMemberChange())
							{
								can_move_next = false;
								this.SetMainStep(eMainStep.AutoMemberChangeExecute_0);
							}
							// フレンドが戻るか！？
							else if (CalcGoBackFriend())
							{
								can_move_next = false;
								this.SetMainStep(eMainStep.GoBackFriendExecute_0);
							}
						}
						// 次へ遷移するならば //
						if (can_move_next)
						{
							// 気絶チェックへ遷移する
							this.SetMainStep(eMainStep.StunExecute);
						}
					}
					break;
				case eMainStep.StunExecute:
					{
						// When StunCheckProcess reports a stun, the sequence is occur,
						// STUN_OCCUR_WAIT_TIME, apply, 1.5 s, order slide, post-process, camera
						// stop. Otherwise the turn goes straight to TurnPreEnd.
						if (StunCheckProcess())
						{
							this.SetMainStep(eMainStep.StunExecute_Wait_0);
						}
						else
						{
							// ターン終了後の処理へ遷移する
							this.SetMainStep(eMainStep.TurnPreEnd);
						}
					}
					break;
				case eMainStep.StunExecute_Wait_0:
					{
						if (m_BattleCamera.IsMoving)
						{
							break;
						}
						StunOccurProcess();
						m_Timer.SetTimeAndPlay(STUN_OCCUR_WAIT_TIME);
						this.SetMainStep(eMainStep.StunExecute_Wait_1);
					}
					break;
				case eMainStep.StunExecute_Wait_1:
					{
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}
						StunApplyProcess();
						m_Timer.SetTimeAndPlay(1.5f);
						this.SetMainStep(eMainStep.StunExecute_Wait_2);
					}
					break;
				case eMainStep.StunExecute_Wait_2:
					{
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}

						//オーダースライド中
						if (m_BattleUI.GetOrder().IsSlide())
						{
							// Stun post-processing waits until the order display stops sliding.
							break;
						}

						StunApplyPostProcess();
						this.SetMainStep(eMainStep.StunExecute_Wait_3);
					}
					break;
				case eMainStep.StunExecute_Wait_3:
					{
						if (m_BattleCamera.IsMoving)
						{
							break;
						}
						// ターン終了後の処理へ遷移する
						this.SetMainStep(eMainStep.TurnPreEnd);
					}
					break;
				case eMainStep.TurnPreEnd:
					{
						//連続攻撃や気絶状態で演出の最後で、ボスが白くなるのを避けるため
						this.m_BattleBG.ChangeColorFromCurrent(Color.white, 0.18f);
						// Every member slot of both parties, and the background, fades back to
						// white over 0.18 s.
						for (int PartyIndex = 0; PartyIndex < 2; PartyIndex++)
						{
							for (int memberIndex = 0; memberIndex < 6; memberIndex++)
							{
								CharacterHandler tgtCharaHndl = Parties[PartyIndex].GetMember((BattleDefine.eJoinMember)memberIndex);
								if (tgtCharaHndl != null)
								{
									tgtCharaHndl.CharaBattle.ChangeMeshColor(tgtCharaHndl.CharaAnim.GetCurrentMeshColor(), Color.white, 0.18f);
								}
							}
						}

						// When the battle is already lost or fully cleared, the pre-end events are
						// skipped. Otherwise the battle BGM is restarted if it is not currently
						// playing.
						if (CheckGameOver() || CheckClearAllWave())
						{
							// ターン終了後の処理へ遷移する
							this.SetMainStep(eMainStep.TurnEnd);
						}
						else
						{
							SoundCueSheetDB_Param param = GameSystem.Inst.DbMng.SoundCueSheetDB.GetParam(eSoundCueSheetDB.BGM);
							if (!GameSystem.Inst.SoundMng.IsPlayingBGM(param.m_CueSheet, m_BgmCueName))
							{
								GameSystem.Inst.SoundMng.PlayBGM(param.m_CueSheet, m_BgmCueName);
							}
							this.SetMainStep(eMainStep.TurnPreEnd_Wait);
						}
					}
					break;
				case eMainStep.TurnPreEnd_Wait:
					{
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}
						// 各処理を実行する
						bool is_process = TurnEndPreProcess((BattleDefine.eTurnPreEndEvent)m_TurnPreEndStep);
						if (is_process)
						{
							m_Timer.SetTimeAndPlay(TURN_PRE_END_EVENT_WAIT_TIMES[m_TurnPreEndStep]);
						}
						m_TurnPreEndStep++;
						// 最終IDへ到達したならば //
						if (m_TurnPreEndStep >= 3)
						{
							// ターン終了後の処理へ遷移する
							this.SetMainStep(eMainStep.TurnEnd);
						}
					}
					break;
				case eMainStep.TurnEnd:
					{
						// After TurnEndProcess, game over is checked before full clear, which is
						// checked before wave clear. So a battle that is both lost and cleared
						// counts as a game over.
						TurnEndProcess();
						if (CheckGameOver())
						{
							this.SetMainStep(eMainStep.GameOver);
						}
						else if (CheckClearAllWave())
						{
							this.SetMainStep(eMainStep.BattleClear);
						}
						else if (CheckClearCurrentWave())
						{
							this.SetMainStep(eMainStep.WaveOut);
						}
						else
						{
							//合体技攻撃は連続で行うため、オーダースライドは呼ばない
							if (m_Order.GetTogetherData().IsAvailable())
							{
								//TOPUIを出す
								m_BattleUI.PlayInTopUI();
								this.SetMainStep(eMainStep.OrderCheck);
							}
							else
							{
								this.SetMainStep(eMainStep.OrderSlide);
							}
						}
					}
					break;
				case eMainStep.WaveOut:
					{
						// Wave-out begins only once CheckTransitWaveOut allows it, and then hides
						// the UI, waits, zooms and moves the joined party out.
						if (!CheckTransitWaveOut())
						{
							break;
						}
						m_BattleUI.PlayOut();
						m_Timer.SetTimeAndPlay(WAVEOUT_PRE_ZOOM_WAIT_TIME);
						this.SetMainStep(eMainStep.WaveOut_Wait_0);
					}
					break;
				case eMainStep.WaveOut_Wait_0:
					{
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}
						m_BattleCamera.ZoomStart(BattleCamera.eZoomType.WaveOut);
						this.SetMainStep(eMainStep.WaveOut_Wait_1);
					}
					break;
				case eMainStep.WaveOut_Wait_1:
					{
						if (m_BattleCamera.IsMoving)
						{
							break;
						}

						this.WaveOutPartyJoinOnlyFromCurrentPos();
						m_Timer.SetTimeAndPlay(WAVEOUT_PRE_FADE_WAIT_TIME);
						this.SetMainStep(eMainStep.WaveOut_Wait_2);
					}
					break;
				case eMainStep.WaveOut_Wait_2:
					{
						RequestSort();
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}

						if (!IsCompleteWaveOutParty())
						{
							break;
						}

						// 次のウェーブ情報を表示しておく
						m_BattleUI.GetTransitFade().PlayIn(BSD.WaveIdx + 1, BSD.WaveNum);
						this.SetMainStep(eMainStep.WaveOut_Wait_3);
					}
					break;
				case eMainStep.WaveOut_Wait_3:
					{
						RequestSort();
						if (!m_BattleUI.GetTransitFade().IsShowComplete())
						{
							break;
						}
						// After the transition fade fully shows, the camera is reset, the enemy
						// party destroyed and the wave index advanced. Returning Prepare leaves
						// this mode so the next wave can be set up.
						m_BattleCamera.ResetDefault();
						this.EnemyParty.Destroy();
						BSD.WaveIdx++;
						return eMode.Prepare;
					}
				case eMainStep.BattleClear:
					{
						// The result status is set to Clear before the ending animation starts.
						m_Result.m_Status = BattleResult.eStatus.Clear;
						this.m_BattleCamera.ZoomStart(BattleCamera.eZoomType.ToPlayerOnBattleEnd);
						m_BattleUI.PlayOut();
						m_Timer.SetTimeAndPlay(BATTLE_CLEAR_ZOOM_WAIT_TIME);
						this.SetMainStep(eMainStep.BattleClear_Wait_0);
					}
					break;
				case eMainStep.BattleClear_Wait_0:
					{
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}
						m_TitleCutIn.Play(BattleTitleCutIn.eType.Clear);
						// Only living members in slots 0 to 5 enter win mode.
						for (int i = 0; i < 6; i++)
						{
							CharacterHandler Handl = PlayerParty.GetMember((BattleDefine.eJoinMember)i);
							if (Handl != null && !Handl.CharaBattle.Param.IsDead())
							{
								Handl.CharaBattle.RequestWinMode();
							}
						}

						// The victory voice comes from the character in m_LastBlowCharaHndl if one
						// is recorded, otherwise from the party.
						if (m_LastBlowCharaHndl != null)
						{
							m_LastBlowCharaHndl.PlayVoice(eSoundVoiceListDB.voice_417, 1.0f);
						}
						else
						{
							this.PlayerParty.PlayVoice(eSoundVoiceListDB.voice_417);
						}
						GameSystem.Inst.SoundMng.PlayBGM(eSoundBgmListDB.BGM_BATTLE_WIN);
						m_Timer.SetTimeAndPlay(BATTLE_CLEAR_MINIMUM_WAIT_TIME);
						this.SetMainStep(eMainStep.BattleClear_Wait_1);
					}
					break;
				case eMainStep.BattleClear_Wait_1:
					{
						// Both the Clear cut-in and the minimum wait must finish before moving to
						// the result.
						if (!this.m_TitleCutIn.IsCompletePlay())
						{
							break;
						}
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}
						this.SetMainStep(eMainStep.ToResult);
					}
					break;
				case eMainStep.GameOver:
					{
						m_Result.m_Status = BattleResult.eStatus.GameOver;
						this.m_BattleCamera.ZoomStart(BattleCamera.eZoomType.ToEnemyOnBattleEnd);
						m_BattleUI.PlayOut();
						m_Timer.SetTimeAndPlay(BATTLE_CLEAR_ZOOM_WAIT_TIME);
						this.SetMainStep(eMainStep.GameOver_Wait_0);
					}
					break;
				case eMainStep.GameOver_Wait_0:
					{
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}
						this.m_TitleCutIn.Play(BattleTitleCutIn.eType.Failed);

						//Player側も死んで負けた時はエネミー側がやられた時のセリフなどを流す
						if (!EnemyParty.PlayVoice("voice_419")&&m_CharaHndlForGameOver!=null)
						{
							m_CharaHndlForGameOver.PlayVoice(eSoundVoiceListDB.voice_419);
						}

						GameSystem.Inst.SoundMng.SuspendBGM();
						m_Timer.SetTimeAndPlay(3f);
						this.SetMainStep(eMainStep.GameOver_Wait_1);
					}
					break;
				case eMainStep.GameOver_Wait_1:
					{
						if (!this.m_TitleCutIn.IsCompletePlay())
						{
							break;
						}
						if (m_Timer.Sec > 0.0f)
						{
							break;
						}
						// A quest flagged as a loser battle turns defeat into a clear with
						// IsLoserClear set. A retry-limited quest ends the battle directly. Any
						// other quest offers a retry.
						if (m_QuestParam.m_IsLoserBattle == 1)
						{
							this.m_Result.m_Status = BattleResult.eStatus.Clear;
							this.m_Result.m_IsLoserClear = true;
							this.SetMainStep(eMainStep.ToResult);
						}
						else if (m_QuestParam.m_IsRetryLimit == 1)
						{
							this.SetMainStep(eMainStep.None);
							return eMode.BattleFinished;
						}
						else
						{
							this.SetMainStep(eMainStep.RetrySelect);
						}
					}
					break;
				case eMainStep.RetrySelect:
					{
						// This method never leaves the wait step. It stays until m_MainStep is
						// changed outside this method.
						OpenRetryWindow();
						this.SetMainStep(eMainStep.RetrySelect_Wait);
					}
					break;
				case eMainStep.RetrySelect_Wait:
					{

					}
					break;
				case eMainStep.RetryCancel:
					{
						this.SetMainStep(eMainStep.None);
						return eMode.BattleFinished;
					}
				case eMainStep.RetryRequest:
					{
						// The step moves to the wait only when Request_QuestRetry returns true.
						// Otherwise RetryRequest repeats and calls it again on the next call. The
						// response arrives through OnResponse_QuestRetry.
						bool error = GameSystem.Inst.QuestMng.Request_QuestRetry(OnResponse_QuestRetry);
						if (error)
						{
							this.SetMainStep(eMainStep.RetryRequest_Wait);
						}
					}
					break;
				case eMainStep.RetryRequest_Wait:
					{

					}
					break;
				case eMainStep.Retry:
					{
						this.ExecRetry();
						this.SetMainStep(eMainStep.Retry_Wait);
					}
					break;
				case eMainStep.Retry_Wait:
					{
						// A retry resumes at WaveInCharacter once its preparation is done and the
						// camera has stopped, bypassing the First and warning steps.
						if (!this.IsDonePrepareOnRetry())
						{
							break;
						}
						if (m_BattleCamera.IsMoving)
						{
							break;
						}
						this.SetMainStep(eMainStep.WaveInCharacter);
					}
					break;
				case eMainStep.ToResult:
					{
						this.SetMainStep(eMainStep.ToResult_Wait);
					}
					break;
				case eMainStep.ToResult_Wait:
					{
						// The battle finishes only after the battle UI's menu ends, and the step
						// is reset to None first.
						if (!this.m_BattleUI.IsMenuEnd())
						{
							break;
						}
						this.SetMainStep(eMainStep.None);
						return eMode.BattleFinished;
					}
				case eMainStep.Retire:
					{
						// リタイア
						this.m_Result.m_Status = BattleResult.eStatus.Retire;
						return eMode.BattleFinished;
					}

				case eMainStep.PrepareError:
					{
						// A communication-error window opens once. The wait step below never
						// leaves on its own.
						APIUtility.ShowErrorWindowTitle(null, "通信エラーが発生しました。");
						this.SetMainStep(eMainStep.PrepareError_Wait);
					}
					break;

				case eMainStep.PrepareError_Wait:
					{

					}
					break;
			}
			return eMode.BattleMain;
		}
	}
}
