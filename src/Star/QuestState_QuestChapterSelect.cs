/*
 * Drives the quest chapter-select screen as a step machine advanced once per update. Entering the
 * state resets it to First, which starts loading the child UI scene and opens the quest
 * background. Later updates wait for both to finish loading, activate the scene, then set up and
 * play in the UI and poll it until its menu ends. At that point the next state is chosen from the
 * ADV flag, the shortcut flag and the pressed button, the UI is destroyed and the child scene
 * unloaded. The chosen state ID is returned only once unloading completes, and every other update
 * returns -1.
 */
using System.Collections.Generic;
using Star.UI;
using Star.UI.Global;
using Star.UI.Quest;
using UnityEngine;

namespace Star
{
	/// <summary>
	/// クエスト選択.
	/// </summary>
	public class QuestState_QuestChapterSelect : QuestState
	{
		/// <summary>
		/// Assigned by SetupAndPlayUI once the child scene is active and cleared in OnDispose, so
		/// Main and the button callbacks depend on PlayIn having succeeded.
		/// </summary>
		public QuestChapterSelectUI m_UI;

		/// <summary>
		/// Set by OnConfirmADVUnlock so that Main keeps the STATE_END it already chose rather than
		/// overwriting m_NextState from the shortcut flag or the button.
		/// </summary>
		private bool m_IsTransitADV = false;

		public QuestState_QuestChapterSelect(QuestMain owner) : base(owner) {}
		public override int GetStateID() { return QuestMain.STATE_QUEST_CHAPTER_SELECT; }

		private static readonly SceneDefine.eChildSceneID CHILD_SCENE_ID = SceneDefine.eChildSceneID.QuestChapterSelectUI;

		/// <summary>
		/// Steps advance in declaration order from First to UnloadChildSceneWait; None means idle
		/// after the next state ID has been handed back.
		/// </summary>
		private enum eStep
		{
			None = -1,

			First = 0,
			LoadWait,

			PlayIn,
			Main,

			UnloadChildSceneWait,
		}

		private eStep m_Step = eStep.None;


		public override void OnStateEnter()
		{
			m_Step = eStep.First;
		}

		public override void OnStateExit() {}

		public override void OnDispose() {
			m_UI = null;
		}

		public override int OnStateUpdate()
		{
			switch(m_Step)
			{
				case eStep.First:
				{					
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(CHILD_SCENE_ID, true);

					// The background is opened in the same step as the scene load so that LoadWait
					// can wait on both together.
					SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Open(
						UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low,
						UI.BackGround.UIBackGroundManager.eBackGroundID.Quest,
						true
					);
					m_Step = eStep.LoadWait;
				}
				break;

				case eStep.LoadWait:
				{
					// The scene is activated only when it has loaded and the background opened in
					// First is no longer loading; until then the step stays LoadWait.
					if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(CHILD_SCENE_ID)
					&& !SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.IsLoadingAny())
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(CHILD_SCENE_ID);
						
						m_Step = eStep.PlayIn;
					}
				}
				break;

				case eStep.PlayIn:
				{
					// False means the UI component could not be found yet, so the step stays
					// PlayIn and retries on the next update.
					bool isPrepareEnd = this.SetupAndPlayUI();
					if(!isPrepareEnd)
					{
						break;
					}
					m_Step = eStep.Main;
				}
				break;

				case eStep.Main:
				{
					// On each update where the UI is idle, the unlock window is asked to open any
					// stacked ADV popup, with OnConfirmADVUnlock as the confirm callback.
					if ( m_UI.IsIdle() )
					{
						SingletonMonoBehaviour<GameSystem>.Inst.CharaUnlockWindow.OpenStackADVPop( OnConfirmADVUnlock );
					}
					
					if(m_UI.IsMenuEnd())
					{
						// When OnConfirmADVUnlock has run, m_NextState is already STATE_END with
						// the ADV scene queued on the owner, so the selection below is skipped.
						if(!m_IsTransitADV)
						{
							if(SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
							{
								m_NextState = QuestMain.STATE_END;
							}
							else
							{
								switch(m_UI.SelectButton)
								{
									case QuestChapterSelectUI.eButton.Chapter:
									{
										// The chapter is looked up at Normal difficulty and the
										// last entry of its quest ID list becomes the selected
										// quest; with three IDs that is index 2, so the list must
										// not be empty.
										QuestManager.ChapterData chapterData = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetChapterDataAt( m_UI.SelectChapterIdx, QuestDefine.eDifficulty.Normal );
										SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetSelectQuest().SetupChapter( chapterData.m_ChapterID, QuestDefine.eDifficulty.Normal, chapterData.m_QuestIDs[ chapterData.m_QuestIDs.Length - 1 ] );
									
										m_NextState = QuestMain.STATE_QUEST_SELECT;
									}
									break;

									default:
									{
										// Any other button also leads to quest select, but leaves
										// the selected chapter as it was.
										m_NextState = QuestMain.STATE_QUEST_SELECT;
									}
									break;
								}
							}
						}
						// The UI is destroyed before the unload is requested; m_UI is not touched
						// again until the next PlayIn assigns it.
						m_UI.Destroy();
						
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(CHILD_SCENE_ID);
						
						m_Step = eStep.UnloadChildSceneWait;
					}
				}
				break;

				case eStep.UnloadChildSceneWait:
				{
					if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(CHILD_SCENE_ID))
					{
						m_Step = eStep.None;
						// The step returns to None, so later updates return -1 until OnStateEnter
						// restarts the sequence.
						return m_NextState;
					}
				}
				break;
			}

			return -1;
		}
		
		/// <summary>
		/// Ends the menu and routes to the ADV scene. It sets STATE_END and the owner's next
		/// transit scene, re-stores the current AdvID with the Quest scene ID and false, and sets
		/// list start mode. The flag makes Main keep this choice.
		/// </summary>
		private void OnConfirmADVUnlock()
		{
			this.GoToMenuEnd();
			m_NextState = QuestMain.STATE_END;
			m_Owner.NextTransitSceneID = SceneDefine.eSceneID.ADV;
			
			GameGlobalParameter param = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
			param.SetAdvParam( param.AdvID, SceneDefine.eSceneID.Quest, false );
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.QuestStartMode  = GameGlobalParameter.eQuestStartMode.List;
			m_IsTransitADV = true;
		}
		
		//================================================================
		// UI
		//================================================================
		public bool SetupAndPlayUI()
		{
			// UIにアタッチされているコンポーネントを取得.
			m_UI = UIUtility.GetMenuComponent<QuestChapterSelectUI>( SceneDefine.CHILD_SCENE_INFOS[CHILD_SCENE_ID].m_SceneName );
			if(m_UI == null)
			{
				return false;
			}

			bool isOpenAnim = false;
			int chapterId = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetSelectQuest().m_ChapterID;

			// The opening animation plays when the owner forces it or when the selected chapter ID
			// is above the highest recorded one. With 3 recorded, chapter 4 plays the animation
			// and records 4, while chapter 2 does not. The record is saved immediately.
			if ( m_Owner.m_ForceChapterOpenAnim || LocalSaveData.Inst.PlayedOpenChapterId < chapterId )
			{
				isOpenAnim = true;
				LocalSaveData.Inst.PlayedOpenChapterId = chapterId;
				LocalSaveData.Inst.Save();
			}

			// The force flag is one-shot and is cleared whether or not the animation played.
			m_Owner.m_ForceChapterOpenAnim = false;

			m_UI.Setup(chapterId, isOpenAnim);
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(this.OnClickBackButton);
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo( Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.Quest );
			
			m_UI.PlayIn();
			return true;
		}
		
		/// <summary>
		/// 戻るボタンが押された際のコールバック.
		/// </summary>
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton( isCallFromShortCut );

			// A back press that comes from a shortcut also closes the scene info header before the
			// UI plays out.
			if ( isCallFromShortCut ) {
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
			}
			
			this.GoToMenuEnd();
		}
		
		private void OnClickButton()
		{
		}
		
		private void GoToMenuEnd()
		{
			// メニュー終了
			m_UI.PlayOut();
		}
	}
}
