/*
 * Runs the quest selection screen as a step machine that loads and activates the child UI scene,
 * sets up the quest UI, and waits for the menu to end before unloading the scene and returning the
 * chosen state. Button events from the UI and the global back button all converge on GoToMenuEnd.
 * GoToMenuEnd writes the picked quest into the QuestManager's selection and chooses the next state
 * from the pressed button, the shortcut flag and whether an event is active. A quest flagged as
 * ADV-only first sends a log request, and only a successful response ends the menu, with
 * m_IsAdvOnly steering the flow to STATE_END. The unlock popup callback ends the menu and then
 * overrides the next state.
 */
namespace Star
{
	public class QuestState_QuestSelect : QuestState
	{
		/// <summary>
		/// クエスト
		/// </summary>
		private UI.Quest.QuestSelectUI m_UI;


		enum eStep
		{
			None = -1,

			First = 0,
			LoadWait,
			PlayIn,
			Main,

			UnloadChildSceneWait,
		}
		private eStep m_Step = eStep.None;

		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.QuestSelectUI;

		/// <summary>
		/// Raised by OnClickQuestButton for ADV-only quests and cleared again if the log request
		/// fails; while it is set, GoToMenuEnd ends the state instead of going to quest
		/// confirmation.
		/// </summary>
		bool m_IsAdvOnly = false;

		public QuestState_QuestSelect(QuestMain owner ) : base(owner)
		{
		}

		public override int GetStateID()
		{
			return QuestMain.STATE_QUEST_SELECT;
		}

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
			switch( m_Step )
			{
				// 共通UIシーン読み込み開始.
				case eStep.First:
				{
					// 子シーンはパス名だけで指定するとビルドが通らない場合があったので
					// ユーティリティを作りました.
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);

					m_Step = eStep.LoadWait;
				}
				break;

				// 共通UIシーン読み込み完了待ち.
				case eStep.LoadWait:
				{
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID) == true)
					{
						// 即アクティベートしておかないとステータスバーが表示されない.
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);

						m_Step = eStep.PlayIn;
					}
				}
				break;

				case eStep.PlayIn:
				{
					// A missing UI component leaves the step at PlayIn, so setup is retried on the
					// next update.
					bool isSetup = SetupAndPlayUI();
					if (isSetup == false)
					{
						break;
					}

					// The owner's master UI plays in alongside this screen, and GoToMenuEnd plays
					// it out again for chapter or quest choices.
					m_Owner.MasterUI.PlayIn();

					SingletonMonoBehaviour<GameSystem>.Inst.CharaUnlockWindow.OpenStackADVPop(OnConfirmADVUnlock);//シャレアンロックポップをならす
					m_Step = eStep.Main;
				}
				break;

				case eStep.Main:
				{
					// シーン遷移リクエストが来たかの判定
					if( m_UI.IsMenuEnd() )
					{
						// 共通UIシーン遷移開始.
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);

						m_Step = eStep.UnloadChildSceneWait;
					}
				}
				break;

				// 共通UIシーン遷移完了待ち.
				case eStep.UnloadChildSceneWait:
				{
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID) == true)
					{
						m_Step = eStep.None;

						// Returns the state chosen by GoToMenuEnd or OnConfirmADVUnlock once the
						// child scene is unloaded.
						return m_NextState;
					}
				}
				break;
			}

			return -1;
		}

		// シャレアンロックポップが閉じた
		private void OnConfirmADVUnlock()
		{

			// GoToMenuEnd sets m_NextState from the current button, so the assignment below must
			// follow it to force STATE_END.
			GoToMenuEnd();

			m_NextState = QuestMain.STATE_END;
			m_Owner.NextTransitSceneID = SceneDefine.eSceneID.ADV;
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SetAdvParam(SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.AdvID, SceneDefine.eSceneID.Quest, false);
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.QuestStartMode = GameGlobalParameter.eQuestStartMode.List;
		}
		

		/// <summary>
		/// UI初期化して再生開始.どうしてもUIが無い時はどうしよもないのでfalseを返す.falseが帰ってきたら諦める.
		/// </summary>
		public bool SetupAndPlayUI()
		{
			m_UI = UIUtility.GetMenuComponent<Star.UI.Quest.QuestSelectUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
			if (m_UI == null)
			{
				return false;
			}
			else
			{
                // 支援設定パラメータをクリア
                GameGlobalParameter param = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
                param.QuestFriendData = null;
                param.QuestUserSupportData = null;

                m_UI.Setup();
				// Both button events end the menu, but quest clicks first pass through
				// OnClickQuestButton for the ADV-only check.
				m_UI.OnClickQuestButton += OnClickQuestButton;
				m_UI.OnClickChapterButton += OnClickChapterButton;
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.Quest);
				m_UI.PlayIn();
			}

			return true;
		}

		private void OnClickChapterButton()
		{
			GoToMenuEnd();
		}

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton(isCallFromShortCut);

			GoToMenuEnd();
		}

		/// <summary>
		/// メニュー終了フロー
		/// </summary>
		private void GoToMenuEnd()
		{
			// The global shortcut takes priority over any button choice and ends the quest flow.
			if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut == true)
			{
				m_NextState = QuestMain.STATE_END;
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
			}
			else
			{
				QuestManager quest = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng;
				switch (m_UI.SelectButton)
				{
					case Star.UI.Quest.QuestSelectUI.eButton.Chapter:
							m_Owner.MasterUI.PlayOut();
							m_NextState = QuestMain.STATE_QUEST_CHAPTER_SELECT;
						break;
					case Star.UI.Quest.QuestSelectUI.eButton.Quest:
						{
							m_Owner.MasterUI.PlayOut();
							// 開始確認直してタップしてから、パーティ選択から戻ってきたら本番開始確認をする
							m_Owner.IsQuestStartConfirm = false;

							QuestManager.SelectQuest selectQuest = quest.GetSelectQuest();
							// An m_EventType of -1 marks a non-event quest, which records the
							// difficulty; event quests record the event ID instead.
							if (selectQuest.m_EventType == -1)
							{
								selectQuest.m_Difficulty = m_UI.SelectDifficulty;
								selectQuest.m_QuestID = m_UI.SelectQuestID;
							}
							else
							{
								selectQuest.m_EventID = m_UI.SelectEventID;
								selectQuest.m_QuestID = m_UI.SelectQuestID;
							}
							// For an ADV-only quest the log request has already succeeded and
							// NextTransitSceneID points at ADV, so the flow ends instead of
							// opening quest confirmation.
							if (m_IsAdvOnly)
							{
								m_NextState = QuestMain.STATE_END;
							}
							else
							{
								// Party data is saved before moving to the confirmation state.
								m_Owner.SavePartyData();
								m_NextState = QuestMain.STATE_QUEST_CONFIRM;
							}
						}
						break;

					default:
						// アイドルポップアップからクエスト遷移でここを通る
						QuestManager.SelectQuest questData =quest.GetSelectQuest();
						// Outside an event this returns to category selection and closes scene
						// info; during an event it returns to group selection with scene info left
						// open.
						if (questData.m_EventType == -1)
						{
							m_NextState = QuestMain.STATE_QUEST_CATEGORY_SELECT;
							SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();

						}
						else
						{
							// イベント中はクエストグループ選択に戻る
							m_NextState = QuestMain.STATE_QUEST_GROUP_SELECT;
						}
						break;
				}

			}
			
			// The UI plays out in every branch, and the Main step then waits on IsMenuEnd() before
			// unloading.
			m_UI.PlayOut();
				
			
		}
		private void OnClickQuestButton()
		{
			// 「一度クリアしていないとシャレを読めません」の判定が必要だった場合
			// エラーを返すAPIを呼ぶ
			QuestManager quest = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng;
			var data = quest.GetQuestData(m_UI.SelectQuestID);
			// Only an m_IsAdvOnly value of exactly 1 counts; a missing quest record falls through
			// to the normal menu end.
			if (data != null && data.m_Param.m_IsAdvOnly == 1)
			{
				m_IsAdvOnly = true;
				GameGlobalParameter param = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
				// The previous ADV ID is staged and ADV is set as the transition target before the
				// request, so a successful response only needs to end the menu.
				param.SetAdvParam(data.m_Param.m_AdvID_Prev, SceneDefine.eSceneID.Quest, true);
				m_Owner.NextTransitSceneID = SceneDefine.eSceneID.ADV;
				quest.Request_QuestLogAddAdvOnly(data.IsEventQuest(), m_UI.SelectQuestID, m_UI.SelectEventID, OnResponse_QuestLogAddAdvOnly);
			}
			else
			{
				GoToMenuEnd();
			}
		}

		/// <summary>
		/// クエストログ加算
		/// </summary>
		private void OnResponse_QuestLogAddAdvOnly(QuestDefine.eReturnLogAdd ret, string errorMessage)
		{
			// Any result other than SEEN_ADV_REGLET undoes the ADV-only flag and transition target
			// and shows the error, leaving the menu open in the Main step.
			if (ret != QuestDefine.eReturnLogAdd.SEEN_ADV_REGLET)
			{
				m_IsAdvOnly = false;
				m_Owner.NextTransitSceneID = SceneDefine.eSceneID.None;
				APIUtility.ShowErrorWindowOk(errorMessage, null);
			}
			else
			{
				GoToMenuEnd();
			}
		}
	}
}
