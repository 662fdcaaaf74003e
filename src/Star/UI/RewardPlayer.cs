/*
 * Shows the rewards earned at the end of a battle as a sequence of RewardUI windows in a
 * separately loaded child scene. A caller first arms it with SetReserveOpen(true). Open then turns
 * the battle result and ADV reward into DisplayData entries, stores the end callback, blocks input
 * and starts a fade-out. Update walks the steps in order: wait for the fade, open the overlay
 * background and wait for it, then load and activate the RewardUI scene. It shows the first entry,
 * then each remaining one as the previous window ends. Finally it fades out, unloads the scene,
 * closes the background and calls the callback.
 */
using UnityEngine;
using System.Collections.Generic;

using Star.UI.Global;
using WWWTypes;


namespace Star.UI
{
	/// <summary>
	/// 戦闘終了後の報酬反映Player管理
	/// </summary>
	public class RewardPlayer : SingletonMonoBehaviour<RewardPlayer>
	{
		/// <summary>
		/// 表示タイプ種別
		/// </summary>
		public enum eRewardType
		{
			None = 0,
			FirstClear,		// 初回クリア
			GroupClear,		// グループ内全クリア
			Complete,		// 完全クリア
            ADV,            // ADV閲覧
		}

		/// <summary>
		/// Rewards tied to an ADV entry: RewardUI lists the characters in m_NamedList by nickname
		/// in its message, and fills a gem panel if m_AdvGem is positive.
		/// </summary>
		public class ADVReward
        {
            // キャラ解放
            public List<eCharaNamedType> m_NamedList;
            // ジェム
            public int m_AdvGem;
		}

		/// <summary>
		/// 表示用データ
		/// </summary>
		public class DisplayData
		{
			public eRewardType			m_RewardType;
			public WWWTypes.QuestReward	m_Reward;
			public string				m_Text;
            public ADVReward            m_ADVReward;

            public DisplayData(eRewardType type, WWWTypes.QuestReward reward, string text)
			{
				m_RewardType	= type;
				m_Reward		= reward;
				m_Text			= text;
                m_ADVReward     = null;
            }

            /// <summary>
            /// Leaves m_Reward null and m_Text unset, so RewardUI builds the message from
            /// m_ADVReward instead.
            /// </summary>
            public DisplayData(eRewardType type, ADVReward advReward)
            {
                m_RewardType    = type;
                m_Reward        = null;
                m_ADVReward     = advReward;
            }
        }

		/// <summary>
		/// Entries waiting to be shown, consumed from the front; Update removes each one as it
		/// hands it to RewardUI.
		/// </summary>
		public List<DisplayData> m_DisplayStack = new List<DisplayData>();
		void AddDisplayData(DisplayData data)
		{
			m_DisplayStack.Add(data);
		}

		void FlushDisplay()
		{
			m_DisplayStack.Clear();
		}

		int GetDisplayStackNum()
		{
			return m_DisplayStack.Count;
		}

		private const SceneDefine.eChildSceneID SCENE_ID = SceneDefine.eChildSceneID.RewardUI;

		private enum eStep
		{
			Hide = 0,
			WaitFadeOut,
			LoadBG,
			LoadWaitBG,
			LoadUI,
			LoadWaitUI,
			SetupAndPlayIn,
			Main,
			WaitFinalizeFadeOut,
			UnloadWait,
		}

		private eStep m_Step = eStep.Hide;

		private RewardUI m_UI	= null;			// メニュー本体

		private bool	m_IsReserveOpen	= false;
		/// <summary>
		/// True from an Open that has entries to show until UnloadWait finishes, or until
		/// ForceHide.
		/// </summary>
		public	bool	IsOpen() { return (m_Step != eStep.Hide); }
		public	void	SetReserveOpen(bool flg) { m_IsReserveOpen = flg; }

		private System.Action m_OnEndCallBack = null;

		//===================================================================================
		// 実装
		//===================================================================================

		protected override void Awake()
		{
            base.Awake();
		}

		/// <summary>
		/// 表示開始（戦闘結果の情報をDisplay化して中に保持する）
		/// </summary>
		/// <param name="result"></param>
		/// <param name="advReward"></param>
		/// <param name="OnEnd"></param>
		public void Open(BattleResult result, ADVReward advReward, System.Action OnEnd)
		{
			// Without a prior SetReserveOpen(true), Open does nothing, not even call OnEnd. The
			// flag is cleared, so each reservation admits one Open.
			if(m_IsReserveOpen == false)
			{
				return;
			}
			m_IsReserveOpen = false;

			// Earlier pending entries are dropped when an accepted Open has something to show.
			List<DisplayData> prevStack = new List<DisplayData>(m_DisplayStack);
			FlushDisplay();
			if(result != null)
			{
				// 表示データ生成
				string str = null;
				// str ends as the chapter name for chapter quests or the event group name for
				// event quests, otherwise null, and is used as the argument of the group and
				// complete messages.
				QuestManager.QuestData questData = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetQuestData(result.m_QuestID);
				if(questData.IsChapterQuest() == true)
				{
					// 章
					QuestManager.ChapterData chapterData = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetChapterDataFromQuestID(result.m_QuestID);
					if(chapterData != null)
					{
						str = chapterData.m_ChapterName;
					}
				}
				else if(questData.IsEventQuest() == true)
				{
					// イベント
					QuestManager.EventGroupData eventGroupData = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetEventGroupDataFromEventID(questData.m_EventID);
					if(eventGroupData != null)
					{
						str = eventGroupData.m_GroupName;
					}
				}

				// Entries are queued in this fixed order, so first-clear, group-clear and complete
				// windows appear in that order, with the ADV window last.
				if(result.m_RewardFirst != null)
				{
					AddDisplayData(new DisplayData(eRewardType.FirstClear, result.m_RewardFirst, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RewardFirstClearMessage)));
				}
				if(result.m_RewardGroup != null)
				{
					AddDisplayData(new DisplayData(eRewardType.GroupClear, result.m_RewardGroup, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RewardGroupClearMessage, str)));
				}
				if(result.m_RewardComp != null)
				{
					AddDisplayData(new DisplayData(eRewardType.Complete, result.m_RewardComp, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RewardCompleteClearMessage, str)));
				}
			}

            if (advReward != null)
            {
                AddDisplayData(new DisplayData(eRewardType.ADV, advReward));
            }

			// With nothing new to show, the earlier entries are put back and OnEnd runs at once,
			// before any fade.
			if(m_DisplayStack.Count <= 0)
			{
				// 表示するデータが無いので終了
				m_DisplayStack.AddRange(prevStack);
				Action_Ext.Call(OnEnd);
				return;
			}
			// The callback is replaced even when a sequence is already running, so only the latest
			// one is called at the end.
			m_OnEndCallBack = OnEnd;

			// If a sequence is running, its Update loop shows the new entries from m_DisplayStack
			// without another fade-out.
			if(m_Step != eStep.Hide)
			{
				return;
			}
			// Input stays blocked until SetupAndPlayIn shows the first window.
			SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj(this.gameObject, true);

			// ２フレーム目から画面を消す
			SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeOut();
			m_Step = eStep.WaitFadeOut;
		}

		/// <summary>
		/// Playerを強制的に非表示状態にする
		/// </summary>
		public void ForceHide()
		{
			// Only resets the step; the child scene, background, input block and stored callback
			// are left as they are.
			m_Step = eStep.Hide;
		}

		void Update()
		{
			switch(m_Step)
			{
				//-------------------------------------------
				case eStep.Hide:
				break;
				//-------------------------------------------
				case eStep.WaitFadeOut:
				//-------------------------------------------
				{
					if(SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete() == true)
					{
						m_Step = eStep.LoadBG;
					}
				}
				break;
				//-------------------------------------------
				case eStep.LoadBG:
				//-------------------------------------------
				{
					SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Open(BackGround.UIBackGroundManager.eBackGroundOrderID.OverlayUI, BackGround.UIBackGroundManager.eBackGroundID.Quest, false);
					m_Step = eStep.LoadWaitBG;
				}
				break;
				//-------------------------------------------
				case eStep.LoadWaitBG:
				//-------------------------------------------
				{
					// ロード完了待ち
					if(SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.IsLoadingAny() == true)
					{
						break;
					}

					m_Step = eStep.LoadUI;
				}
				break;

				//-------------------------------------------
				case eStep.LoadUI:
				//-------------------------------------------
				{
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(SceneDefine.eChildSceneID.RewardUI, true);
					m_Step = eStep.LoadWaitUI;
				}
				break;
				//-------------------------------------------
				case eStep.LoadWaitUI:
				//-------------------------------------------
				{
					if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(SceneDefine.eChildSceneID.RewardUI) == true)
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(SceneDefine.eChildSceneID.RewardUI);

						m_Step = eStep.SetupAndPlayIn;
					}
				}
				break;

				//-------------------------------------------
				case eStep.SetupAndPlayIn:
				//-------------------------------------------
				{
					// Retries every frame until the RewardUI component is found in the loaded
					// scene.
					m_UI = UIUtility.GetMenuComponent<RewardUI>(SceneDefine.CHILD_SCENE_INFOS[SceneDefine.eChildSceneID.RewardUI].m_SceneName);
					if(m_UI == null)
					{
						break;
					}
					SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeIn();

					// 表示データ反映＆表示開始
					m_UI.ApplyDisplayData(m_DisplayStack[0]);
					// The stack is non-empty here because Open leaves Hide only after adding at
					// least one entry; removing the shown entry leaves the next one at index 0.
					m_DisplayStack.RemoveAt(0);
					m_UI.PlayIn();

					SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj(this.gameObject, false);
					m_Step = eStep.Main;
				}
				break;
				//-------------------------------------------
				case eStep.Main:
				//-------------------------------------------
				{
					// Each time the window reaches End, the next entry is applied to the same
					// RewardUI instance and played in again; only an empty stack starts the
					// closing fade.
					if(m_UI.IsMenuEnd() == true)
					{
						if(m_DisplayStack.Count > 0)
						{
							// 表示データ反映＆表示開始
							m_UI.ApplyDisplayData(m_DisplayStack[0]);
							m_DisplayStack.RemoveAt(0);
							m_UI.PlayIn();
						}
						else
						{
							// UI片付け
							SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeOut();
							m_Step = eStep.WaitFinalizeFadeOut;
						}
					}
				}
				break;
				//-------------------------------------------
				case eStep.WaitFinalizeFadeOut:
				//-------------------------------------------
				{
					if(SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.IsComplete() == true)
					{
						// UI片付け
						m_UI = null;

						// Unloading waits for the fade, so the scene is removed behind a fully
						// faded screen.
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(SceneDefine.eChildSceneID.RewardUI);
						m_Step = eStep.UnloadWait;
					}
				}
				break;

				//-------------------------------------------
				case eStep.UnloadWait:
				//-------------------------------------------
				{
					if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(SceneDefine.eChildSceneID.RewardUI) == true)
					{
						SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Close(BackGround.UIBackGroundManager.eBackGroundOrderID.OverlayUI);
						// The callback runs before the step returns to Hide, so IsOpen still
						// reports true inside it.
						Action_Ext.Call(m_OnEndCallBack);
						m_Step = eStep.Hide;
					}
				}
				break;
				//-------------------------------------------
			}
		}
	}
}
