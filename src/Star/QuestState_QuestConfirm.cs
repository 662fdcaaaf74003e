/*
 * Runs the party-edit screen in one of two modes, chosen at setup by the owner's
 * IsQuestStartConfirm flag: editing a party within the quest flow, or confirming the start of a
 * quest. It uses the same step machine as the other quest screens: load and activate the child
 * scene, set up and play in the UI, then poll until its menu ends. At menu end the selected party
 * index is saved locally, the selected member and character are copied into the global parameters,
 * and the next state is chosen; that state ID is returned only after the scene unloads. In confirm
 * mode, Decide runs local checks, may ask whether to spend a key item, and then sends the
 * quest-log-add request. The menu ends only on success or after an out-of-period error. In edit
 * mode, unsaved party changes are sent through the owner's set-all request before the menu ends.
 */
using Star.UI;
using Star.UI.Edit;

using System.Collections.Generic;
using Star.UI.Global;

namespace Star
{
	/// <summary>
	/// クエスト情報の確認〜挑戦へ.
	/// </summary>
	public class QuestState_QuestConfirm : QuestState
	{
		/// <summary>
		/// Assigned in SetupAndPlayUI and cleared in OnDispose; the click and response callbacks
		/// all assume it is set.
		/// </summary>
		public PartyEditUI m_UI;
		/// <summary>
		/// Holds the name sent by the last rename request; it is copied into the party data only
		/// when that request succeeds.
		/// </summary>
		private string m_RequestPartyName;
		
		/// <summary>
		/// Set when quest-log-add reports out of period or order limit, so that Main routes Decide
		/// to STATE_INIT instead of into battle.
		/// </summary>
		private bool m_IsOutOfPeriod;

		public QuestState_QuestConfirm(QuestMain owner) : base(owner) {}
		public override int GetStateID() { return QuestMain.STATE_QUEST_CONFIRM; }

		private static readonly SceneDefine.eChildSceneID CHILD_SCENE_ID = SceneDefine.eChildSceneID.PartyEditUI;

		/// <summary>
		/// Steps advance in declaration order; None means idle after the next state ID has been
		/// returned.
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
						bool isPrepareEnd = this.SetupAndPlayUI();
						if(!isPrepareEnd)
						{
							break;
						}

						SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.OpenTipsWindowIfNotOccurred( eTutorialTipsListDB.FIRST_PARTY_EDIT, null, null );

						m_Step = eStep.Main;
					}
					break;

				case eStep.Main:
					{
						if(m_UI.IsMenuEnd())
						{
							// The index is saved at every menu end, whatever button closed the
							// screen, so the next setup opens on the same party and
							// RequestQuestStartVoice reads this value.
							LocalSaveData.Inst.SelectedPartyIndex = m_UI.SelectPartyIndex;
							LocalSaveData.Inst.Save();

							// パーティ編成結果を保存(選択されているキャラを直接変更し、編成結果を反映していないため、画面終了前に処理を行う).
							GameGlobalParameter gparam = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
							gparam.SelectedPartyMemberIndex = m_UI.SelectCharaIndex;
							gparam.SelectedCharaMngID = m_UI.SelectCharaMngID;

							// A shortcut selection overrides every button and ends the quest flow.
							if(SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
							{
								m_NextState = QuestMain.STATE_END;
							}
							else
							{
								switch(m_UI.SelectButton)
								{
									// Chara opens the character list for editing this party.
									case PartyEditUIBase.eButton.Chara:
									{
										m_NextState = QuestMain.STATE_QUEST_CHARALIST_PARTY_EDIT;
									}
									break;

									case PartyEditUIBase.eButton.Decide:
									{
										// クエスト期限外エラー
										if (m_IsOutOfPeriod) {
											m_NextState = QuestMain.STATE_INIT;
										}

										// クエストの挑戦へ.
										else if (m_Owner.IsQuestStartConfirm)
										{
											// A voice line is requested before the Battle scene is
											// set as the owner's next transit scene.
											this.RequestQuestStartVoice();
											
											m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Battle;
											m_NextState = QuestMain.STATE_END;
										}

										else
										{
											// In edit mode, Decide continues on to friend
											// selection.
											m_NextState = QuestMain.STATE_QUEST_FRIEND_SELECT;
										}
									}
									break;

									default:
									{
										// Other buttons, including Back, which OnClickBackButton
										// sets, go to friend selection in confirm mode and to
										// quest selection in edit mode.
										if(m_Owner.IsQuestStartConfirm)
										{
											m_NextState = QuestMain.STATE_QUEST_FRIEND_SELECT;
										}
										else
										{
											m_NextState = QuestMain.STATE_QUEST_SELECT;
										}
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
			m_UI = UIUtility.GetMenuComponent<PartyEditUI>( SceneDefine.CHILD_SCENE_INFOS[CHILD_SCENE_ID].m_SceneName );
			if(m_UI == null)
			{
				return false;
			}
			// Confirm mode passes the chosen support data and wires clicks to the quest-start
			// checks. Edit mode passes no support and also handles party renaming.
			if(m_Owner.IsQuestStartConfirm)
			{
				m_UI.Setup(LocalSaveData.Inst.SelectedPartyIndex, PartyEditUIBase.eMode.QuestStart, SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.QuestUserSupportData);
				m_UI.OnClickButton += this.OnClickButton_Confirm;
			}
			else
			{
				m_UI.Setup(LocalSaveData.Inst.SelectedPartyIndex, PartyEditUIBase.eMode.Quest, null);
				m_UI.OnClickButton += this.OnClickButton_Edit;
				m_UI.OnDecideNameChange += this.OnDecideNameChange;
			}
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

			// Forcing Back makes Main's switch take the default branch once the menu ends.
			m_UI.SelectButton = PartyEditUIBase.eButton.Back;
			GameGlobalParameter param = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
			// Pending party edits are sent first, with GoToMenuEnd as the completion callback;
			// without changes the menu ends immediately.
			if(param.IsDirtyPartyEdit)
			{
				m_Owner.Request_BattlePartySetAll(this.GoToMenuEnd);
			}
			else
			{
				this.GoToMenuEnd();
			}
		}
		
		/// <summary>
		/// Edit-mode click handler: only Decide waits for pending party edits to be sent, and any
		/// other button ends the menu at once.
		/// </summary>
		private void OnClickButton_Edit()
		{
			if(m_UI.SelectButton == PartyEditUIBase.eButton.Decide)
			{
				GameGlobalParameter param = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
				if(param.IsDirtyPartyEdit)
				{
					m_Owner.Request_BattlePartySetAll(this.GoToMenuEnd);
				}
				else
				{
					this.GoToMenuEnd();
				}
			}
			else
			{
				this.GoToMenuEnd();
			}
		}

		/// <summary>
		/// Confirm-mode click handler. It resolves the selected quest, stopping if there is no
		/// data, plus its event data for event quests and the selected party's MngID. It then runs
		/// the local CheckQuestLogAdd. Shortages open the stamina shop or an error message.
		/// Otherwise, an event with a key item asks YES/NO before requesting, and any other quest
		/// requests directly. The menu is never ended here.
		/// </summary>
		private void OnClickButton_Confirm()
		{
			QuestManager questMng = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng;

			QuestManager.SelectQuest questSelect = questMng.GetSelectQuest();
			QuestManager.QuestData questData = questMng.GetQuestData(questSelect.m_QuestID);
			if(questData == null)
			{
				return;
			}

			QuestManager.EventData eventData = null;
			if(questData.IsEventQuest())
			{
				eventData = questMng.GetEventData(questData.m_EventID);
			}
			
			// 現在選択中のパーティのMngID
			long partyMngId = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas[m_UI.SelectPartyIndex].MngID;

			// 挑戦実行可能かチェック
			QuestDefine.eQuestLogAddResult result = QuestUtility.CheckQuestLogAdd(questData, eventData, partyMngId);

			switch(result)
			{
				case QuestDefine.eQuestLogAddResult.StaminaIsShort:
				{
					SingletonMonoBehaviour<Star.UI.StaminaShopPlayer>.Inst.Open(1, null);
				}
				break;

				case QuestDefine.eQuestLogAddResult.KeyItemIsShort:
				{
					DatabaseManager dbmng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;

					// 条件として消費する必要のあるアイテム.
					string itemName = "";
					// This branch reads eventData, which is fetched only for event quests, so it
					// must be non-null on this path.
					ItemListDB_Param prm = ItemListDB_Ext.GetParam(dbmng.ItemListDB, eventData.m_ExKeyItemID);
					itemName = prm.m_Name;

					int currentNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(eventData.m_ExKeyItemID);
					int consumeNum = eventData.m_ExKeyItemNum;

					// The error text is filled with the item name, the count held and the count
					// the quest consumes.
					SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, dbmng.GetTextMessage(eText_MessageDB.QuestConditionErrTitle), dbmng.GetTextMessage(eText_MessageDB.QuestConditionErrItemIsShort, itemName, currentNum, consumeNum), null, null);
				}
				break;

				case QuestDefine.eQuestLogAddResult.AnyExConditionError:
				{
					SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.QuestConditionErrTitle, eText_MessageDB.QuestConditionErr, null);
				}
				break;

				default:
				{
					// 期間イベント限定キーアイテムが設定されている場合はアイテム消費確認用ウィンドウを表示.
					if(eventData != null && eventData.m_ExKeyItemID != -1)
					{
						DatabaseManager dbmng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;

						// 条件として消費する必要のあるアイテム.
						string itemName = "";
						ItemListDB_Param prm = ItemListDB_Ext.GetParam(dbmng.ItemListDB, eventData.m_ExKeyItemID);
						itemName = prm.m_Name;

						int currentNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(eventData.m_ExKeyItemID);
						int consumeNum = eventData.m_ExKeyItemNum;

						// The confirmation shows the count held and what would remain. Holding 5
						// with a cost of 2 shows 5 and 3. The request is sent only from
						// OnConfirmUseItem.
						SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.YES_NO, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.QuestConditionTitle), dbmng.GetTextMessage(eText_MessageDB.QuestCondition, itemName, currentNum, currentNum - consumeNum), null, this.OnConfirmUseItem);
					}
					else
					{
						this.Request();
					}
				}
				break;
			}
		}

		private void OnConfirmUseItem(int btn)
		{
			// Any button other than YES closes the window without a request, leaving the screen
			// open.
			if(btn == (int)CommonMessageWindow.eButton.YES)
			{
				// クエスト挑戦要求.
				this.Request();
			}
		}

		/// <summary>
		/// Sends quest-log-add for the selected quest with the party's MngID and a support MngID,
		/// and the reply goes to OnResponse_QuestLogAdd.
		/// </summary>
		private void Request()
		{
			QuestManager questMng = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng;
			
			// 選択中のクエスト情報を取得.
			QuestManager.SelectQuest questSelect = questMng.GetSelectQuest();
			QuestManager.QuestData questData = questMng.GetQuestData(questSelect.m_QuestID);
			if(questData == null)
			{
				return;
			}

			// 現在選択中のパーティのMngID
			long partyMngId = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas[m_UI.SelectPartyIndex].MngID;
			
			long friendMngId = -1;
			GameGlobalParameter globalParam = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
			// The support MngID stays -1 unless both the friend data and the support data are set
			// in the global parameters.
			if(globalParam.QuestFriendData != null && globalParam.QuestUserSupportData != null)
			{
				friendMngId = globalParam.QuestUserSupportData.MngID;
			}
			// 冒険ログに追加.
			questMng.Request_QuestLogAdd(questData.IsEventQuest(), questData.m_Param.m_ID, questData.m_EventID, partyMngId, friendMngId, this.OnResponse_QuestLogAdd);
		}

		private void OnResponse_QuestLogAdd(QuestDefine.eReturnLogAdd ret, string errorMessage)
		{
			GameGlobalParameter globalParam = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
			
			switch(ret)
			{
				// Success only ends the menu; Main then sees Decide in confirm mode and moves to
				// Battle.
				case QuestDefine.eReturnLogAdd.Success:
					{
						this.GoToMenuEnd();
					}
					break;

				case QuestDefine.eReturnLogAdd.StaminaIsShort:
				{
					// Stamina, item and any other failures show the server message and leave the
					// screen open for another attempt.
					APIUtility.ShowErrorWindowOk(errorMessage, null);
				}
				break;

				case QuestDefine.eReturnLogAdd.QuestOutOfPerod:
				case QuestDefine.eReturnLogAdd.QuestOrderLimit:
				{
					// The selection parameters are reset and the flag is set. The menu ends only
					// after the player closes the error window, at which point Main sends Decide
					// to STATE_INIT.
					SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.ResetSelectionQuestParam();
					m_IsOutOfPeriod = true;
					APIUtility.ShowErrorWindowOk(errorMessage, this.OnConfirmOutOfPeriod);
				}
				break;

				case QuestDefine.eReturnLogAdd.ItemIsShort:
				{
					APIUtility.ShowErrorWindowOk(errorMessage, null);
				}
				break;

				default:
				{
					APIUtility.ShowErrorWindowOk(errorMessage, null);
				}
				break;
			}
		}

		private void OnConfirmOutOfPeriod()
		{
			this.GoToMenuEnd();
		}

		private void OnDecideNameChange(string partyName)
		{
			// Renames the party at the current selection; the reply is handled by
			// OnResponse_BattlePartySetName.
			this.Request_BattlePartySetName(m_UI.SelectPartyIndex, partyName, this.OnResponse_BattlePartySetName);
		}

		private void GoToMenuEnd()
		{
			// ショートカットを選択していたら閉じる
			if(SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
			{
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
			}
			
			// メニュー終了
			m_UI.PlayOut();
		}
		
		//================================================================
		// リクエスト.
		//================================================================
		public void Request_BattlePartySetName(int partyIndex, string partyName, Galvitia.MeigewwwParam.Callback callback)
		{
			// Stores the name so the success callback can apply it, fills the request with the
			// party's managed ID and the new name, queues it and shows the connecting icon.
			PlayerRequestTypes.Battlepartysetname param = new PlayerRequestTypes.Battlepartysetname();
			UserBattlePartyData userData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas[partyIndex];
			
			m_RequestPartyName = partyName;
			param.managedBattlePartyId = userData.MngID;
			param.name = partyName;
			
			Galvitia.MeigewwwParam www = PlayerRequest.Battlepartysetname(param, callback);
			Galvitia.NetworkQueueManager.Request( www );
			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
		}
		
		#region Callback

		/// <summary>
		/// パーティ名設定.
		/// </summary>
		private void OnResponse_BattlePartySetName(Galvitia.MeigewwwParam wwwParam)
		{
			// The response is parsed with DialogType.None, so the switch below shows every error
			// itself; a null parse result leaves everything unchanged.
			PlayerResponseTypes.Battlepartysetname param = PlayerResponse.Battlepartysetname(wwwParam, ResponseCommon.DialogType.None, null);
			if(param == null){ return; }
			WWWTypes.ResultCode result = param.GetResult();
			
			switch(result)
			{
				case WWWTypes.ResultCode.SUCCESS:
				{
					// バトルパーティの変更.
					UserBattlePartyData data = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas[m_UI.SelectPartyIndex];
					data.PartyName = m_RequestPartyName;
					
					m_UI.CloseNameChangeWindow();
				}
				break;
				
				case WWWTypes.ResultCode.NG_WORD:
				{
					// An NG word gets its own title text plus the result message.
					APIUtility.ShowErrorWindowOk(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.NgWordError), result.ToMessageString(), null);
				}
				break;
				
				default:
				{
					APIUtility.ShowErrorWindowOk(result.ToMessageString(), null);
				}
				break;
			}
		}

		/// <summary>
		/// 編成情報送信のレスポンス.
		/// </summary>
		private void OnResponse_BattlePartySetAll(Galvitia.MeigewwwParam wwwParam)
		{
			// On success the party-edit dirty flag is cleared and the menu ends; on any other
			// result an error is shown and the screen stays open.
			PlayerResponseTypes.Battlepartysetall param = PlayerResponse.Battlepartysetall(wwwParam, ResponseCommon.DialogType.None, null);
			if(param == null){ return; }
			WWWTypes.ResultCode result = param.GetResult();
			
			switch(result)
			{
			case WWWTypes.ResultCode.SUCCESS:
			{
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsDirtyPartyEdit = false;
				this.GoToMenuEnd();
			}
				break;
				
			default:
			{
				APIUtility.ShowErrorWindowOk(result.ToMessageString(), null);
			}
				break;
			}
		}
		#endregion
		
		/// <summary>
		/// Chooses a random filled member from the first three slots of the saved party and
		/// requests voice_400 for that character.
		/// </summary>
		private void RequestQuestStartVoice()
		{
			GameSystem gameMng = SingletonMonoBehaviour<GameSystem>.Inst;

			UserBattlePartyData partyData = gameMng.UserDataMng.UserBattlePartyDatas[LocalSaveData.Inst.SelectedPartyIndex];
			List<long> counted = new List<long>();
			for(int i=0; i<3; ++i)
			{
				long mngID = partyData.GetMemberAt(i);
				// -1 marks an empty slot. For slots A, -1, C the list holds two IDs and Range(0,
				// 2) picks index 0 or 1, because the int overload excludes its upper bound.
				if(mngID != -1)
				{
					counted.Add(mngID);
				}
			}
			// A party with no members plays no voice.
			if(counted.Count == 0)
			{
				return;
			}
			
			int rndIdx = UnityEngine.Random.Range(0, counted.Count);
			UserCharacterData userCharaData = gameMng.UserDataMng.GetUserCharaData( counted[rndIdx] );
			if(userCharaData != null)
			{
				gameMng.VoiceCtrl.Request(userCharaData.Param.NamedType, eSoundVoiceListDB.voice_400, false);
			}
		}
	}
}
