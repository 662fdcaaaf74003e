/*
 * Drives the event quest-group selection screen as a per-frame step machine. It additively loads
 * and activates the child UI scene, sets the UI up with the event's group list, and then waits
 * until the menu reports it has ended. The UI choice, the global shortcut flag or a closed unlock
 * popup decides m_NextState. The child scene is then unloaded and that state ID is returned to the
 * owner. The popup callback and the back button both end the menu through GoToMenuEnd, and
 * m_IsTransitADV keeps the popup's choice from being replaced when the Main step branches.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace Star
{
	public class QuestState_QuestGroupSelect : QuestState
	{
		// イベント所属クエストグループ
		public UI.Quest.QuestGroupSelectUI m_UI;
		/// <summary>
		/// Set only by OnConfirmADVUnlock; when true, the Main step skips its branching so the
		/// STATE_END chosen there is kept.
		/// </summary>
		bool m_IsTransitADV = false;

		enum eStep
		{
			None = -1,

			First = 0,
			LoadWait,
			PlayIn,
			Main,

			UnloadChildSceneWait,
		}
		/// <summary>
		/// While the step is None the switch matches nothing and every update returns -1, until
		/// OnStateEnter resets it to First.
		/// </summary>
		private eStep m_Step = eStep.None;

		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.QuestGroupSelectUI;


		public QuestState_QuestGroupSelect(QuestMain owner ) : base(owner)
		{
		}

		public override int GetStateID()
		{
			return QuestMain.STATE_QUEST_GROUP_SELECT;
		}

		public override void OnStateEnter()
		{
			m_Step = eStep.First;
		}

		public override void OnStateExit() {}

		public override void OnDispose() { m_UI = null; }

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
					// If the UI component cannot be found the step stays at PlayIn, so setup is
					// retried on every following update.
					bool isSetup = SetupAndPlayUI();
					if (isSetup == false)
					{
						break;
					}
					// OnConfirmADVUnlock runs when this popup closes and ends the menu toward the
					// ADV scene.
					SingletonMonoBehaviour<GameSystem>.Inst.CharaUnlockWindow.OpenStackADVPop(OnConfirmADVUnlock);//シャレアンロックポップをならす
					m_Step = eStep.Main;
				}
				break;

				case eStep.Main:
				{
					// The next state is chosen only once the menu reports it has ended, whether a
					// button, the back button or the unlock popup ended it.
					if (m_UI.IsMenuEnd())
					{
						// クリックされたボタンによって遷移先を分岐
						if (!m_IsTransitADV)
						{
							if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut == true)
							{
								m_NextState = QuestMain.STATE_END;

							}
							else
							{
								switch (m_UI.SelectButton)
								{
									case Star.UI.Quest.QuestGroupSelectUI.eButton.Group : 
										{
											QuestManager.SelectQuest selectQuest = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetSelectQuest();

											// イベント中のクエストをタップしていることを記憶しておく
											selectQuest.m_GroupID = m_UI.SelectGroupID;
											// クエスト選択下画面には戻らないようにクエストIDはクリアしておく
											selectQuest.m_QuestID = -1;



											m_NextState = QuestMain.STATE_QUEST_SELECT;
										}
										break;

									default:
										// Any button other than Group returns to category
										// selection.
										m_NextState = QuestMain.STATE_QUEST_CATEGORY_SELECT;
										break;
								}
							}
						}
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

						// m_NextState comes from the Main step or OnConfirmADVUnlock, and it is
						// returned only after the child scene has fully unloaded.
						return m_NextState;
					}
				}
				break;
			}

			// -1 is returned while any step is still in progress.
			return -1;
		}

		// シャレアンロックポップが閉じた
		private void OnConfirmADVUnlock()
		{

			GoToMenuEnd();

			// This is assigned after GoToMenuEnd, and the Main step keeps the value because
			// m_IsTransitADV is raised below.
			m_NextState = QuestMain.STATE_END;
			m_Owner.NextTransitSceneID = SceneDefine.eSceneID.ADV;
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SetAdvParam(SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.AdvID, SceneDefine.eSceneID.Quest, false);
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.QuestStartMode = GameGlobalParameter.eQuestStartMode.List;
			m_IsTransitADV = true;
		}


		/// <summary>
		/// UI初期化して再生開始.どうしてもUIが無い時はどうしよもないのでfalseを返す.falseが帰ってきたら諦める.
		/// </summary>
		public bool SetupAndPlayUI()
		{
				m_UI = UIUtility.GetMenuComponent<Star.UI.Quest.QuestGroupSelectUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);

				if (m_UI == null)
				{
					return false;
				}
				else
				{
					QuestManager.SelectQuest selectQuest = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetSelectQuest();
					// The event type stored in the current selection is used as the key for the
					// event's group list.
					List<QuestManager.EventGroupData> list = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetEventGroupDatasFromGroupID(selectQuest.m_EventType);
					m_UI.Setup(list);
					SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
					SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.Quest);
					m_UI.PlayIn();
				}

				return true;
		}


		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton(isCallFromShortCut);

			// Scene info is left open only when a group was selected; otherwise it is closed
			// before the menu plays out.
			if (m_UI.SelectButton == Star.UI.Quest.QuestGroupSelectUI.eButton.Group)
			{
			}
			else
			{
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
			}

			GoToMenuEnd();
		}

		/// <summary>
		/// メニュー終了フロー
		/// </summary>
		private void GoToMenuEnd()
		{
			// After this, the Main step waits on m_UI.IsMenuEnd() before choosing the next state.
			m_UI.PlayOut();
		}
	}
}
