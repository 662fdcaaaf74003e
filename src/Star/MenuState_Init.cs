/*
 * Runs the first menu state one step per OnStateUpdate call, returning -1 until it finishes. It
 * waits for the game system, then starts loading the NPC display child scene and the town BGM. It
 * activates that scene and opens the menu background, waits for background loading, binds the NPC
 * UI onto the owner and closes the loading screen. Once that close completes, it moves to the
 * library or top state.
 */
using UnityEngine;
using Star.UI.BackGround;

namespace Star
{
	/// <summary>
	/// メニュー最初のステート. 案内役の子シーンと背景を読み込み, ロード画面を閉じてトップへ.
	/// </summary>
	public class MenuState_Init : MenuState
	{
		private enum eStep
		{
			None = -1,
			First = 0,
			LoadWait,
			LoadWaitBG,
			SetupUI,
			End,
		}

		private eStep m_Step = eStep.None;

		/// <summary>
		/// This is the only child scene loaded here; its scene name is also used to find the NPC UI
		/// in SetupUI.
		/// </summary>
		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.NPCCharaDisplayUI;

		public MenuState_Init(MenuMain owner) : base(owner)
		{
		}

		public override int GetStateID()
		{
			return (int)STATE.INIT;
		}

		public override void OnStateEnter()
		{
			m_Step = eStep.First;
		}

		public override int OnStateUpdate()
		{
			GameSystem gameSystem = SingletonMonoBehaviour<GameSystem>.Inst;
			switch (m_Step)
			{
				case eStep.First:
					if (gameSystem == null || !gameSystem.IsAvailable())
					{
						break;
					}
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);
					eSoundBgmListDB townBgmID = TownUtility.GetTownBgmID();
					// An already playing town track keeps running instead of being restarted.
					if (!gameSystem.SoundMng.IsPlayingBGM(townBgmID))
					{
						gameSystem.SoundMng.PlayBGM(townBgmID, 1.0f);
					}
					m_Step = eStep.LoadWait;
					break;

				case eStep.LoadWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID))
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
						gameSystem.BackGroundManager.Open(UIBackGroundManager.eBackGroundOrderID.Low, UIBackGroundManager.eBackGroundID.Menu, false);
						m_Step = eStep.LoadWaitBG;
					}
					break;

				case eStep.LoadWaitBG:
					if (!gameSystem.BackGroundManager.IsLoadingAny())
					{
						m_Step = eStep.SetupUI;
					}
					break;

				case eStep.SetupUI:
					m_Owner.m_NpcUI = UIUtility.GetMenuComponent<Star.UI.NPCCharaDisplayUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
					// The state stays in SetupUI and retries next frame until the component is
					// found.
					if (m_Owner.m_NpcUI == null)
					{
						break;
					}
					m_Owner.m_NpcUI.Setup();
					gameSystem.LoadingUI.Close();
					m_Step = eStep.End;
					break;

				case eStep.End:
					if (gameSystem.LoadingUI.IsComplete())
					{
						m_Step = eStep.None;
						// ライブラリのショートカットや動画から戻った時はライブラリから始める
						if (gameSystem.GlobalParam.IsMenuLibraryStart)
						{
							gameSystem.GlobalParam.IsMenuLibraryStart = false;
							return (int)STATE.LIBRARY;
						}
						return (int)STATE.TOP;
					}
					break;
			}
			return -1;
		}
	}
}
