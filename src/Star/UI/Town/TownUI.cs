/*
 * Drives the town screen's menu through a state controller over eUIState. PlayIn forces In and
 * moves to Main, and PlayOut forces Out. Each frame, Update finishes the out animations, acts on
 * the button chosen in the select window and watches the back key during point selection.
 * Sub-windows report through OnClose callbacks hooked in Setup, which open the next window or
 * raise the public events the owner listens to. The owner's BuildReqData is the shared record of
 * which object or managed id a build, move, sell or swap concerns: the list and area windows write
 * it before the confirmation windows read it. Setup must run before PlayIn, because it prepares
 * the controller and callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Town
{
	/// <summary>
	/// タウンUI
	/// </summary>
	public class TownUI : MenuUIBase
	{
		/// <summary>
		/// ステート
		/// </summary>
		public enum eUIState
		{
			Hide = 0,	//!< 初期化中
			In,		//!< インアニメーション中
			Out,	//!< アウトアニメーション中
			End,	//!< アニメーション終了
			Main,
			Select,
			BuildPoint,
			MovePoint,
			Tweet,

			/// <summary>
			/// Num is not a state; Setup passes it as the number of states. Hide to End follow the
			/// menu's in and out lifecycle, and the rest are screen modes.
			/// </summary>
			Num
		}

		/// <summary>
		/// Holds the current mode; Setup registers exit handlers so that leaving Main, Select,
		/// BuildPoint or MovePoint closes the UI that mode opened.
		/// </summary>
		[SerializeField] private UIStateController	m_StateController;

		[SerializeField] private Text				m_KRRPointValueText = null;
		[SerializeField] private UIGroup			m_MainGroup = null;
		[SerializeField] private TownObjSelectWindow m_SelectWindow = null;
		[SerializeField] private UIGroup			m_BuildPointGroup = null;
		[SerializeField] private CustomButton		m_BuildPointCancelButton = null;

		[SerializeField] private TownBufWindow		m_TownBufWindow = null;

		[SerializeField, Tooltip("建築トップ")]
		private BuildTopWindow	m_BuildTopWindow = null;

		[SerializeField, Tooltip("建築リスト")]
		private BuildListWindow	m_BuildListWindow = null;

		[SerializeField, Tooltip("コンテンツエリア選択リスト")]
		private ContentAreaListWindow	m_ContentAreaWindow = null;

		[SerializeField, Tooltip("スケジュール")]
		private Star.UI.Schedule.ScheduleWindow	m_ScheduleWindow = null;

		[SerializeField]
		private Star.UI.CharaList.CharaListWindow m_CharaListWindow;

		[SerializeField, Tooltip("入れ替え")]
		private TownObjChangeWindow	m_TownObjChangeWindow = null;

		[SerializeField, Tooltip("汎用確認ウィンドウ")]
		private TownObjConfirmWindow	m_ConfirmWindow = null;

		[SerializeField]
		private TownObjStateWindow	m_StateWindow = null;

		[SerializeField]
		private SpecialTweet m_SpecialTweet = null;

		[SerializeField]
		private NpcIllust m_Npc = null;

		[SerializeField]
		private AnimUIPlayer m_NpcAnim = null;

		/// <summary>
		/// Played in and out together; in the Out state, Update waits until none of them is still
		/// in STATE_OUT.
		/// </summary>
		[SerializeField]
		private AnimUIPlayer[] m_AnimUIPlayerArray = null;

		[SerializeField]
		private GameObject m_Invisible = null;

		[SerializeField]
		private UIRaycastChecker m_RaycastCheck = null;

		/// <summary>
		/// スケジュールウィンドウ終了時のコールバック.
		/// </summary>
		public event System.Action OnClosedScheduleWindow;

		/// <summary>
		/// 編成されたキャラマネージドＩＤを設定するコールバック.
		/// </summary>
		/// <value>The on decide live charas.</value>
		public event System.Action<long[]> OnDecideLiveCharas;

		/// <summary>
		/// ルームに入る
		/// </summary>
		public event System.Action OnRoomIn;

		/// <summary>
		/// 建築ウインドウ決定
		/// </summary>
		public event System.Action OnExecuteBuild;

		/// <summary>
		/// レベルアップ決定
		/// </summary>
		public event System.Action OnExecuteLevelUp;

		/// <summary>
		/// 部下に聞く決定
		/// </summary>
		public event System.Action OnExecuteQuick;

		/// <summary>
		/// 売却決定
		/// </summary>
		public event System.Action OnExecuteSell;

		/// <summary>
		/// 倉庫送り決定
		/// </summary>
		public event System.Action OnExecuteStore;

		/// <summary>
		/// エリア入れ替え決定
		/// </summary>
		public event System.Action OnExecuteSwapArea;

		/// <summary>
		/// 配置キャンセルボタン.
		/// </summary>
		public event System.Action OnClickBuildPointCancelButton;

		/// <summary>
		/// 移動キャンセルボタン.
		/// </summary>
		public event System.Action OnClickMovePointCancelButton;

		/// <summary>
		/// つぶやきウィンドウ終了.
		/// </summary>
		public event System.Action OnClosedTweetWindow;

		/// <summary>
		/// 終了.
		/// </summary>
		public event System.Action OnEnd;

		public bool IsMain{
			get { return m_StateController.NowState == (int)eUIState.Main; }
		}
		public bool IsSelect{
			get { return m_StateController.NowState == (int)eUIState.Select; }
		}

		/// <summary>
		/// Set to the inverse of the flag passed to SetEnableObjInput, so it reads true while
		/// object input is disabled and the m_Invisible blocker is shown.
		/// </summary>
		private bool m_IsActive;
		public bool IsActive {get{ return m_IsActive; }}

		private TownMain m_Owner;

		/// <summary>
		/// The wanted NPC visibility; ShowNpc and HideNpc only set it, and Update plays the NPC
		/// animation in or out to match.
		/// </summary>
		private bool m_IsShowNpc;

		/// <summary>
		/// Popups paused by OpenCharaTweetSpecial; OnCompleteTweet lets them update again.
		/// </summary>
		private List<TownPartsGetItem> m_HoldPopupList = new List<TownPartsGetItem>();

		//=========================================================================
		// 制御
		//=========================================================================
		/// <summary>
		/// セットアップ
		/// </summary>
		/// <param name="owner">Owner.</param>
		public void Setup(TownMain owner)
		{
			m_Owner = owner;

			// 建築トップウインドウ
			m_BuildTopWindow.OnClose += OnCloseBuildTopWindowCallBack;

			// 建築選択ウインドウ設定
			m_BuildListWindow.Setup();
			m_BuildListWindow.OnClose += OnCloseBuildSelectWindowCallBack;

			// エリア選択ウインドウ
			m_ContentAreaWindow.Setup();
			m_ContentAreaWindow.OnClose += OnCloseContentAreaWindowCallBack;

			// 街建築効果タブ
			m_TownBufWindow.OnClose += OnCloseTownBufWindowCallBack;

			// スケジューラ
			m_ScheduleWindow.Setup();
			m_ScheduleWindow.OnChangeChara += OnDecideLiveMember;
			m_ScheduleWindow.OnClose += OnCloseScheduleCallBack;

			// 確認ウインドウ
			m_ConfirmWindow.OnClose += OnCloseConfirmWindowCallBack;

			// 状態ハンドラの設定	------------------
			m_StateController.Setup((int)eUIState.Num, (int)eUIState.Hide, true);

			// MovePoint reuses CloseBuildPointGroup because both point-selection modes show the
			// same m_BuildPointGroup.
			m_StateController.AddOnExit((int)eUIState.Main, CloseMainGroup);
			m_StateController.AddOnExit((int)eUIState.Select, CloseSelectWindow);
			m_StateController.AddOnExit((int)eUIState.BuildPoint, CloseBuildPointGroup);
			m_StateController.AddOnExit((int)eUIState.MovePoint, CloseBuildPointGroup);
			// ----------------------------------------

			SetEnableObjInput(false);

			// When the special tweet finishes, the held popups resume updating.
			m_SpecialTweet.OnComplete += OnCompleteTweet;
		}

		/// <summary>
		/// 常時更新.
		/// </summary>
		private void Update()
		{
			// ストーンPT表示
			UpdateKRRPoint();

			// NPC
			if(m_IsShowNpc && m_NpcAnim.State == AnimUIPlayer.STATE_HIDE && m_Npc.IsDoneLoad())
			{
				// Playing in needs the illustration loaded and the NPC hidden, and playing out
				// needs it fully shown (STATE_WAIT). A request that arrives mid-animation is acted
				// on in a later frame, once the state settles.
				m_NpcAnim.PlayIn();
			}
			else if(!m_IsShowNpc && m_NpcAnim.State == AnimUIPlayer.STATE_WAIT)
			{
				m_NpcAnim.PlayOut();
			}

			switch((eUIState)m_StateController.NowState)
			{
			case eUIState.In:
				break;

			case eUIState.Out:
				{
					// The menu closes only when the controller has no in or out play running and
					// no animation in the array is still in STATE_OUT; for example, one player
					// still fading out keeps the state at Out for another frame.
					bool isCloseAll = true;
					// アウトアニメ
					if (m_StateController.IsPlayingInOut())
					{
						isCloseAll = false;
					}
					else
					{
						for (int i = 0; i < m_AnimUIPlayerArray.Length; ++i)
						{
							if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
							{
								isCloseAll = false;
								break;
							}
						}
					}

					if(isCloseAll)
					{
						Destroy();

						// Moving to End makes IsMenuEnd return true, and OnEnd is raised after
						// teardown.
						m_StateController.ChangeState((int)eUIState.End);

						Action_Ext.Call(OnEnd);
					}
				}
				break;

			case eUIState.Select:
				// 選択
				switch (m_SelectWindow.SelectButton)
				{
				// The select window's button is read every frame while in Select. None with the
				// play-out finished means the window closed without a choice, so the menu returns
				// to Main.
				case TownObjSelectWindow.eButton.None:
					{
						if (m_SelectWindow.IsDonePlayOut)
						{
							OpenMainGroup();
						}
					}
					break;

				// RoomIn only raises OnRoomIn; the state is not changed here.
				case TownObjSelectWindow.eButton.RoomIn:
					{
						// ルームに入る
						Action_Ext.Call(OnRoomIn);
					}
					break;

				case TownObjSelectWindow.eButton.Schedule:
					{
						// Each of the remaining cases calls OpenMainGroup first. When the change
						// to Main succeeds, Select's exit handler closes the select window, and
						// leaving Select keeps this switch from acting on the same button again
						// the next frame.
						OpenMainGroup();
						OpenScheduleWindow(0, GameSystem.Inst.UserDataMng.UserFieldChara.GetRoomInCharaManageID());
					}
					break;

				case TownObjSelectWindow.eButton.Info:
					{
						OpenMainGroup();

						OpenInfoWindow(m_Owner.BuildReqData.m_MngID);
					}
					break;

				case TownObjSelectWindow.eButton.LevelUp:
					{
						OpenMainGroup();

						OpenLevelUpWindow(m_Owner.BuildReqData.m_MngID);
					}
					break;

				case TownObjSelectWindow.eButton.Quick:
					{
						OpenMainGroup();

						OpenQuick(m_Owner.BuildReqData.m_MngID);
					}
					break;

				case TownObjSelectWindow.eButton.Store:
					{
						OpenMainGroup();

						// Sending to storage needs a YES_NO confirmation; OnConfirmStore raises
						// OnExecuteStore only for button index 0.
						GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.YES_NO,
							GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuildStockTitle),
							GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuildStockText),
							GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuildStockSubText),
							OnConfirmStore);
					}
					break;

				case TownObjSelectWindow.eButton.Move:
					{
						OpenMainGroup();

						// 建築ポイント
						m_Owner.BuildReqData.m_ObjID = UserTownUtil.GetTownObjData(m_Owner.BuildReqData.m_MngID).ObjID;

						// The managed building's object id is copied into BuildReqData before
						// point selection, so the move knows which object it places. Moving uses
						// the BuildPoint state, not MovePoint.
						OpenBuildPointGroup();
					}
					break;

				case TownObjSelectWindow.eButton.Swap:
					{
						OpenMainGroup();

						// Swap reuses the area list with swap mode on, which later leads to the
						// swap confirmation.
						OpenBuildAreaWindow(true);
					}
					break;
				}
				break;

			// 建築ポイント選択
			case eUIState.BuildPoint:
				// During point selection the back key acts as the cancel button.
				UpdateAndroidBackKey();
				break;
			// 移動ポイント選択
			case eUIState.MovePoint:
				UpdateAndroidBackKey();
				break;
			}
		}

		/// <summary>
		/// 状態別Android版BackKey入力監視.
		/// </summary>
		private void UpdateAndroidBackKey()
		{
			UIUtility.UpdateAndroidBackKey
				(
					m_BuildPointCancelButton,
					null
				);
		}

		//vvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvvv
		/// <summary>
		/// インアニメーション.
		/// </summary>
		public override void PlayIn()
		{
			// The state is forced so that PlayIn works from any state, including Hide after Setup.
			// OpenMainGroup then moves In to Main, and the tutorial step is refreshed only after
			// that.
			m_StateController.ForceChangeState((int)eUIState.In);

			for(int i = 0; i < m_AnimUIPlayerArray.Length; ++i)
			{
				m_AnimUIPlayerArray[i].PlayIn();
			}

			// メインへ遷移
			OpenMainGroup();

			// 初期表示が終わってから
			m_Owner.RefreshTutorialStep();
		}
		
		/// <summary>
		/// アウトアニメーション.
		/// </summary>
		public override void PlayOut()
		{
			// 強制状態遷移
			m_StateController.ForceChangeState((int)eUIState.Out);

			// Update's Out case finishes the close once these out animations are done.
			for(int i = 0; i < m_AnimUIPlayerArray.Length; ++i)
			{
				m_AnimUIPlayerArray[i].PlayOut();
			}
		}	
		//^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^

		/// <summary>
		/// このUIガワが不要になった時の破棄処理
		/// </summary>
		public override void Destroy()
		{
			// The schedule window is destroyed along with the base UI; Update calls this once the
			// out animations have ended.
			base.Destroy();
			// 中身
			m_ScheduleWindow.Destroy();
		}

		/// <summary>
		/// メニューイベントが終了しているか.
		/// </summary>
		/// <returns><c>true</c> if this instance is menu end; otherwise, <c>false</c>.</returns>
		public override bool IsMenuEnd()
		{
			return m_StateController.NowState == (int)eUIState.End;
		}

		/// <summary>
		/// メインビューで押せるボタンを切り替える
		/// </summary>
		/// <param name="flg"></param>
		public void SetMainGroupButtonInteractable(bool flg)
		{
			// includeInactive is true, so buttons on hidden children are switched too; null
			// entries are skipped.
			CustomButton[] buttons = m_MainGroup.GetComponentsInChildren<CustomButton>(true);
			for (int i = 0; i < buttons.Length; i++)
			{
				if (buttons[i] != null)
				{
					buttons[i].Interactable = flg;
				}
			}
		}

		/// <summary>
		/// ユーザー入力許可フラグの設定
		/// </summary>
		/// <param name="flg">If set to <c>true</c> flg.</param>
		public void SetEnableObjInput(bool flg)
		{
			// Enabling object input hides the m_Invisible blocker, and disabling it shows the
			// blocker.
			m_Invisible.SetActive(!flg);
			m_IsActive = !flg;
		}

		/// <summary>
		/// 外部からのタッチ
		/// </summary>
		public bool CheckRaycast()
		{
			return m_RaycastCheck.Check();
		}

		/// <summary>
		/// ダークBGのON・OFF
		/// </summary>
		/// <param name="flg"></param>
		public void SetDarkBG(bool flg)
		{
		}

		//=========================================================================
		// 画面制御
		//=========================================================================
		/// <summary>
		/// ストーンPT表示更新.
		/// </summary>
		public void UpdateKRRPoint()
		{
			// Called every frame from Update, so the point text follows the user's current value.
			m_KRRPointValueText.text = UIUtility.KPValueToString(GameSystem.Inst.UserDataMng.UserData.KRRPoint.GetPoint(), true);
		}
		public void OpenMainGroup()
		{
			// ChangeState can be refused. If the state already is Main, the group is still
			// reopened and input is enabled again, so returning from a window that did not leave
			// Main restores the main UI. From any other refused state nothing happens.
			if (m_StateController.ChangeState((int)eUIState.Main))
			{
				m_MainGroup.Open();

				SetEnableObjInput(true);

				HideNpc();
			}
			else if (m_StateController.NowState == (int)eUIState.Main)
			{
				// メインに戻ってきた場合は遷移しないが開く必要がある
				m_MainGroup.Open();
				SetEnableObjInput(true);

				HideNpc();
			}
		}

		/// <summary>
		/// Close Main UI.
		/// </summary>
		public void CloseMainGroup()
		{
			// Registered as Main's exit handler, so any change away from Main closes the group and
			// disables object input.
			m_MainGroup.Close();

			SetEnableObjInput(false);
		}

		/// <summary>
		/// 建築ボタンコールバック.
		/// </summary>
		public void OnClickBuildButtonCallBack()
		{
			// The shared request is cleared before a fresh build flow, so ids from an earlier
			// select or move do not carry into it.
			m_Owner.BuildReqData.Clear();
			OpenBuildTopWindow();
		}

		/// <summary>
		/// 建築ウィンドウ開く
		/// </summary>
		public void OpenBuildTopWindow()
		{
			ShowNpc();
			// Uses the same NPC and voice as OpenBuildAreaWindow.
			GameSystem.Inst.VoiceCtrl.Request(eSoundCueSheetDB.Voice_Original_003, "voice_208", true);

			m_BuildTopWindow.Open();
		}

		/// <summary>
		/// 建築トップウインドウクローズコールバック.
		/// </summary>
		public void OnCloseBuildTopWindowCallBack()
		{
			// Area opens the area list in build mode. Product, Buff and Have open the build list
			// on that category, and Cancel returns to Main. Any other button leaves the UI as it
			// is.
			switch(m_BuildTopWindow.SelectButton)
			{
			case BuildTopWindow.eButton.Area:
				OpenBuildAreaWindow(false);
				break;

			case BuildTopWindow.eButton.Product:
				{
					m_BuildListWindow.Open(TownBuildList.eCategory.Product);
				}
				break;

			case BuildTopWindow.eButton.Buff:
				{
					m_BuildListWindow.Open(TownBuildList.eCategory.Buff);
				}
				break;

			case BuildTopWindow.eButton.Have:
				{
					m_BuildListWindow.Open(TownBuildList.eCategory.Have);
				}
				break;

			case BuildTopWindow.eButton.Cancel:
				OpenMainGroup();
				break;
			}

		}

		/// <summary>
		/// Select ブロック
		/// </summary>
		public void OpenSelectWindow()
		{
			HideNpc();

			// The selected object is looked up by the managed id in BuildReqData; if none exists,
			// a message is logged and the state stays unchanged.
			UserTownData.BuildObjectData uoData = GameSystem.Inst.UserDataMng.UserTownData.GetBuildObjectDataAtBuildMngID(m_Owner.BuildReqData.m_MngID);
			if(uoData == null)
			{
				Debug.Log("Not Found ObjData  buildPointIdx=" + m_Owner.BuildReqData.m_BuildPoint);
				return;
			}

			// When already in Select, the short-circuit skips ChangeState, so the window is
			// reopened without a transition and without running Select's exit handler.
			if (m_StateController.NowState == (int)eUIState.Select || m_StateController.ChangeState((int)eUIState.Select))
			{
				m_SelectWindow.Open(m_Owner.BuildReqData.m_BuildPoint);

				SetEnableObjInput(true);
			}
		}

		/// <summary>
		/// 選択ウインドウ取得.
		/// </summary>
		/// <returns>The select window.</returns>
		public TownObjSelectWindow GetSelectWindow()
		{
			return m_SelectWindow;
		}

		/// <summary>
		/// Close Select Window.
		/// </summary>
		public void CloseSelectWindow()
		{
			m_SelectWindow.Close();

			SetEnableObjInput(false);
		}

		/// <summary>
		/// タウンオブジェクト選択完了.
		/// </summary>
		public void OnCompleteObjSelectWindow()
		{
		}

		//=========================================================================
		// ステータスウインドウ
		//=========================================================================
		/// <summary>
		/// ステータスウィンドゥを開く
		/// </summary>
		/// <param name="mngID"></param>
		public void OpenInfoWindow(long mngID)
		{
			m_StateWindow.Open(mngID);
		}

		//=========================================================================
		// 確認ウインドウ
		//=========================================================================
		/// <summary>
		/// 設置候補地ウインドウを開く
		/// </summary>
		/// <param name="objID"></param>
		public void OpenBuildWindow(int objID)
		{
			// The confirmation is told whether the town tutorial is active.
			m_ConfirmWindow.SetupBuild(objID, GameSystem.Inst.TutorialMng.IsTownTutorial());
			m_ConfirmWindow.Open();
		}

		/// <summary>
		/// 配置ウィンドウを開く
		/// </summary>
		/// <param name="mngID"></param>
		public void OpenPlacementWindow(long mngID)
		{
			m_ConfirmWindow.SetupPlacement(mngID);
			m_ConfirmWindow.Open();
		}

		/// <summary>
		/// 交換候補地ウインドウを開く
		/// </summary>
		/// <param name="objID"></param>
		public void OpenSwapAreaWindow(int objID)
		{
			m_ConfirmWindow.SetupSwapArea(objID);
			m_ConfirmWindow.Open();
		}

		/// <summary>
		/// レベルアップウィンドゥを開く
		/// </summary>
		/// <param name="mngID"></param>
		public void OpenLevelUpWindow(long mngID)
		{
			m_ConfirmWindow.SetupLevelUp(mngID);
			m_ConfirmWindow.Open();
		}

		/// <summary>
		/// 部下に聞く確認ウインドウ
		/// </summary>
		/// <param name="mngID"></param>
		public void OpenQuick(long mngID)
		{
			m_ConfirmWindow.SetupQuick(mngID);
			m_ConfirmWindow.Open();
		}

		/// <summary>
		/// 売却ウィンドウを開く
		/// </summary>
		/// <param name="mngID"></param>
		public void OpenSell(long mngID)
		{
			m_ConfirmWindow.SetupSell(mngID);
			m_ConfirmWindow.Open();
		}

		/// <summary>
		/// 確認ウィンドウの選択時
		/// </summary>
		public void OnCloseConfirmWindowCallBack()
		{
			// Yes raises the event that matches the confirmation mode, with Build and Placement
			// sharing OnExecuteBuild. Either answer then reopens the select window for the current
			// object.
			if(m_ConfirmWindow.SelectButton == TownObjConfirmWindow.eButton.Yes)
			{
				switch(m_ConfirmWindow.Mode)
				{
				case TownObjConfirmWindow.eMode.Build:
					Action_Ext.Call(OnExecuteBuild);
					break;
				case TownObjConfirmWindow.eMode.Placement:
					Action_Ext.Call(OnExecuteBuild);
					break;
				case TownObjConfirmWindow.eMode.Quick:
					// Quick needs a second YES_NO step whose text is formatted with the
					// ReduceBuildTimeTownFacilityAmount value; OnConfirmQuick handles the answer.
					GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.YES_NO,
						GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownQuickFinalConfirmTitle),
						GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownQuickFinalConfirm, StarDefineDB_Ext.GetValue(GameSystem.Inst.DbMng.StarDefineDB, eStarDefineDB.ReduceBuildTimeTownFacilityAmount)), null, OnConfirmQuick);
					break;
				case TownObjConfirmWindow.eMode.Levelup:
					Action_Ext.Call(OnExecuteLevelUp);
					break;
				case TownObjConfirmWindow.eMode.Sell:
					Action_Ext.Call(OnExecuteSell);
					break;
				case TownObjConfirmWindow.eMode.SwapArea:
					Action_Ext.Call(OnExecuteSwapArea);
					break;
				}

				OpenSelectWindow();
			}
			else
			{
				OpenSelectWindow();
			}
		}

		/// <summary>
		/// Quicks the confirm.
		/// </summary>
		/// <param name="btn">Button.</param>
		private void OnConfirmQuick(int btn)
		{
			// Only button index 0 runs the quick action and refreshes the select window.
			if(btn == 0)
			{
				Action_Ext.Call(OnExecuteQuick);

				// 開いたままの選択窓は短縮前のレベルを示す: 閉じてから開き直す
				m_SelectWindow.Close();
				OpenSelectWindow();
			}
		}

		/// <summary>
		/// 入れ替えウィンドウを開く
		/// </summary>
		/// <param name="mngID"></param>
		/// <param name="targetID"></param>
		public void OpenChangeWindow(long mngID, int targetID)
		{
			m_TownObjChangeWindow.Open(mngID, targetID);
		}

		//=========================================================================
		// 建築ポイント選択ウィンドウ.
		//=========================================================================
		/// <summary>
		/// Open BuildPoint Group.
		/// </summary>
		public void OpenBuildPointGroup()
		{
			// 状態遷移
			m_StateController.ForceChangeState((int)eUIState.BuildPoint);

			// タウンUI側のキャンセルボタン表示
			m_BuildPointGroup.Open();

			// ユーザー入力許可
			SetEnableObjInput(true);

			// 建築ポイント選択可能状態にする
			m_Owner.StartPointSelect();
		}

		/// <summary>
		/// Close BuildPoint Group.
		/// </summary>
		public void CloseBuildPointGroup()
		{
			// Exit handler for both BuildPoint and MovePoint.
			m_BuildPointGroup.Close();
		}

		/// <summary>
		/// 建築・移動ポイント選択キャンセルボタンコールバック.
		/// </summary>
		public void OnClickCancelBuildButtonCallBack()
		{
			// The same cancel button serves both point modes, so the event raised depends on the
			// current state. In any other state nothing happens.
			if(m_StateController.NowState == (int)eUIState.BuildPoint)
			{
				// 建築ポイント選択からメインに遷移
				Action_Ext.Call(OnClickBuildPointCancelButton);
			}
			else if(m_StateController.NowState == (int)eUIState.MovePoint)
			{
				// 移動ポイント選択から選択に遷移
				Action_Ext.Call(OnClickMovePointCancelButton);
			}
		}

		/// <summary>
		/// Open the Move Point Group.
		/// </summary>
		public void OpenMovePointGroup()
		{
			// Unlike OpenBuildPointGroup, which forces BuildPoint, this uses ChangeState and does
			// nothing if the change is refused.
			if (m_StateController.ChangeState((int)eUIState.MovePoint))
			{
				m_BuildPointGroup.Open();

				SetEnableObjInput(true);
			}
		}

		/// <summary>
		/// Opens the build window.
		/// </summary>
		/// <param name="swapMode">If set to <c>true</c> swap mode.</param>
		public void OpenBuildAreaWindow(bool swapMode)
		{
			ShowNpc();
			GameSystem.Inst.VoiceCtrl.Request(eSoundCueSheetDB.Voice_Original_003, "voice_208", true);

			m_ContentAreaWindow.Open(swapMode);
		}

		/// <summary>
		/// 候補地ウインドゥクローズ時
		/// </summary>
		public void OnCloseContentAreaWindowCallBack()
		{
			// Build copies the chosen ids into BuildReqData before the swap or build confirmation
			// opens; Cancel and Back both return to Main.
			if(m_ContentAreaWindow.SelectButton == ContentAreaListWindow.eButton.Build)
			{
				m_Owner.BuildReqData.m_ObjID = m_ContentAreaWindow.SelectObjID;
				m_Owner.BuildReqData.m_MngID = m_ContentAreaWindow.SelectObjMngID;

				if(m_ContentAreaWindow.IsSwapMode)
				{
					OpenSwapAreaWindow(m_ContentAreaWindow.SelectObjID);
				}
				else
				{
					OpenBuildWindow(m_ContentAreaWindow.SelectObjID);
				}
			}
			else if(m_ContentAreaWindow.SelectButton == ContentAreaListWindow.eButton.Cancel)
			{
				OpenMainGroup();
			}
			else if(m_ContentAreaWindow.SelectButton == ContentAreaListWindow.eButton.Back)
			{
				OpenMainGroup();
			}
		}

		/// <summary>
		/// 建築選択ウインドウクローズ時
		/// </summary>
		public void OnCloseBuildSelectWindowCallBack()
		{
			if(m_BuildListWindow.SelectButton == BuildListWindow.eButton.Build || m_BuildListWindow.SelectButton == BuildListWindow.eButton.Placement)
			{
				m_Owner.BuildReqData.m_ObjID = m_BuildListWindow.SelectObjID;
				m_Owner.BuildReqData.m_MngID = m_BuildListWindow.SelectObjMngID;

				// A managed id other than -1 means an existing owned object, so it is placed;
				// otherwise an object id other than -1 starts a new build. For example, managed id
				// 42 opens placement for 42 whatever the object id. Managed id -1 with object id 7
				// opens the build confirmation for 7, and both at -1 returns to Main.
				if(m_Owner.BuildReqData.m_MngID != -1)
				{
					OpenPlacementWindow(m_Owner.BuildReqData.m_MngID);
				}
				else if(m_Owner.BuildReqData.m_ObjID != -1)
				{
					OpenBuildWindow(m_Owner.BuildReqData.m_ObjID);
				}
				else
				{
					OpenMainGroup();
				}
			}
			else if(m_BuildListWindow.SelectButton == BuildListWindow.eButton.Sell)
			{
				m_Owner.BuildReqData.m_ObjID = m_BuildListWindow.SelectObjID;
				m_Owner.BuildReqData.m_MngID = m_BuildListWindow.SelectObjMngID;

				// Selling needs a managed id; with -1 nothing opens.
				if(m_Owner.BuildReqData.m_MngID != -1)
				{
					OpenSell(m_Owner.BuildReqData.m_MngID);
				}
			}
			else if(m_BuildListWindow.SelectButton == BuildListWindow.eButton.Cancel)
			{
				// Cancel and Back both go back to the build top window.
				m_BuildTopWindow.Open();
			}
			else if(m_BuildListWindow.SelectButton == BuildListWindow.eButton.Back)
			{
				m_BuildTopWindow.Open();
			}
		}

		// 倉庫送り
		private void OnConfirmStore(int btn)
		{
			if(btn == 0)
			{
				Action_Ext.Call(OnExecuteStore);
			}
		}

		//=========================================================================
		// 街効果ウインドウ
		//=========================================================================
		/// <summary>
		/// 街効果.
		/// </summary>
		public void OnClickTownBufButtonCallBack()
		{
			// 入力抑止
			SetEnableObjInput(false);
			// Object input and the main group's input are both blocked while the buff window is
			// open; closing it leads to OpenMainGroup.
			m_MainGroup.SetEnableInput(false);

			m_TownBufWindow.Open();
		}

		/// <summary>
		/// 町効果ウィンドゥ閉じた時のコールバック.
		/// </summary>
		public void OnCloseTownBufWindowCallBack()
		{
			OpenMainGroup();
		}

		//=========================================================================
		// スケジューラ
		//=========================================================================

		/// <summary>
		/// スケジュールボタンコールバック.
		/// </summary>
		public void OnClickScheduleButtonCallBack()
		{
			// 入力抑止
			SetEnableObjInput(false);
			m_MainGroup.SetEnableInput(false);

			OpenScheduleWindow(0, GameSystem.Inst.UserDataMng.UserFieldChara.GetRoomInCharaManageID());
		}

		/// <summary>
		/// スケジュールウィンドウ開く.
		/// @Main UIブロック
		/// </summary>
		/// <param name="roomIdx">ルームインデックス.</param>
		/// <param name="liveCharaMngID">指定編成キャラのマネージＩＤ リストに含めること.</param>
		public void OpenScheduleWindow(int roomIdx, long[] liveCharaMngID)
		{
			// The main group closes and object input stays off while the schedule is shown;
			// OnCloseScheduleCallBack later returns to Main.
			m_MainGroup.Close();

			m_ScheduleWindow.Open(roomIdx, liveCharaMngID);
			SetEnableObjInput(false);
		}

		/// <summary>
		/// スケジューラでメンバー変更.
		/// </summary>
		public void OnDecideLiveMember()
		{
			// Forwards the scheduler's current live character ids to OnDecideLiveCharas listeners.
			Action_Ext.Call(OnDecideLiveCharas, m_ScheduleWindow.LiveCharaMngIDs);
		}

		/// <summary>
		/// ScheduleWindowを閉じた時.
		/// </summary>
		public void OnCloseScheduleCallBack()
		{
			// Only a MemberIdx of -1 counts as leaving the scheduler: OnClosedScheduleWindow is
			// raised and Main reopened. Any other value leaves the UI as it is.
			if(m_ScheduleWindow.MemberIdx == -1)
			{
				Action_Ext.Call(OnClosedScheduleWindow);

				OpenMainGroup();
			}
		}

		//=========================================================================
		// Window
		//=========================================================================
		/// <summary>
		/// つぶやきウィンドウを閉じた時.
		/// </summary>
		public void OnCloseTweetWindowCallBack()
		{
			// Listeners are told before the menu returns to Main.
			OnClosedTweetWindow.Invoke();

			OpenMainGroup();
		}

		/// <summary>
		/// ツイート再生.
		/// </summary>
		/// <param name="charaMngID">Chara mng I.</param>
		/// <param name="tweetID">Tweet I.</param>
		public void OpenCharaTweetSpecial(long charaMngID, int tweetID
		, List<TownPartsGetItem> popupList)
		{
			// Each popup's update is paused and the popup is held until OnCompleteTweet; a null
			// list just plays the tweet.
			if( popupList != null) {
				for (int i = 0; i < popupList.Count; ++i) {
					popupList[i].IsEnableUpdate = false;
					m_HoldPopupList.Add( popupList[i] );
				}
			}
			m_SpecialTweet.Play( charaMngID, tweetID );
		}

		public void OnCompleteTweet()
		{
			// Every held popup resumes updating.
			for (int i = 0; i < m_HoldPopupList.Count; ++i) {
				m_HoldPopupList[i].IsEnableUpdate = true;
			}
		}

		/// <summary>
		/// ツイートウインドウ.
		/// </summary>
		public void OnCloseTweetWindowSpecialCallBack()
		{
			OnClosedTweetWindow.Invoke();

			OpenMainGroup();
		}

		/// <summary>
		/// 戻るボタンコールバック.
		/// </summary>
		public void OnClickBackButtonCallBack()
		{
			// 建築トップから戻る
			m_BuildTopWindow.OnCancelButtonCallBack();

			// 建築選択から戻る
			m_BuildListWindow.OnBackButtonCallBack();
		
			// エリア選択から戻る
			m_ContentAreaWindow.OnBackButtonCallBack();

			// 街パラメータから戻る
			m_TownBufWindow.OnCancelButtonCallBack();
		}

		/// <summary>
		/// NPCを表示する
		/// </summary>
		public void ShowNpc()
		{
			// Apply picks the building NPC; Update plays it in only once IsDoneLoad reports the
			// illustration ready.
			m_Npc.Apply(NpcIllust.eNpc.Build);
			m_IsShowNpc = true;
		}

		/// <summary>
		/// NPCを非表示にする
		/// </summary>
		public void HideNpc()
		{
			// Only the flag changes here; Update plays the NPC out once it is fully shown.
			m_IsShowNpc = false;
		}

		/// <summary>
		/// 配置演出完了.
		/// </summary>
		/// <param name="manageID">Manage I.</param>
		public void OnAddBuildComEnd(long manageID)
		{
			// After a placement effect ends, the owner's tutorial step is refreshed.
			m_Owner.RefreshTutorialStep();
		}
	}
}
