/*
 * Lets the player choose a character for one slot of the selected party. The CharaListUI child
 * scene is loaded only if the owner does not already hold the UI. The UI is then set to party-edit
 * mode for the saved party index and member slot, and the state waits for the menu to end. The
 * chosen button removes or assigns that member and marks the edit dirty before moving to the
 * confirm state, while a shortcut exit goes to STATE_END.
 */
using UnityEngine;
using Star.UI.Global;

namespace Star
{
	/// <summary>
	/// パーティ編成キャラ選択状態.
	/// </summary>
	public class QuestState_CharaListPartyEdit : QuestState
	{
		enum eStep
		{
			None = -1,
			First = 0,  //!< 最初.
			LoadWait,	// ロード待ち.
			PlayIn,		//!< UIのイン.
			Main,		//!< メイン.
		}

		/// <summary>
		/// None leaves the state idle; OnStateEnter restarts the steps at First.
		/// </summary>
		private eStep				m_Step = eStep.None;
		private SceneDefine.eChildSceneID	m_ChildSceneID = SceneDefine.eChildSceneID.CharaListUI;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="owner">オーナー.</param>
		public QuestState_CharaListPartyEdit( QuestMain owner )
			: base( owner )
		{
		}

		/// <summary>
		/// ステートID取得.
		/// </summary>
		/// <returns>The state I.</returns>
		public override int GetStateID()
		{
			return QuestMain.STATE_QUEST_CHARALIST_PARTY_EDIT;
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
		}

		/// <summary>
		/// ステート実行中.
		/// </summary>
		public override int OnStateUpdate()
		{
			switch( m_Step )
			{
			case eStep.First:
				// A UI still held by the owner from an earlier entry is reused, which skips the
				// load.
				if( m_Owner.CharaListUI != null )
				{
					// 既に作成済みだったら.
					m_Step = eStep.PlayIn;
				}
				else
				{
					// ロード開始.
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID, true);
					m_Step = eStep.LoadWait;
				}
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
					// SetupAndPlayUI is retried on each update until the UI component can be
					// found.
					if( isSetuped == false )
					{
						break;
					}

					m_Step = eStep.Main;
				}
				break;

			case eStep.Main:
				{
					if( m_Owner.CharaListUI.IsMenuEnd() )
					{
						// メニュー終了.
						if(SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut == true)
						{
							// ショートカットから戻ったのでホームへ遷移する.
							m_NextState = QuestMain.STATE_END;
						}else{

							// Only Remove and Chara change the party. Any other button still goes
							// to the confirm state, with the party untouched.
							switch(m_Owner.CharaListUI.SelectButton)
							{
								case Star.UI.Edit.CharaListUI.eButton.Remove:
									EditUtility.RemovePartyMember(LocalSaveData.Inst.SelectedPartyIndex, SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedPartyMemberIndex);
									SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsDirtyPartyEdit = true;
									break;
								case Star.UI.Edit.CharaListUI.eButton.Chara:
									EditUtility.AssignPartyMember(LocalSaveData.Inst.SelectedPartyIndex, SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedPartyMemberIndex, m_Owner.CharaListUI.SelectCharaMngID);
									SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsDirtyPartyEdit = true;
									break;
							}

							m_NextState = QuestMain.STATE_QUEST_CONFIRM;
						}

						// Resetting the step to None stops the edit from repeating on later
						// updates.
						m_Step = eStep.None;
						return this.m_NextState;
					}
				}
				break;
			}

			return -1;
		}

		/// <summary>
		/// セットアップと再生.
		/// </summary>
		/// <returns>trueならセットアップ完了.</returns>
		public bool SetupAndPlayUI()
		{
			// UIのセットアップ.
			m_Owner.CharaListUI = UIUtility.GetMenuComponent<Star.UI.Edit.CharaListUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
			if( m_Owner.CharaListUI == null )
			{
				// まだセットアップが完了していない.
				return false;
			}
			// The UI is given the selected party and slot before Setup and PlayIn run.
			m_Owner.CharaListUI.SetPartyEditMode(LocalSaveData.Inst.SelectedPartyIndex, SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedPartyMemberIndex);
			m_Owner.CharaListUI.Setup();

			// 戻るボタンが押されたことを反応できるようにしておく.
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(this.OnClickBackButton);

			// UI再生.
			m_Owner.CharaListUI.PlayIn();

			return true;
		}

		///@brief GameStateBaseからのオーバーライド関数.
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton(isCallFromShortCut);
			var globalParam = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;

			// A shortcut exit with unsent edits first sends all parties to the server, and the UI
			// plays out only after that finishes. Otherwise the UI plays out at once, and Main
			// then acts when IsMenuEnd reports true.
			if (isCallFromShortCut && globalParam.IsDirtyPartyEdit)
			{
				// PartySetAll
				m_Owner.Request_BattlePartySetAll(GoToMenuEnd);
			}
			else
			{
				GoToMenuEnd();
			}
		}

		/// <summary>
		/// メニュー終了へのボタン選択時処理.
		/// </summary>
		private void GoToMenuEnd()
		{
			m_Owner.CharaListUI.PlayOut();
		}
	}

}
