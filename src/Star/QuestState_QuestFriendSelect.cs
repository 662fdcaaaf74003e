/*
 * Runs the friend and support selection screen. On entry, an empty guest list triggers a fetch of
 * all friend data, and loading starts only after the response callback advances the step;
 * otherwise loading starts straight away. After the scene is activated and set up, the state polls
 * until the menu ends. Picking a friend stores that friend and the support in the global
 * parameters and opens confirmation in quest-start mode. Any other exit saves the owner's party
 * data and opens confirmation in edit mode, while a shortcut ends the quest flow. Unused assets
 * are released after the unload, before the state ID is returned.
 */
using Star.UI;
using Star.UI.Quest;
using Star.UI.Global;

namespace Star
{
	/// <summary>
	/// フレンド選択画面
	/// </summary>
	public class QuestState_QuestFriendSelect : QuestState
	{
		/// <summary>
		/// Assigned in SetupAndPlayUI and cleared in OnDispose; the click callbacks assume it is
		/// set.
		/// </summary>
		public QuestFriendSelectUI m_UI;
		
		public QuestState_QuestFriendSelect(QuestMain owner) : base(owner) {}
		public override int GetStateID() { return QuestMain.STATE_QUEST_FRIEND_SELECT; }

		private static readonly SceneDefine.eChildSceneID CHILD_SCENE_ID = SceneDefine.eChildSceneID.QuestFriendSelectUI;
		
		private enum eStep
		{
			None = -1,
			
			First = 0,
			Request_Wait,
			
			LoadStart,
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
					int guestListNum = SingletonMonoBehaviour<GameSystem>.Inst.FriendMng.GetFriendListNum(FriendDefine.eType.Guest);
					// Only an empty guest list triggers the fetch: with 0 guests the request is
					// sent, and with 5 the cached list is used.
					if(guestListNum == 0)
					{
						SingletonMonoBehaviour<GameSystem>.Inst.FriendMng.Request_GetAll(FriendDefine.eGetAllType.Both, OnResponse_GetAll);
						m_Step = eStep.Request_Wait;
					}
					else
					{
						m_Step = eStep.LoadStart;
					}
				}
				break;

				case eStep.Request_Wait:
				{
					// m_Step==LoadStartは、フレンド情報取得レスポンス受信後に遷移
				}
				break;

				case eStep.LoadStart:
				{
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(CHILD_SCENE_ID, true);
					m_Step = eStep.LoadWait;
				}
				break;

				case eStep.LoadWait:
				{
					if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(CHILD_SCENE_ID))
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(CHILD_SCENE_ID);
						m_Step = eStep.PlayIn;
					}
				}
				break;

				case eStep.PlayIn:
				{
					// False means the UI component was not found yet, so the step stays PlayIn and
					// retries on the next update.
					bool isPrepareEnd = this.SetupAndPlayUI();
					if(!isPrepareEnd)
					{
						break;
					}

					SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.OpenTipsWindowIfNotOccurred( eTutorialTipsListDB.FIRST_QUEST, null, null );

					m_Step = eStep.Main;
				}
				break;

				case eStep.Main:
				{
					if(m_UI.IsMenuEnd())
					{
						if(SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
						{
							m_NextState = QuestMain.STATE_END;
						}
						else
						{
							switch(m_UI.SelectButton)
							{
								case QuestFriendSelectUI.eButton.Friend:
								{
									// Setting the flag makes the confirm screen open in
									// quest-start mode with the support stored by
									// OnClickButtonCallback.
									m_Owner.IsQuestStartConfirm = true;
									m_NextState = QuestMain.STATE_QUEST_CONFIRM;
								}
								break;
								
								default:
								{
									// Any other exit, including Back, saves the owner's party data
									// and opens confirmation in edit mode.
									m_Owner.SavePartyData();
									m_Owner.IsQuestStartConfirm = false;
									m_NextState = QuestMain.STATE_QUEST_CONFIRM;
								}
								break;
							}
						}

						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(CHILD_SCENE_ID);
						
						m_Step = eStep.UnloadChildSceneWait;
					}
				}
				break;

				case eStep.UnloadChildSceneWait:
				{
					if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(CHILD_SCENE_ID))
					{
						// Unused assets are released only after the child scene has fully
						// unloaded, then the chosen state ID is handed back.
						SingletonMonoBehaviour<GameSystem>.Inst.RequesetUnloadUnusedAssets(true);
						
						m_Step = eStep.None;
						
						return m_NextState;
					}
				}
				break;
			}
			
			return -1;
		}

		//================================================================
		// UI
		//================================================================
		public bool SetupAndPlayUI()
		{
			// UIにアタッチされているコンポーネントを取得.
			m_UI = UIUtility.GetMenuComponent<QuestFriendSelectUI>(SceneDefine.CHILD_SCENE_INFOS[CHILD_SCENE_ID].m_SceneName);
			if(m_UI == null)
			{
				return false;
			}

			m_UI.Setup();
			// Handlers are added on the newly fetched component, which routes selection and reload
			// presses to this state.
			m_UI.OnClickButton += this.OnClickButtonCallback;
			m_UI.OnClickReloadButton += this.OnClickReloadButtonCallback;

			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(this.OnClickBackButton);

			m_UI.PlayIn();
			return true;
		}
		
		/// <summary>
		/// The play-out starts first, and the selection is stored in the global parameters that the
		/// confirm screen reads for setup and for the quest-log request.
		/// </summary>
		private void OnClickButtonCallback()
		{
			this.GoToMenuEnd();

			SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.QuestFriendData = m_UI.SelectFriendData;
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.QuestUserSupportData = m_UI.SelectSupport;
		}

		/// <summary>
		/// 再読み込みボタンが押された際のコールバック.
		/// </summary>
		private void OnClickReloadButtonCallback()
		{
			// Reloading fetches both friend lists again; OnReload ignores the result flag and
			// always shows the reload message and refreshes the UI.
			SingletonMonoBehaviour<GameSystem>.Inst.FriendMng.Request_GetAll(FriendDefine.eGetAllType.Both, this.OnReload);
		}

		private void OnReload(bool flg)
		{
			SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.QuestFriendListReloadTitle, eText_MessageDB.QuestFriendListReloadMessage, null);
			m_UI.Refresh();
		}
		
		/// <summary>
		/// 戻るボタンが押された際のコールバック.
		/// </summary>
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton( isCallFromShortCut );

			// ショートカットを選択していたら閉じる
			if(SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
			{
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
			}
			
			this.GoToMenuEnd();
		}
		
		private void GoToMenuEnd()
		{
			// メニュー終了
			m_UI.PlayOut();
		}

		/// <summary>
		/// フレンド情報取得のレスポンス受信時のコールバック
		/// </summary>
		/// <param name="isError"></param>
		private void OnResponse_GetAll(bool isError)
		{
			// The result is ignored: loading starts whether or not the fetch failed.
			m_Step = eStep.LoadStart;
		}
	}
}
