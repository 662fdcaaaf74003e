/*
 * Shows gacha results one at a time and then the full list, as a step machine driven from Update.
 * After the child UI scene loads, the results are taken from the shared Gacha object. ShowLoad
 * through ShowClose loop once per result, loading a character illustration when needed and waiting
 * for a touch before closing. The skip button jumps to the list, and while the list is up the same
 * button closes it. After the list closes, the tutorial may offer a replay or a party set;
 * otherwise the UI is destroyed, the child scene unloaded and the next scene chosen.
 */
using System.Collections.Generic;
using UnityEngine;

using Star.UI.GachaPlay;

namespace Star
{
	/// <summary>
	/// ガチャ結果演出シーン本体. 引いた結果を1つずつ見せ, 一覧を出してからガチャ選択へ戻る.
	/// スキップボタンで残りを飛ばして一覧へ, 一覧では同じボタンで閉じる.
	/// </summary>
	public class GachaPlayMain : GameStateMain
	{
		/// <summary>
		/// 一覧の前にキャラを出すときの高レア演出の境目 (GachaResultのレア判定と同じ)
		/// </summary>
		private const int HIGH_ANIM_RARE = 3;

		/// <summary>
		/// チュートリアルのガチャを決めた後に見るADV
		/// </summary>
		private const int TUTORIAL_AFTER_ADV_ID = 1000001;

		/// <summary>
		/// OnClickSkip compares these by value, so ShowLoad through ShowClose must stay contiguous
		/// and come before Result.
		/// </summary>
		private enum eStep
		{
			None = -1,
			First = 0,
			LoadWait,
			ShowLoad,
			ShowOpen,
			ShowWait,
			ShowClose,
			Result,
			ResultWait,
			UnloadChildSceneWait,
		}

		private eStep m_Step = eStep.None;

		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.GachaPlayUI;

		private GachaPlayUI m_UI;

		private List<Gacha.Result> m_Results;

		/// <summary>
		/// Index into m_Results of the result on show; it equals Count once all have been shown.
		/// </summary>
		private int m_Index;

		/// <summary>
		/// Cleared only in ShowLoad, so a touch made while the illustration loads or opens still
		/// closes that result as soon as it reaches ShowWait.
		/// </summary>
		private bool m_IsTouched;

		private void Start()
		{
			m_Step = eStep.First;
		}

		protected override void Update()
		{
			switch (m_Step)
			{
				case eStep.First:
					if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
					{
						break;
					}
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);
					m_Step = eStep.LoadWait;
					break;

				case eStep.LoadWait:
					if (!SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID))
					{
						break;
					}
					SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
					m_UI = UIUtility.GetMenuComponent<GachaPlayUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
					if (m_UI == null)
					{
						break;
					}
					m_UI.Setup();
					m_UI.OnClick += OnClickUI;
					m_UI.SetOnClickAllSkipButtonCallback(OnClickSkip);
					m_Results = SingletonMonoBehaviour<GameSystem>.Inst.Gacha.GetResults();
					m_Index = 0;
					SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Close();
					SingletonMonoBehaviour<GameSystem>.Inst.LoadingUI.Close();
					m_Step = eStep.ShowLoad;
					break;

				case eStep.ShowLoad:
					// Example: with 10 results the index runs 0 to 9 and at 10 the list opens; an
					// empty list goes straight to it.
					if (m_Index >= m_Results.Count)
					{
						m_Step = eStep.Result;
						break;
					}
					m_IsTouched = false;
					// A character ID of -1 marks an item result, which needs no illustration load.
					if (m_Results[m_Index].m_CharaID != -1)
					{
						m_UI.LoadCharaIllust(m_Results[m_Index].m_CharaID);
					}
					m_Step = eStep.ShowOpen;
					break;

				case eStep.ShowOpen:
					if (m_Results[m_Index].m_CharaID != -1)
					{
						if (m_UI.IsLoadingCharaIllust())
						{
							break;
						}
						int rare = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(m_Results[m_Index].m_CharaID).m_Rare;
						// Rarity above 3 picks the high animation, so rarity 4 gets it and rarity
						// 3 does not.
						m_UI.OpenShowChara(rare > HIGH_ANIM_RARE);
					}
					else
					{
						m_UI.OpenShowItem(m_Results[m_Index].m_ItemID);
					}
					m_Step = eStep.ShowWait;
					break;

				case eStep.ShowWait:
					if (m_IsTouched)
					{
						if (m_Results[m_Index].m_CharaID != -1)
						{
							m_UI.CloseShowChara();
						}
						else
						{
							m_UI.CloseShowItem();
						}
						m_Step = eStep.ShowClose;
					}
					break;

				case eStep.ShowClose:
					if (m_Results[m_Index].m_CharaID != -1 ? m_UI.IsCompleteCloseShowChara() : m_UI.IsCompleteCloseShowItem())
					{
						m_Index++;
						m_Step = eStep.ShowLoad;
					}
					break;

				case eStep.Result:
					m_UI.OpenResult(m_Results);
					m_UI.OnClickCloseResult += OnClickCloseResult;
					m_UI.OnCloseResult += OnCloseResult;
					// From here the skip button closes the list instead of skipping.
					m_UI.SetOnClickAllSkipButtonCallback(OnClickCloseResult);
					m_Step = eStep.ResultWait;
					break;

				case eStep.ResultWait:
					break;

				case eStep.UnloadChildSceneWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID))
					{
						m_Step = eStep.None;
						// The tutorial sequence chooses between the ADV scene and the gacha
						// selection scene.
						NextTransitSceneID = SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.GetTutoarialSeq() == eTutorialSeq.GachaDecided_NextIsADVGachaAfterPlay ? SceneDefine.eSceneID.ADV : SceneDefine.eSceneID.Gacha;
						SetNextState(STATE_FINAL);
					}
					break;
			}
			base.Update();
		}

		public override GameStateBase ChangeState(int stateID)
		{
			if (m_NextStateID == STATE_FINAL)
			{
				return new CommonState_Final(this);
			}
			return null;
		}

		private void OnClickUI()
		{
			m_IsTouched = true;
		}

		/// <summary>
		/// 残りの演出を飛ばして一覧へ
		/// </summary>
		private void OnClickSkip()
		{
			// Only accepted while a single result is on show; example: ShowWait passes, ResultWait
			// returns early.
			if (m_Step < eStep.ShowLoad || m_Step >= eStep.Result)
			{
				return;
			}
			// The current animation is aborted and the remaining results are never shown.
			m_UI.AbortOnAllSkip();
			m_Step = eStep.Result;
		}

		private void OnClickCloseResult()
		{
			if (m_Step != eStep.ResultWait)
			{
				return;
			}
			// The skip button is cleared so a second press cannot close the list again.
			m_UI.SetOnClickAllSkipButtonCallback(null);
			m_UI.CloseResult();
		}

		private void OnCloseResult()
		{
			// チュートリアル: 引き直すか, 決めてパーティを組みガチャ後のADVへ
			if (SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.GetTutoarialSeq() == eTutorialSeq.GachaPlayed_NextIsGachaDecide)
			{
				m_UI.OpenReplayWindow(OnClickReplayYes, OnClickReplayNo);
				return;
			}
			m_UI.Destroy();
			SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
			m_Step = eStep.UnloadChildSceneWait;
		}

		private void OnClickReplayYes()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.Gacha.Request_GachaRePlay(OnResponseRePlay);
		}

		private void OnResponseRePlay(GachaDefine.eReturnGachaPlay result, string message)
		{
			if (result != GachaDefine.eReturnGachaPlay.Success)
			{
				// On failure the replay window is opened again; the message is not shown.
				m_UI.OpenReplayWindow(OnClickReplayYes, OnClickReplayNo);
				return;
			}
			m_Results = SingletonMonoBehaviour<GameSystem>.Inst.Gacha.GetResults();
			m_Index = 0;
			m_UI.SetOnClickAllSkipButtonCallback(OnClickSkip);
			// The loop starts over from the first new result, with the skip button armed again.
			m_Step = eStep.ShowLoad;
		}

		private void OnClickReplayNo()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.Request_TutorialPartySet(OnResponsePartySet);
		}

		private void OnResponsePartySet()
		{
			// Stores the tutorial ADV and Town as the scene after it, with the ADV-only-quest flag
			// off.
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SetAdvParam(TUTORIAL_AFTER_ADV_ID, SceneDefine.eSceneID.Town, false);
			m_UI.Destroy();
			SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
			m_Step = eStep.UnloadChildSceneWait;
		}
	}
}
