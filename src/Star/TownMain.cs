/*
 * Runs the town scene as a step machine driven from Update. It loads the town UI child scene while
 * the builder prepares, shows the login bonus when the login manager asks for it, and then idles.
 * In the Idle and PointSelect steps, commands the builder raises through OnEventSend are queued in
 * m_ComEvent. Each frame they are flushed into UI windows, placements and reward messages. UI
 * events act on the shared m_BuildReqData, and leaving goes through Transit, which plays the UI
 * out before handing over to the final state.
 */
using UnityEngine;
using Galvitia;
using Star.UI.Town;
using Star.UI.LoginBonus;
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// 街シーンのメイン. ビルダーとタウンUIを立ち上げ、ビルダーからのコマンドとUIの決定をつなぐ
	/// </summary>
	public class TownMain : GameStateMain
	{
		public enum eMode
		{
			Town,
			Num,
		}

		/// <summary>
		/// LoginBonusWait has no Update case; the step only changes when OnResponseLoginBonus runs.
		/// PointSelect and Transit are entered from UI events.
		/// </summary>
		private enum eStep
		{
			Init,
			LoadWait,
			BuilderWait,
			LoginBonusWait,
			LoginBonusLoad,
			LoginBonus,
			Idle,
			PointSelect,
			Transit,
			End,
		}

		/// <summary>UIで選んでいる建物(建築・配置・レベルアップなどの対象)</summary>
		public class BuildRequestData
		{
			/// <summary>
			/// A value of -1 means unset; an m_BuildPoint of -1 makes DecidePoint place a new
			/// building instead of moving an existing one.
			/// </summary>
			public long m_MngID = -1;
			public int m_ObjID = -1;
			public int m_BuildPoint = -1;

			public void Clear()
			{
				m_MngID = -1;
				m_ObjID = -1;
				m_BuildPoint = -1;
			}
		}

		private const SceneDefine.eChildSceneID UI_SCENE = SceneDefine.eChildSceneID.TownUI;
		private const SceneDefine.eChildSceneID BONUS_SCENE = SceneDefine.eChildSceneID.LoginBonusUI;

		[SerializeField]
		private TownBuilder m_Builder = null;
		private TownUI m_UI = null;
		private LoginBonusUI m_BonusUI = null;
		private eStep m_Step = eStep.Init;
		private BuildRequestData m_BuildReqData = new BuildRequestData();
		private TownComManager m_ComEvent = new TownComManager(16);
		/// <summary>
		/// Pending tutorial build-completion command, kept across frames until FlushBuildComEnd can
		/// deliver it.
		/// </summary>
		private TownComAddBuildComEnd m_BuildComEnd = null;
		private SceneDefine.eSceneID m_NextSceneID = SceneDefine.eSceneID.None;

		public BuildRequestData BuildReqData
		{
			get { return m_BuildReqData; }
		}

		public TownUI TownUI
		{
			get { return m_UI; }
		}

		/// <summary>自宅UIはこの街では開かない</summary>
		public TownUI HomeUI
		{
			get { return null; }
		}

		public bool IsIdleStep()
		{
			return m_Step == eStep.Idle;
		}

		public bool IsHomeStep()
		{
			return false;
		}

		private void Start()
		{
			// The owner is set in Start, which runs before Update's Init step initializes the
			// builder.
			m_Builder.SetOwner(this);
		}

		protected override void Update()
		{
			base.Update();
			switch (m_Step)
			{
			case eStep.Init:
				if (GameSystem.Inst != null && GameSystem.Inst.IsAvailable())
				{
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(UI_SCENE, true);
					eSoundBgmListDB bgm = TownUtility.GetTownBgmID();
					// The BGM is started only when that track is not already playing, so a running
					// track is not restarted.
					if (!GameSystem.Inst.SoundMng.IsPlayingBGM(bgm))
					{
						GameSystem.Inst.SoundMng.PlayBGM(bgm);
					}
					m_Builder.Initialize();
					// The handler is attached before Prepare, so commands sent while the builder
					// prepares already reach the queue.
					m_Builder.OnEventSend += OnComEvent;
					m_Builder.Prepare();
					m_Step = eStep.LoadWait;
				}
				break;
			case eStep.LoadWait:
				if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(UI_SCENE))
				{
					SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(UI_SCENE);
					m_UI = UIUtility.GetMenuComponent<TownUI>(SceneDefine.CHILD_SCENE_INFOS[UI_SCENE].m_SceneName);
					// If the TownUI component is not found yet, the step stays the same and tries
					// again next frame.
					if (m_UI != null)
					{
						SetupUI();
						m_Step = eStep.BuilderWait;
					}
				}
				break;
			case eStep.BuilderWait:
				// Moves on once the builder has finished preparing. The login bonus request then
				// switches to LoginBonusWait, which waits for OnResponseLoginBonus.
				if (!m_Builder.IsPreparing())
				{
					GameSystem.Inst.LoadingUI.Close();
					// その日初めての街ではログインボーナスを先に見せる
					if (GameSystem.Inst.LoginManager.IsLoginBonusCall())
					{
						m_Step = eStep.LoginBonusWait;
						GameSystem.Inst.LoginManager.Request_LoginBonus(OnResponseLoginBonus);
						break;
					}
					StartTown();
				}
				break;
			case eStep.LoginBonusLoad:
				if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(BONUS_SCENE))
				{
					SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(BONUS_SCENE);
					m_BonusUI = UIUtility.GetMenuComponent<LoginBonusUI>(SceneDefine.CHILD_SCENE_INFOS[BONUS_SCENE].m_SceneName);
					if (m_BonusUI != null)
					{
						m_BonusUI.Setup(CreateLoginBonusPages());
						m_BonusUI.PlayIn();
						m_Step = eStep.LoginBonus;
					}
				}
				break;
			case eStep.LoginBonus:
				// Once the bonus menu ends, its UI and child scene are torn down, the screen fades
				// in and the town starts.
				if (m_BonusUI.IsMenuEnd())
				{
					m_BonusUI.Destroy();
					m_BonusUI = null;
					SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(BONUS_SCENE);
					GameSystem.Inst.FadeMng.FadeIn();
					StartTown();
				}
				break;
			case eStep.Idle:
			case eStep.PointSelect:
				// Both steps keep draining builder commands, so touches still arrive during point
				// selection. FlushBuildComEnd runs after FlushCommand, so a completion stored this
				// frame is checked right away.
				FlushCommand();
				FlushBuildComEnd();
				break;
			case eStep.Transit:
				if (m_UI.IsMenuEnd())
				{
					// The next scene is handed over only after the town UI has finished playing
					// out.
					NextTransitSceneID = m_NextSceneID;
					SetNextState(GameStateMain.STATE_FINAL);
					m_Step = eStep.End;
				}
				break;
			}
		}

		public override GameStateBase ChangeState(int stateID)
		{
			// Only the final state is supported; any other state ID yields null.
			if (m_NextStateID == GameStateMain.STATE_FINAL)
			{
				return new CommonState_Final(this);
			}
			return null;
		}

		public override void Destroy()
		{
			base.Destroy();
			m_Builder.Destroy();
			SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(UI_SCENE);
		}

		private void SetupUI()
		{
			m_UI.Setup(this);
			// These handlers read m_BuildReqData when they fire, so they act on whichever building
			// the select window last filled in.
			m_UI.OnRoomIn += () => Transit(SceneDefine.eSceneID.Room);
			m_UI.OnExecuteBuild += OnExecuteBuild;
			m_UI.OnExecuteLevelUp += OnExecuteLevelUp;
			m_UI.OnExecuteQuick += () => FieldMapManager.ActiveBuildObject(m_BuildReqData.m_MngID, true);
			m_UI.OnExecuteSell += OnExecuteSell;
			m_UI.OnExecuteStore += () => FieldMapManager.RemoveTownBuildObject(m_BuildReqData.m_MngID, m_BuildReqData.m_BuildPoint, null);
			m_UI.OnExecuteSwapArea += () => FieldMapManager.ChangeTownBuildObject(m_BuildReqData.m_BuildPoint, m_BuildReqData.m_ObjID, m_BuildReqData.m_MngID);
			m_UI.OnClickBuildPointCancelButton += EndPointSelect;
			m_UI.OnClickMovePointCancelButton += EndPointSelect;
			m_UI.OnDecideLiveCharas += ids => m_Builder.RefreshIcon(UserFieldCharaData.CreateSetUpData(ids));
			m_UI.OnClosedTweetWindow += () => { };
		}

		private void StartTown()
		{
			GameSystem.Inst.GlobalUI.Open();
			GameSystem.Inst.GlobalUI.SetSceneInfo(UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home, eSceneInfo.Town);
			// ショートカットなら街を出て, その行き先へ(CommonState_Finalが選ぶ)
			GameSystem.Inst.GlobalUI.SetBackButtonCallBack(isShortCut =>
			{
				// A shortcut leaves the town only from Idle, with scene None; in every other case
				// the town UI handles the back button.
				if (isShortCut && m_Step == eStep.Idle)
				{
					Transit(SceneDefine.eSceneID.None);
					return;
				}
				m_UI.OnClickBackButtonCallBack();
			});
			m_UI.PlayIn();
			m_Builder.SetMainMode(eMode.Town);
			m_Step = eStep.Idle;
		}

		private void OnResponseLoginBonus()
		{
			GameSystem.Inst.ConnectingIcon.Close();
			// If there is no bonus to show after the request, the town starts at once and the
			// bonus scene is never loaded.
			if (GameSystem.Inst.LoginManager.IsAvailableLoginBonus())
			{
				SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(BONUS_SCENE, true);
				m_Step = eStep.LoginBonusLoad;
			}
			else
			{
				StartTown();
			}
		}

		/// <summary>通常ボーナス、イベントボーナスの順に1ページずつ(スタンプを押すのは今日の日)</summary>
		private static List<PageUIData> CreateLoginBonusPages()
		{
			List<PageUIData> pages = new List<PageUIData>();
			LoginManager login = GameSystem.Inst.LoginManager;
			// The normal bonus comes first, followed by each event bonus; a null event array adds
			// nothing.
			if (login.GetLoginBonusNormal() != null)
			{
				pages.Add(CreateLoginBonusPage(login.GetLoginBonusNormal(), PageUIData.eType.Normal));
			}
			LoginBonus[] events = login.GetLoginBonusEvents();
			for (int i = 0; events != null && i < events.Length; i++)
			{
				pages.Add(CreateLoginBonusPage(events[i], PageUIData.eType.Event));
			}
			return pages;
		}

		private static PageUIData CreateLoginBonusPage(LoginBonus bonus, PageUIData.eType type)
		{
			List<RewardUIData> rewards = new List<RewardUIData>();
			// One reward per day, indexed by day. Example: a 7-day bonus gives rewards 0 to 6, and
			// m_DayIndex marks today.
			for (int i = 0; i < bonus.m_Days.Length; i++)
			{
				rewards.Add(new RewardUIData(type == PageUIData.eType.Event, bonus.m_Days[i].m_IconID, i));
			}
			return new PageUIData(type, bonus.m_ID, rewards, bonus.m_DayIndex);
		}

		public void OnComEvent(IMainComCommand pcmd)
		{
			// Commands are only queued here; they are handled by the next FlushCommand in Idle or
			// PointSelect.
			m_ComEvent.PushComCommand(pcmd);
		}

		/// <summary>
		/// ビルダーから来たコマンドを処理する(番号はIMainComCommand.GetHashCode)
		/// </summary>
		private void FlushCommand()
		{
			int num = m_ComEvent.GetComCommandNum();
			// 施設やキャラから受け取ったものは1つの窓にまとめて知らせる
			List<string> got = new List<string>();
			for (int i = 0; i < num; i++)
			{
				IMainComCommand pcmd = m_ComEvent.GetComCommand(i);
				switch (pcmd.GetHashCode())
				{
				case (int)MainCommandID.UI:
					OpenComUI((TownComUI)pcmd);
					break;
				case (int)MainCommandID.Build:
					DecidePoint(((TownComBuild)pcmd).m_BuildPoint);
					break;
				case (int)MainCommandID.Complete:
					FieldMapManager.ActiveBuildObject(((TownComComplete)pcmd).m_ManageID);
					// 開いたままの選択窓は終わる前のレベルを示す: 閉じて, 続く UI コマンドで開き直させる
					m_UI.GetSelectWindow().Close();
					// The tutorial step is recomputed after the building has been activated, so it
					// sees the completed state.
					RefreshTutorialStep();
					break;
				case (int)MainCommandID.TutorialComplete:
					// Only the latest completion command is kept; FlushBuildComEnd delivers it
					// once all its buildings exist.
					m_BuildComEnd = (TownComAddBuildComEnd)pcmd;
					break;
				case (int)MainCommandID.ResultItem:
					MainComResultItem item = (MainComResultItem)pcmd;
					got.Add(GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownItemUpToItem, GameSystem.Inst.DbMng.ItemListDB.GetParam(item.m_ResultNo).m_Name, item.m_AddNum));
					break;
				case (int)MainCommandID.ResultPlayerItem:
					MainComResultPlayerItem up = (MainComResultPlayerItem)pcmd;
					// Money and Stamina each have their own text, and any other category uses the
					// KRR point text.
					got.Add(GameSystem.Inst.DbMng.GetTextCommon(up.m_Category == MainComResultPlayerItem.eCategory.Money ? eText_CommonDB.TownItemUpToMoney : up.m_Category == MainComResultPlayerItem.eCategory.Stamina ? eText_CommonDB.TownItemUpToStamina : eText_CommonDB.TownItemUpToKRRPoint, up.m_AddNum));
					break;
				case (int)MainCommandID.CharaPopup:
					TownComCharaPopup pop = (TownComCharaPopup)pcmd;
					m_UI.OpenCharaTweetSpecial(pop.m_ManageID, pop.m_MessageID, pop.m_PartsGetItemList);
					break;
				}
			}
			m_ComEvent.Flush();
			if (got.Count > 0)
			{
				// Example: two item results in one flush give a single OK window with two lines.
				GameSystem.Inst.CmnMsgWindow.Open(UI.CommonMessageWindow.eType.OK, GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownGetProductTitle), string.Join("\n", got));
			}
		}

		/// <summary>買った施設が街のデータに入ってから(組み込みの送信のあと)配置の完了を知らせる. チュートリアルはそれを数える</summary>
		private void FlushBuildComEnd()
		{
			// Waits while any listed manage ID is still missing from user town data, so the stored
			// command is checked again every frame until all of them exist.
			if (m_BuildComEnd == null || m_BuildComEnd.m_BuildUpParamList.Exists(up => GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildMngID(up.m_ManageID) == null))
			{
				return;
			}
			for (int j = 0; j < m_BuildComEnd.m_BuildUpParamList.Count; j++)
			{
				m_UI.OnAddBuildComEnd(m_BuildComEnd.m_BuildUpParamList[j].m_ManageID);
			}
			m_BuildComEnd = null;
		}

		private void OpenComUI(TownComUI pui)
		{
			if (!pui.m_IsOpen)
			{
				// A close request returns to the main group only from Idle, so point selection
				// keeps its own UI.
				if (m_Step == eStep.Idle)
				{
					m_UI.OpenMainGroup();
				}
				return;
			}
			// メニューポイントに建つ既定の施設(クエスト・召喚など)は、選択窓ではなくそのメニューの画面へ
			if (pui.m_OpenUI == eTownUICategory.Content && TownUtility.GetPointToBuildType(pui.m_BuildPoint) == TownUtility.POINT_MENU)
			{
				// A menu with no view mapping keeps Content and ends up at the select window.
				pui.m_OpenUI = MenuView(TownUtility.GetMenuPointEnum(pui.m_BuildPoint), pui.m_OpenUI);
			}
			switch (pui.m_OpenUI)
			{
			case eTownUICategory.FreeArea:
			case eTownUICategory.FreeBuf:
				// 建ったエリアの中身(コンテンツポイントに置かれたエリア)に触れたら、その選択窓へ
				UserTownData.BuildObjectData content = GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildPointIndex(pui.m_BuildPoint);
				// Outside Idle, or when the point holds no content, the touch is treated as
				// choosing a point for placement.
				if (m_Step == eStep.Idle && content != null && TownUtility.GetPointToBuildType(pui.m_BuildPoint) == TownUtility.POINT_CONTENT)
				{
					// 待ち時間を終えたレベルアップはこのタッチで完了する(部屋のタッチと同じ): 終わる前のレベルを示す窓は閉じて開き直す
					if (UserTownUtil.IsManageIDToPreComplete(content.m_ManageID))
					{
						FieldMapManager.ActiveBuildObject(content.m_ManageID);
						m_UI.GetSelectWindow().Close();
					}
					m_BuildReqData.m_BuildPoint = pui.m_BuildPoint;
					m_BuildReqData.m_MngID = content.m_ManageID;
					m_BuildReqData.m_ObjID = content.m_ObjID;
					m_UI.OpenSelectWindow();
					break;
				}
				// DecidePoint ignores this unless point selection is active.
				DecidePoint(pui.m_BuildPoint);
				break;
			case eTownUICategory.Area:
			case eTownUICategory.Buf:
			case eTownUICategory.Content:
			case eTownUICategory.Room:
				// The command supplies the touched building's point, manage ID and object ID for
				// the select window.
				pui.GetBuildInfomation(out m_BuildReqData.m_BuildPoint, out m_BuildReqData.m_MngID, out m_BuildReqData.m_ObjID);
				m_UI.OpenSelectWindow();
				break;
			case eTownUICategory.ShopView:
				Transit(SceneDefine.eSceneID.Shop);
				break;
			case eTownUICategory.SummonView:
				Transit(SceneDefine.eSceneID.Gacha);
				break;
			case eTownUICategory.QuestView:
				Transit(SceneDefine.eSceneID.Quest);
				break;
			case eTownUICategory.EditView:
				Transit(SceneDefine.eSceneID.Edit);
				break;
			case eTownUICategory.TraningView:
			case eTownUICategory.CharaTraningView:
				Transit(SceneDefine.eSceneID.Training);
				break;
			case eTownUICategory.MissionView:
				// Missions open on top of the town without leaving it.
				GameSystem.Inst.MissionMng.OpenUI();
				break;
			}
		}

		private static eTownUICategory MenuView(eTownMenuType menu, eTownUICategory other)
		{
			switch (menu)
			{
			case eTownMenuType.Shop: return eTownUICategory.ShopView;
			case eTownMenuType.Gacha: return eTownUICategory.SummonView;
			case eTownMenuType.Quest: return eTownUICategory.QuestView;
			case eTownMenuType.Edit: return eTownUICategory.EditView;
			case eTownMenuType.Traning: return eTownUICategory.TraningView;
			case eTownMenuType.Mission: return eTownUICategory.MissionView;
			}
			// A menu that is not mapped keeps the caller's category.
			return other;
		}

		/// <summary>選んだ空きポイントに建てる(置いてある建物ならそこへ移す)</summary>
		private void DecidePoint(int buildPoint)
		{
			// Touches outside point selection never place anything.
			if (m_Step != eStep.PointSelect)
			{
				return;
			}
			// Example: with m_BuildPoint 3, touching point 8 moves the building from 3 to 8; with
			// -1, it builds m_ObjID with m_MngID at point 8.
			if (m_BuildReqData.m_BuildPoint != -1)
			{
				FieldMapManager.BuildMovePoint(m_BuildReqData.m_BuildPoint, buildPoint);
			}
			else
			{
				FieldMapManager.AddTownBuildObject(buildPoint, m_BuildReqData.m_ObjID, m_BuildReqData.m_MngID);
			}
			// The request is cleared before selection ends, so a later touch cannot reuse it.
			m_BuildReqData.Clear();
			EndPointSelect();
		}

		/// <summary>建てる場所を選ぶ(空きポイントを光らせ、タッチを待つ)</summary>
		public void StartPointSelect()
		{
			m_Step = eStep.PointSelect;
			TownObjectListDB_Param param = GameSystem.Inst.DbMng.TownObjListDB.GetParam(m_BuildReqData.m_ObjID);
			// Area objects highlight free area points, and every other category highlights free
			// buff points.
			TownBuilder.eSelectType select = param.m_Category == (int)eTownObjectCategory.Area ? TownBuilder.eSelectType.FreeArea : TownBuilder.eSelectType.FreeBufPoint;
			m_Builder.SetBuildPointsEnable(select, m_BuildReqData.m_ObjID, m_BuildReqData.m_MngID);
		}

		private void EndPointSelect()
		{
			// Closing with object -1 turns the highlights off; this always returns to Idle and the
			// main group.
			m_Builder.SetBuildPointsEnable(TownBuilder.eSelectType.Close, -1);
			m_Step = eStep.Idle;
			m_UI.OpenMainGroup();
		}

		/// <summary>建築・配置の確認のあと、建てる場所を選ばせる</summary>
		private void OnExecuteBuild()
		{
			// Marks the request as a new placement, so DecidePoint takes the add branch instead of
			// the move branch.
			m_BuildReqData.m_BuildPoint = -1;
			m_UI.OpenBuildPointGroup();
		}

		private void OnExecuteLevelUp()
		{
			FieldMapManager.ChangeTownBuildLevelWait(m_BuildReqData.m_BuildPoint, m_BuildReqData.m_MngID, false);
			// After the level-up wait is recorded, only the selected building is told to rebuild
			// its maker.
			m_Builder.SendHandleAction(ITownHandleAction.CreateAction(eTownEventAct.ReBuildMaker), m_BuildReqData.m_MngID);
		}

		private void OnExecuteSell()
		{
			GameSystem.Inst.ConnectingIcon.Open();
			// The sale is queued with the manage ID as a string, and the connecting icon stays
			// open until the response arrives.
			NetworkQueueManager.Request(TownFacilityRequest.Sale(m_BuildReqData.m_MngID.ToString(), OnResponseSell));
		}

		private void OnResponseSell(MeigewwwParam wwwParam)
		{
			GameSystem.Inst.ConnectingIcon.Close();
			TownFacilityResponseTypes.Sale res = TownFacilityResponse.Sale(wwwParam);
			// Player and facility data are overwritten only on success; a failed or null response
			// leaves local data unchanged.
			if (res != null && res.GetResult() == WWWTypes.ResultCode.SUCCESS)
			{
				UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
				APIUtility.wwwToUserData(res.player, userDataMng.UserData);
				APIUtility.wwwToUserData(res.managedTownFacilities, userDataMng.UserTownObjDatas);
			}
		}

		// 街のチュートリアルの段階ごとに開くヒント
		private static readonly Dictionary<TutorialManager.eTownTutorialStep, eTutorialTipsListDB> TUTORIAL_TIPS = new Dictionary<TutorialManager.eTownTutorialStep, eTutorialTipsListDB>
		{
			{ TutorialManager.eTownTutorialStep.FirstTips, eTutorialTipsListDB.Town_001 },
			{ TutorialManager.eTownTutorialStep.AfterContentTips, eTutorialTipsListDB.Town_002 },
			{ TutorialManager.eTownTutorialStep.AfterBuffTips, eTutorialTipsListDB.Town_003 },
			{ TutorialManager.eTownTutorialStep.EndTips, eTutorialTipsListDB.Town_004 },
		};

		/// <summary>
		/// チュートリアル再計算. ヒントは閉じたらまた再計算して次へ進む
		/// </summary>
		public void RefreshTutorialStep()
		{
			eTutorialTipsListDB tips;
			// A step missing from TUTORIAL_TIPS opens nothing, which ends the chain; otherwise
			// closing the tips calls this method again for the next step.
			if (TUTORIAL_TIPS.TryGetValue(GameSystem.Inst.TutorialMng.CalcTownTutorialStep(), out tips))
			{
				GameSystem.Inst.TutorialMng.OpenTipsWindow(tips, RefreshTutorialStep);
			}
		}

		public void OnClickTrainingIcon()
		{
			// Training is entered only from Idle.
			if (m_Step == eStep.Idle)
			{
				Transit(SceneDefine.eSceneID.Training);
			}
		}

		private void Transit(SceneDefine.eSceneID sceneID)
		{
			// Once a transition has begun, further requests are ignored, so the first destination
			// wins.
			if (m_Step == eStep.Transit)
			{
				return;
			}
			m_NextSceneID = sceneID;
			// The builder switches to UI mode and the town UI plays out; Update's Transit step
			// waits for that to finish.
			m_Builder.SetUIMode(true);
			m_UI.PlayOut();
			m_Step = eStep.Transit;
		}
	}
}
