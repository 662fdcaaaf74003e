/*
 * Prepares the quest screen and picks the first selection state. On the first update after
 * GameSystem becomes available, it reads the start mode and selected quest, possibly advancing
 * past a first clear, opens the matching background and sets m_NextState. It also starts the quest
 * BGM and may refresh quest and chapter data from the server. It then waits for backgrounds, loads
 * and sets up MasterDisplayUI, closes the loading screen and shows any reserved first-clear
 * rewards. Last, it dims the background and returns the chosen state.
 */
using UnityEngine;
using Galvitia;
using WWWTypes;
using WWWCommon;

namespace Star
{
	/// <summary>
	/// クエスト画面初期化状態.
	/// </summary>
	public class QuestState_Init : QuestState
	{
		enum eStep
		{
			None = -1,
			First = 0,  //!< 最初.
			Request_Wait,	// 遷移先状態を決めるデータが更新されるまで待ち.
			Load_Wait,	// 読み込み待ち.
			LoadNpcUI,	//!< ロード開始させる.
			LoadNpcUI_Wait,//!< ロード終了.
			LoadNpcUI_Setup,//!< LoadNpcUIのセットアップ.
			End,		//!< 終了.
		}

		private eStep m_Step = eStep.None;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="owner">オーナー.</param>
		public QuestState_Init( QuestMain owner )
			: base( owner )
		{
			// Category select is the fallback if nothing else is decided.
			m_NextState = QuestMain.STATE_QUEST_CATEGORY_SELECT;
		}

		/// <summary>
		/// ステートID取得.
		/// </summary>
		/// <returns>The state I.</returns>
		public override int GetStateID()
		{
			return QuestMain.STATE_INIT;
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
				{
					var system = SingletonMonoBehaviour<GameSystem>.Inst;
					
					// Retries on each update until the game system exists and reports itself
					// available.
					if( system == null || !system.IsAvailable() )
					{
						break;
					}

					var param = system.GlobalParam;
					var questMng = system.QuestMng;
					switch (param.QuestStartMode)
					{
						case GameGlobalParameter.eQuestStartMode.None:
							{
								bool isBGChapter = false;
								var data = questMng.GetSelectQuest();
								// After a first clear, the flag is consumed, reward display is
								// reserved for the End step, and the selection moves to the next
								// quest. isBGChapter reports whether that move entered a new
								// chapter, which also forces the chapter-open animation.
								if (param.QuestFirstCleared)
								{
									param.QuestFirstCleared = false;
									SingletonMonoBehaviour<Star.UI.RewardPlayer>.Inst.SetReserveOpen(true);
									data = questMng.NextSelectQuest(out isBGChapter);
									if (isBGChapter)
									{
										m_Owner.m_ForceChapterOpenAnim = true;
									}
								}
								// A story quest in a new chapter starts at chapter select on the
								// generic background; otherwise it starts at quest select on that
								// chapter's background. Other event types use the generic
								// background and start at group select for a new chapter, else at
								// quest select.
								switch (data.m_EventType)
								{
									case (int)eQuestEventType.STORY:
										{
											if (isBGChapter)
											{
												m_Owner.BGLoad(-1, false);
												m_NextState = QuestMain.STATE_QUEST_CHAPTER_SELECT;
											}
											else
											{
												m_Owner.BGLoad(data.m_ChapterID, false);
												m_NextState = QuestMain.STATE_QUEST_SELECT;
											}
										}
										break;
									default:
										{
											m_Owner.BGLoad(-1, false);
											if (isBGChapter)
											{
												m_NextState = QuestMain.STATE_QUEST_GROUP_SELECT;
											}
											else
											{
												m_NextState = QuestMain.STATE_QUEST_SELECT;
											}

										}
										break;
								}

								param.QuestStartMode = GameGlobalParameter.eQuestStartMode.None;
							}
							
							break;
						// Any other start mode, including FromQuestTitle, starts from category
						// select on the generic background.
						default:
						case GameGlobalParameter.eQuestStartMode.FromQuestTitle:
							m_Owner.BGLoad(-1, false);
							m_NextState = QuestMain.STATE_QUEST_CATEGORY_SELECT;
							break;
					}

					// BGM再生
					if(SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.IsPlayingBGM(eSoundBgmListDB.BGM_QUESTSELECT) == false )
					{
						// The BGM is started only when it is not already playing.
						SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlayBGM( eSoundBgmListDB.BGM_QUESTSELECT, 1.0f, 0, -1, -1 );
					}

					//クリア状況比較したいのでリクエスト投げて戻ってきた時にこちらへ
					if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsRequestAPIWhenEnterQuestScene)
					{
						// Quest data, then chapter data, are requested in sequence. Request_Wait
						// idles until OnResponse_QuestChapterGetAll moves the steps on to
						// Load_Wait.
						system.QuestMng.Request_QuestGetAll(OnResponse_QuestGetAll, false);
						m_Step = eStep.Request_Wait;
					}
					else
					{
						m_Step = eStep.Load_Wait;
					}
				}
				break;
			case eStep.Request_Wait:
				break;
			case eStep.Load_Wait:
				// BGManagerの読み込み待ち.
				if( SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.IsLoadingAny() == false )
				{
					m_Step = eStep.LoadNpcUI;
				}
				break;
			case eStep.LoadNpcUI:
				// ロード開始させる.
				SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(SceneDefine.eChildSceneID.MasterDisplayUI, true);

				m_Step = eStep.LoadNpcUI_Wait;
				break;

			case eStep.LoadNpcUI_Wait:
				// ロード待ち.
				if( SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(SceneDefine.eChildSceneID.MasterDisplayUI) == true )
				{
					// ロードが完了したのでアクティベートする.
					SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(SceneDefine.eChildSceneID.MasterDisplayUI);

					m_Step = eStep.LoadNpcUI_Setup;
				}
				break;

			case eStep.LoadNpcUI_Setup:
				{
					// 準備ができたのでシーンのセットアップをする.
					bool result = this.SetupUI();
					// Setup is retried on each update until the MasterDisplayUI component is
					// found.
					if( result == false )
				    {
						break;
				    }

					// ロード画面を閉じる.
					SingletonMonoBehaviour<GameSystem>.Inst.LoadingUI.Close();
					m_Step = eStep.End;
				}
				break;

			case eStep.End:
				{
					if( !SingletonMonoBehaviour<GameSystem>.Inst.LoadingUI.IsComplete() )
				    {
						break;
				    }
					// 初回クリアの報酬(予約されていれば)を見せ終わるまで待つ.
					SingletonMonoBehaviour<Star.UI.RewardPlayer>.Inst.Open(SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetResult(), null, () => SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeIn());
					// The reward player is opened on each pass of this step, with a fade-in once
					// it closes. The state stays here while it reports open.
					if( SingletonMonoBehaviour<Star.UI.RewardPlayer>.Inst.IsOpen() )
					{
						break;
					}

				    m_Step = eStep.None;
				    m_Owner.PlayInBGFilter();
				    // MasterUI plays in for every next state except chapter select.
				    if (m_NextState != QuestMain.STATE_QUEST_CHAPTER_SELECT)
				    {
				    	m_Owner.MasterUI.PlayIn();
				    }
				    return m_NextState;
				}
			}

			return -1;
		}

		/// <summary>
		/// シーンのセットアップ.
		/// </summary>
		/// <returns>trueならセットアップ完了.</returns>
		private bool SetupUI()
		{
			// UIのセットアップ.
			m_Owner.MasterUI = UIUtility.GetMenuComponent<Star.UI.MasterDisplayUI>(SceneDefine.CHILD_SCENE_INFOS[SceneDefine.eChildSceneID.MasterDisplayUI].m_SceneName);
			if( m_Owner.MasterUI == null )
			{
				// まだセットアップが完了していない.
				return false;
			}
			m_Owner.MasterUI.Setup();

			return true;
		}

		///@brief GameStateBaseからのオーバーライド関数.
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton(isCallFromShortCut);
		}

		/// <summary>
		/// クエスト進行度情報取得.
		/// </summary>
		private void OnResponse_QuestGetAll()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.Request_QuestChapterGetAll(OnResponse_QuestChapterGetAll, false);
		}

		/// <summary>
		/// クエスト進行度情報取得.
		/// </summary>
		private void OnResponse_QuestChapterGetAll()
		{
			// Clearing the flag stops the next entry from requesting again.
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsRequestAPIWhenEnterQuestScene = false;
			m_Step = eStep.Load_Wait;
		}
	}
}
