/*
 * Sends the quest result to the server. On a clear, it then tears down the battle UI, loads and
 * runs the result scene, and offers a friend request before returning to the quest scene.
 * OnStateUpdate steps through eStep, while the server callback moves the step on from
 * Request_Wait; a failed quest or a communication error skips the result screen. The result UI is
 * given this state, and ShowCharactersForResult and HideCharactersForResult place or hide the
 * party behind it.
 */
using Galvitia;
using UnityEngine;
using Star.UI.Battle;

namespace Star
{
	/// <summary>
	/// バトル結果. 結果をサーバーへ送り(クリアは成功、全滅・リタイアは失敗)、
	/// クリアなら報酬画面を出してからクエストへ戻る.
	/// </summary>
	public class BattleState_Result : GameStateBase
	{
		private enum eStep
		{
			None = -1,
			Request = 0,
			Request_Wait,
			DestroyUI_Wait,
			LoadUI_Wait,
			Main,
			Propose_Wait,
			UnloadUI_Wait,
		}

		private const SceneDefine.eChildSceneID CHILD_SCENE_ID = SceneDefine.eChildSceneID.BattleResultUI;
		private const float UI_PLANE_DISTANCE = 10f;
		// 報酬画面でパーティを並べる位置.
		private const float CHARA_POS_X = -2f;
		private const float CHARA_INTERVAL_X = 1f;
		private const float CHARA_POS_Y = -1f;
		private const float CHARA_SCALE = 1f;

		private BattleMain m_Owner;
		private eStep m_Step = eStep.None;
		private BattleResultUI m_UI;

		public BattleState_Result(BattleMain owner)
		{
			m_Owner = owner;
		}

		public override int GetStateID()
		{
			return BattleMain.STATE_RESULT;
		}

		public override void OnStateEnter()
		{
			m_Step = eStep.Request;
		}

		public override void OnStateExit()
		{
		}

		public override void OnDispose()
		{
			m_Owner = null;
			m_UI = null;
		}

		public override int OnStateUpdate()
		{
			BattleSystem system = m_Owner.System;
			switch (m_Step)
			{
				case eStep.Request:
					{
						QuestManager questMng = GameSystem.Inst.QuestMng;
						// Results are calculated before the status is read to choose between the
						// success and failure requests.
						system.CalcResultPreRequest();
						// The step moves to Request_Wait before sending, so the callback can still
						// overwrite the step even if it runs straight away.
						m_Step = eStep.Request_Wait;
						if (system.QuestResult.m_Status == BattleResult.eStatus.Clear)
						{
							questMng.Request_QuestSuccess(system.PlayerParty, OnResponse_QuestLogSet);
						}
						else
						{
							questMng.Request_QuestFailed(system.PlayerParty, OnResponse_QuestLogSet);
						}
					}
					break;

				case eStep.DestroyUI_Wait:
					// The result scene is loaded only after the battle UI is fully gone.
					if (system.IsComplteDestoryOnlyUI())
					{
						SceneLoader.Inst.AdditiveChildSceneAsync(CHILD_SCENE_ID, true);
						m_Step = eStep.LoadUI_Wait;
					}
					break;

				case eStep.LoadUI_Wait:
					if (SceneLoader.Inst.IsCompleteAdditiveChildScene(CHILD_SCENE_ID))
					{
						SceneLoader.Inst.ActivationChildScene(CHILD_SCENE_ID);
						m_UI = UIUtility.GetMenuComponent<BattleResultUI>(SceneDefine.CHILD_SCENE_INFOS[CHILD_SCENE_ID].m_SceneName);
						// If the menu component is not found yet, the state stays here and retries
						// next frame, calling activation again.
						if (m_UI == null)
						{
							break;
						}
						m_UI.Setup(system.QuestResult, system.ResultCamera, UI_PLANE_DISTANCE, this);
						m_UI.PlayIn();
						m_Step = eStep.Main;
					}
					break;

				case eStep.Main:
					if (m_UI.IsMenuEnd())
					{
						// フレンドでないサポートならフレンド申請を勧める.
						FriendManager.FriendData friendData = GameSystem.Inst.GlobalParam.QuestFriendData;
						// Only a Guest support gets the offer; otherwise the group is never
						// opened, and Propose_Wait moves on as soon as the group reports closed.
						if (friendData != null && friendData.m_Type == FriendDefine.eType.Guest)
						{
							m_UI.ProposeGroup.Open(friendData);
						}
						m_Step = eStep.Propose_Wait;
					}
					break;

				case eStep.Propose_Wait:
					if (!m_UI.ProposeGroup.IsOpen())
					{
						SceneLoader.Inst.UnloadChildSceneAsync(CHILD_SCENE_ID);
						m_Step = eStep.UnloadUI_Wait;
					}
					break;

				case eStep.UnloadUI_Wait:
					if (SceneLoader.Inst.IsCompleteUnloadChildScene(CHILD_SCENE_ID))
					{
						m_Step = eStep.None;
						return ToQuest();
					}
					break;
			}
			return -1;
		}

		private void OnResponse_QuestLogSet(MeigewwwParam wwwParam, PlayerResponseTypes.Questlogset response)
		{
			if (response == null || response.GetResult() != WWWTypes.ResultCode.SUCCESS)
			{
				APIUtility.ShowErrorWindowTitle(wwwParam, "通信エラーが発生しました。");
				// Step None leaves the state idle, and nothing here moves on after an error.
				m_Step = eStep.None;
				return;
			}
			if (m_Owner.System.QuestResult.m_Status == BattleResult.eStatus.Clear)
			{
				m_Owner.System.SystemDestoryOnlyUI();
				m_Step = eStep.DestroyUI_Wait;
			}
			else
			{
				m_Step = eStep.None;
				// A result other than a clear skips the result UI and leaves directly;
				// SetNextState is used because this runs in the callback, not in OnStateUpdate.
				m_Owner.SetNextState(ToQuest());
			}
		}

		private int ToQuest()
		{
			// Sets the scene to open after the final state, then returns the final state's ID.
			m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Quest;
			return GameStateMain.STATE_FINAL;
		}

		// 報酬画面の後ろにパーティを並べる.
		public void ShowCharactersForResult()
		{
			BattlePartyData party = m_Owner.System.PlayerParty;
			for (int i = 0; i < UserBattlePartyData.PARTY_MEMBER_NUM; i++)
			{
				CharacterHandler charaHndl = party.GetMemberAt(i);
				if (charaHndl == null)
				{
					continue;
				}
				// Member i stands at x = -2 + i; for example, the third member (i = 2) stands at x
				// 0, y -1.
				charaHndl.CharaBattle.SetupForResult(true, new Vector3(CHARA_POS_X + CHARA_INTERVAL_X * i, CHARA_POS_Y, 0f), CHARA_SCALE);
				// The slot index also selects each member's stencil setup.
				charaHndl.CharaBattle.SetStencilParamForResult(i);
			}
		}

		public void HideCharactersForResult()
		{
			BattlePartyData party = m_Owner.System.PlayerParty;
			for (int i = 0; i < UserBattlePartyData.PARTY_MEMBER_NUM; i++)
			{
				CharacterHandler charaHndl = party.GetMemberAt(i);
				if (charaHndl != null)
				{
					charaHndl.SetEnableRender(false);
				}
			}
		}

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
		}
	}
}
