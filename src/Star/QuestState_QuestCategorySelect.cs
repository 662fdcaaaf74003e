/*
 * Shows the quest category menu in its own child scene and decides where to go when the menu ends.
 * A shortcut exit goes home, and ending with no category goes to Town. Otherwise it goes to
 * chapter, group or quest selection, or to an ADV scene played before a sub-event. The chosen
 * event type is written to the shared selected quest, with its quest ID reset. The child scene is
 * loaded on every entry and unloaded before the next state is handed over.
 */
using UnityEngine;
using Galvitia;
using WWWTypes;

namespace Star
{
	/// <summary>
	/// クエスト種別選択状態.
	/// </summary>
	public class QuestState_QuestCategorySelect : QuestState
	{
		enum eStep
		{
			None = -1,
			First = 0,  //!< 最初.
			LoadWait,	// ロード待ち.
			PlayIn,		//!< UIのイン.
			Main,		//!< メイン.
			UnloadChildSceneWait,	//!< 子シーンのアンロード待ち.
		}

		private SceneDefine.eChildSceneID	m_ChildSceneID = SceneDefine.eChildSceneID.QuestCategorySelectUI;

		private eStep									m_Step = eStep.None;
		/// <summary>
		/// Found by SetupAndPlayUI and released in OnDispose.
		/// </summary>
		private Star.UI.Quest.QuestCategorySelectUI		m_UI = null;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="owner">オーナー.</param>
		public QuestState_QuestCategorySelect( QuestMain owner )
			: base( owner )
		{
		}

		/// <summary>
		/// ステートID取得.
		/// </summary>
		/// <returns>The state I.</returns>
		public override int GetStateID()
		{
			return QuestMain.STATE_QUEST_CATEGORY_SELECT;
		}

		/// <summary>
		/// ステート開始.
		/// </summary>
		public override void OnStateEnter()
		{
			m_Step = eStep.First;
		}

		/// <summary>
		/// ステート終了.
		/// </summary>
		public override void OnStateExit()
		{
		}

		/// <summary>
		/// 破棄.
		/// </summary>
		public override void OnDispose()
		{
			m_UI = null;
		}

		/// <summary>
		/// ステート実行中.
		/// </summary>
		public override int OnStateUpdate()
		{
			switch( m_Step )
			{
			case eStep.First:
				// ロード開始.
				SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);
				m_Step = eStep.LoadWait;
				break;

			case eStep.LoadWait:
				// ロード待ち.
				if( SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID) == true )
				{
					// ロードが完了したのでアクティベートする.
					SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);

					// 作成完了した.
					m_Step = eStep.PlayIn;
				}

			break;

			case eStep.PlayIn:
				{
					// 準備ができたのでシーンのセットアップをする.
					bool isSetuped = this.SetupAndPlayUI();
					if( isSetuped == false )
					{
						break;
					}

					m_Step = eStep.Main;
				}
				break;

			case eStep.Main:
				{
					if( m_UI.IsMenuEnd() )
					{
						if( SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut == true )
						{
							// ショートカットから戻ったのでホームへ遷移する.
							m_NextState = QuestMain.STATE_END;
						}else
						if( m_UI.IsSelectQuestCategory )
						{
							// データを設定して遷移
							QuestManager.SelectQuest data = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetSelectQuest();
							data.m_EventType = m_UI.SelectEventType;
							// Resetting the quest ID to -1 leaves no quest chosen within the new
							// category.
							data.m_QuestID = -1;

							if(m_UI.IsSelectChapterQuest){
								// A last chapter beyond the one whose opening movie was played
								// sends the player to chapter select to see it. For example, last
								// chapter 4 with 3 played goes to chapter select, while 4 with 4
								// goes straight to quest select.
								if(SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetLastChapterID() > LocalSaveData.Inst.PlayedOpenChapterId){
									// 開拓ムービーへ
									m_NextState = QuestMain.STATE_QUEST_CHAPTER_SELECT;
								}else{
									// 開拓ムービーの再生は済んでいるのでクエスト選択へ
									m_NextState = QuestMain.STATE_QUEST_SELECT;
								}
							}else{
								// サブイベント遷移前ADVが既読だったらそのまま戻す
								int advId = QuestADVTriggerDB_Ext.FindAdvID(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.QuestADVTriggerDB, eQuestADVTriggerType.EventQuestType, m_UI.SelectEventType);
								// The pre-event ADV for this event type, or -1 if there is none,
								// is dropped when it has already been seen.
								if(advId != -1 && SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserAdvData.IsOccurredAdv(advId)){
									// 既読なら再生しない
									advId = -1;
								}

								// サブイベントからの場合は遷移前のADVがあるかを見る
								if(advId != -1){
									// An unseen ADV is queued with Quest as the scene to return to
									// and the start mode set to None. The quest scene then ends
									// with ADV as the next scene.
									var param = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;

									// 演出再生ステートへ
									param.SetAdvParam(advId, SceneDefine.eSceneID.Quest, false);
									
									param.QuestStartMode = GameGlobalParameter.eQuestStartMode.None;

									// 演出再生へ
									m_Owner.NextTransitSceneID = SceneDefine.eSceneID.ADV;
									m_NextState = QuestMain.STATE_END;
								}else{
									// ないなら通常遷移
									m_NextState = QuestMain.STATE_QUEST_GROUP_SELECT;
								}
							}
						}else{
							// Ending the menu without choosing a category returns to Town.
							m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Town;
							m_NextState = QuestMain.STATE_END;
						}
						// 残りのChildSceneを順に破棄していく.
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
						// The next state is held back and returned in UnloadChildSceneWait, once
						// the child scene has unloaded.
						m_Step = eStep.UnloadChildSceneWait;
					}
				}
				break;

			case eStep.UnloadChildSceneWait:
				// 子シーンが破棄されるのを待つ.
				if( SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID) == true )
				{
					m_Step = eStep.None;
					return this.m_NextState;
				}
				break;

			}

			return -1;
		}

		/// <summary>
		/// セットアップと再生.
		/// </summary>
		/// <returns>trueならセットアップ完了.</returns>
		private bool SetupAndPlayUI()
		{
			// UIのセットアップ.
			m_UI = UIUtility.GetMenuComponent<Star.UI.Quest.QuestCategorySelectUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
			if( m_UI == null )
			{
				// まだセットアップが完了していない.
				return false;
			}
			m_UI.Setup();

			// グローバルUIの設定.
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(this.OnClickBackButton);
			// The back button shows a home icon for this screen.
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo( Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home, eSceneInfo.Quest );

			// UI再生.
			m_UI.PlayIn();

			return true;
		}

		///@brief GameStateBaseからのオーバーライド関数.
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			// A shortcut press of the Common button only clears the shortcut selection and keeps
			// the menu open. Any other back press closes the scene info and plays the menu out.
			if( isCallFromShortCut
			 && SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SelectedShortCutButton == Star.UI.Global.GlobalUI.eShortCutButton.Common )
			{
				// 共通ボタンの場合はショートカットが押された状態を解除する.
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.ResetSelectedShortCut();
			}else
			{
				base.OnClickBackButton(isCallFromShortCut);
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
				GoToMenuEnd();
			}
		}

		private void OnClickButton()
		{
		}

		/// <summary>
		/// メニュー終了へのボタン選択時処理.
		/// </summary>
		private void GoToMenuEnd()
		{
			m_UI.PlayOut();
		}
	}
}
