/*
 * Runs the gacha selection scene as a step machine driven from Update. The first step starts three
 * things at once: the child UI scene load, the summon background and the gacha list request. The
 * next step waits for all three before it wires the UI's decide buttons and the global back
 * button. Decide buttons send play requests to the shared Gacha object. A success sets GachaPlay
 * as the next scene and plays the UI out, and once the UI reports its menu has ended it is
 * destroyed, the child scene unloaded and the final state requested.
 */
using UnityEngine;

using Star.UI;
using Star.UI.GachaSelect;
using Star.UI.BackGround;

namespace Star
{
	/// <summary>
	/// ガチャ選択シーン本体. ガチャ一覧を取って選択UIを出し, 引けたらGachaPlayシーンへ.
	/// </summary>
	public class GachaMain : GameStateMain
	{
		private enum eStep
		{
			None = -1,
			First = 0,
			LoadWait,
			Main,
			UnloadChildSceneWait,
		}

		/// <summary>
		/// Stays None until Start, so before then Update only runs the base update.
		/// </summary>
		private eStep m_Step = eStep.None;

		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.GachaSelectUI;

		private GachaSelectUI m_UI;

		/// <summary>
		/// ガチャ一覧の応答待ち
		/// </summary>
		private bool m_IsWaitGetAll;

		private void Start()
		{
			m_Step = eStep.First;
		}

		protected override void Update()
		{
			GameSystem gameSystem = SingletonMonoBehaviour<GameSystem>.Inst;
			switch (m_Step)
			{
				case eStep.First:
					// Checked every frame; no load or request starts until GameSystem exists and
					// is available.
					if (gameSystem == null || !gameSystem.IsAvailable())
					{
						break;
					}
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);
					gameSystem.BackGroundManager.Open(UIBackGroundManager.eBackGroundOrderID.Low, UIBackGroundManager.eBackGroundID.Summon, false);
					// Set before the request, so a callback that runs during the call is not
					// overwritten afterwards.
					m_IsWaitGetAll = true;
					gameSystem.Gacha.Request_GachaGetAll(OnResponseGetAll);
					m_Step = eStep.LoadWait;
					break;

				case eStep.LoadWait:
					// All three must finish: the list response, every background load and the
					// child scene load.
					if (m_IsWaitGetAll || gameSystem.BackGroundManager.IsLoadingAny() || !SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID))
					{
						break;
					}
					SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
					m_UI = UIUtility.GetMenuComponent<GachaSelectUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
					// If the UI component is not found yet, the step stays LoadWait and tries
					// again next frame.
					if (m_UI == null)
					{
						break;
					}
					m_UI.Setup(gameSystem.Gacha);
					m_UI.OnClickDecideButton += OnClickDecideButton;
					m_UI.OnClickDecideStepButton += OnClickDecideStepButton;
					gameSystem.GlobalUI.Open();
					gameSystem.GlobalUI.SetSceneInfo(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home, eSceneInfo.Gacha);
					gameSystem.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
					gameSystem.LoadingUI.Close();
					m_UI.PlayIn();
					m_Step = eStep.Main;
					break;

				case eStep.Main:
					if (m_UI.IsMenuEnd())
					{
						m_UI.Destroy();
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
						m_Step = eStep.UnloadChildSceneWait;
					}
					break;

				case eStep.UnloadChildSceneWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID))
					{
						m_Step = eStep.None;
						SetNextState(STATE_FINAL);
					}
					break;
			}
			base.Update();
		}

		public override GameStateBase ChangeState(int stateID)
		{
			// The final state is the only one built; any other ID gives null, so no state runs.
			if (m_NextStateID == STATE_FINAL)
			{
				return new CommonState_Final(this);
			}
			return null;
		}

		public override void Destroy()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Close(UIBackGroundManager.eBackGroundOrderID.Low);
			m_UI = null;
		}

		private void OnResponseGetAll(Galvitia.MeigewwwParam wwwParam, GachaResponseTypes.GetAll param)
		{
			m_IsWaitGetAll = false;
		}

		private void OnClickDecideButton(int gachaID, GachaDefine.ePlayType playType)
		{
			SingletonMonoBehaviour<GameSystem>.Inst.Gacha.Request_GachaPlay(gachaID, playType, OnResponseGachaPlay);
		}

		private void OnClickDecideStepButton(int gachaID, GachaDefine.ePlayType playType)
		{
			// The play type is not passed on for step gacha.
			SingletonMonoBehaviour<GameSystem>.Inst.Gacha.Request_StepGachaPlay(gachaID, OnResponseGachaPlay);
		}

		/// <summary>
		/// 引けたら結果演出のシーンへ. 引けなければ理由を出して選択に戻る.
		/// </summary>
		private void OnResponseGachaPlay(GachaDefine.eReturnGachaPlay result, string message)
		{
			GameSystem gameSystem = SingletonMonoBehaviour<GameSystem>.Inst;
			if (result == GachaDefine.eReturnGachaPlay.Success)
			{
				NextTransitSceneID = SceneDefine.eSceneID.GachaPlay;
				gameSystem.GlobalUI.CloseSceneInfo();
				m_UI.PlayOut();
				return;
			}
			// On failure the selection UI stays up and is refreshed, and the server message is
			// shown under the common gacha select title.
			m_UI.Refresh();
			gameSystem.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, gameSystem.DbMng.GetTextCommon(eText_CommonDB.GachaSelect), message);
		}

		private void OnClickBackButton(bool isCallFromShortCut)
		{
			// Ignored outside Main, so a back press while loading or unloading does nothing.
			if (m_Step != eStep.Main)
			{
				return;
			}
			// A shortcut press leaves NextTransitSceneID as it is; only the plain back button
			// picks Town.
			if (!isCallFromShortCut)
			{
				NextTransitSceneID = SceneDefine.eSceneID.Town;
			}
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
			m_UI.PlayOut();
		}
	}
}
