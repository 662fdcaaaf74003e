/*
 * Runs the title menu as a step machine. It hooks the UI buttons, prepares the title BGM, starts
 * it with a white fade, then waits in Title_Wait for input. Game start does one of three things:
 * asks for the agreement, goes straight to the scene change when sign-up is needed, or runs the
 * chain of login, player data, quest and chapter data, missions and store restore. Reset, account
 * move and cache clear each end in a confirm window that sets m_IsRequestReturnTitle, so the final
 * transition reloads the title. Handlers and callbacks only set m_Step, and OnStateUpdate acts on
 * it.
 */
using UnityEngine;

using Galvitia;
using Star.UI;

namespace Star
{
	/// <summary>
	/// タイトルの状態 : タイトルメニュー.
	/// </summary>
	public class TitleState_Title : TitleState
	{
		enum eStep
		{
			None = -1,

			First = 0,

			Prepare_Wait,

			Title_Wait,

			Agreement,
			Agreement_Wait,

			Login,
			Login_Wait,

			QuestGetAll,
			QuestGetAll_Wait,

			Mission,
			Mission_Wait,

			Restore,
			Restore_Wait,

			TransitNextScene,
			TransitNextScene_Wait,
		}

		/// <summary>
		/// Set only by OnClosedConfirm; once the loading screen has finished it selects ReturnTitle
		/// instead of the Download scene.
		/// </summary>
		private bool m_IsRequestReturnTitle = false;

		// 初期化時に読み込みが必要なアセットの準備.
		private bool m_IsPreparedBgm = false;

		private eStep m_Step = eStep.None;

		//=================================================================================
		// PUBLIC FUNCTIONS.
		//=================================================================================
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TitleState_Title(TitleMain owner) : base(owner)
		{
		
		}
		
		/// <summary>
		/// このステートのIDを取得
		/// </summary>
		public override int GetStateID()
		{
			return TitleMain.STATE_TITLE;
		}
		
		/// <summary>
		/// ステート開始時のコールバック
		/// </summary>
		public override void OnStateEnter()
		{
			this.m_Step = eStep.First;
		}
		
		/// <summary>
		/// ステート終了時のコールバック
		/// </summary>
		public override void OnStateExit()
		{
		
		}

		/// <summary>
		/// 破棄のタイミングで呼ばれるコールバック
		/// </summary>
		public override void OnDispose()
		{
			
		}

		/// <summary>
		/// ステート毎の更新
		/// </summary>
		public override int OnStateUpdate()
		{
			switch(this.m_Step)
			{
				case eStep.First:
					{
						// The five UI handlers are added when First runs, which OnStateEnter
						// starts.
						this.m_Owner.TitleUI.OnClickGameStartButton += this.OnClickGameStartButton;
						this.m_Owner.TitleUI.OnClickPlayerResetButton += OnClickPlayerResetButton;
						this.m_Owner.TitleUI.OnClickPlayerMoveButton += OnClickPlayerMoveButton;
						this.m_Owner.TitleUI.OnClickCacheClearButton += OnClickCacheClearButton;
						this.m_Owner.TitleUI.OnSuccessPlayerMoveCallback += OnPlayerMoveCallback;
						
						//  画面準備のアセットを読み込む.
						this.m_IsPreparedBgm = GameSystem.Inst.SoundMng.PrepareBGM(eSoundBgmListDB.BGM_TITLE);

						this.m_Step = eStep.Prepare_Wait;
					}
					break;

				case eStep.Prepare_Wait:
					{
						// 全てのロードが完了するまで待機.
						if( this.m_IsPreparedBgm )
						{
							// The BGM wait applies only when PrepareBGM returned true; a false
							// result goes straight to the fade-in.
							if( GameSystem.Inst.SoundMng.IsCompletePrepareBGM() == false ){ break; }
						}
						
						// フェード演出.
						this.m_Owner.TitleUI.PlayIn();
						GameSystem.Inst.FadeMng.FadeIn(Color.white);

						// BGM再生開始.
						GameSystem.Inst.SoundMng.ResumeBGM();

						this.m_Step = eStep.Title_Wait;
					}
					break;

				// The idle menu step: each update shows the buttons again and checks the Android
				// back key, and every error path below returns here.
				case eStep.Title_Wait:
					{
						// ボタン表示開始.
						this.m_Owner.TitleUI.SetGoToNextSheetActive(true);

						// Android バックキー：アプリ終了確認.
						this.UpdateAndroidBackKey();

					}
					break;

				// 秘密保持契約書.
				case eStep.Agreement:
					{
						// The step changes to Agreement_Wait before the window opens, so the
						// update loop opens it only once.
						this.m_Step = eStep.Agreement_Wait;
						this.m_Owner.TitleUI.OpenAgreement(this.OnCloseAgreement);
					}break;

				case eStep.Agreement_Wait:
					{

					}break;

				// ログイン.
				case eStep.Login:
					{
						GameSystem.Inst.LoginManager.Request_Login
						(
							this.OnResponse_Login,
							this.OnResponse_GetAll
						);
						this.m_Step = eStep.Login_Wait;
					}
					break;

				// Idle; OnResponse_GetAll moves on to QuestGetAll or back to Title_Wait.
				case eStep.Login_Wait:
					{

					}
					break;

				case eStep.QuestGetAll:
					{
						// 選択しているストーリー情報取得
						GameSystem.Inst.QuestMng.Request_QuestGetAll(this.OnResponse_QuestGetAll,true);
						this.m_Step = eStep.QuestGetAll_Wait;
					}
					break;

				case eStep.QuestGetAll_Wait:
					{

					}break;

				case eStep.Mission:
					{
						// ミッションのステータ情報を全取得.
						// ここで取得している情報はオフライン動作時に必要.
						GameSystem.Inst.MissionMng.Prepare();
						this.m_Step = eStep.Mission_Wait;
					}
					break;

				case eStep.Mission_Wait:
					{
						// ミッションステータのオフライン動作時の取得が完了するまで待つ.
						if(GameSystem.Inst.MissionMng.IsDonePrepare() == false)
						{
							break;
						}

						this.m_Step = eStep.Restore;
					}break;

				case eStep.Restore:
					{
						// StoreManager初期化(＆リストア)
						GameSystem.Inst.StoreMng.Request_InitializeProducts(this.OnCompleteInitProducts);

						this.m_Step = eStep.Restore_Wait;
					}break;

				// Idle until the store calls OnCompleteInitProducts.
				case eStep.Restore_Wait:
					{

					}break;

				// The loading screen opens only if it is not already overlaying, so a screen that
				// is already shown is not opened twice.
				case eStep.TransitNextScene:
					{
						// ローディング表示開始.
						if( GameSystem.Inst.LoadingUI.IsOverlay() == false )
						{
							GameSystem.Inst.LoadingUI.Open();
						}
						
						this.m_Step = eStep.TransitNextScene_Wait;
					}
					break;

				case eStep.TransitNextScene_Wait:
					{
						// ローディング表示完全終了待ち.
						if (GameSystem.Inst.LoadingUI.IsComplete() == false)
						{
							break;
						}

						this.m_Step = eStep.None;

						// Example: after a cache clear m_IsRequestReturnTitle is true and the
						// title reloads; after a normal login chain it is false and the Download
						// scene loads.
						if(this.m_IsRequestReturnTitle)
						{
							APIUtility.ReturnTitle(true);
						}
						else
						{
							// ゲームへ.
							SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Download);
						}
					}
					break;
			}
			
			return -1;
		}

		// ゲーム開始ボタン.
		public void OnClickGameStartButton()
		{
			LocalSaveData localSaveData = LocalSaveData.Inst;

			// ローカルデータの秘密保持契約を結んでいるか?.
			bool isNeedContract = false;
			// The agreement is needed only when sign-up is needed, save data exists and Agreement
			// is still false. With no save data, sign-up goes straight to the scene change.
			if(APIUtility.IsNeedSignup() && localSaveData != null)
			{
				if(localSaveData.Agreement == false)
				{
					isNeedContract = true;
				}
			}

			// 次の処理へ進む.
			if(isNeedContract)
			{
				this.m_Step = eStep.Agreement;
			}
			else if( APIUtility.IsNeedSignup() )
			{
				// A player who still needs to sign up skips login and goes straight to the scene
				// change.
				this.TransitNextSceneStart();
			}
			else
			{
				this.m_Step = eStep.Login;
			}
		}

		// 秘密保持契約書を閉じた.
		public void OnCloseAgreement( bool isYes )
		{
			// Accepting stores Agreement in the local save data, when it exists, before leaving;
			// declining returns to the menu.
			if (isYes )
			{
				LocalSaveData localSaveData = LocalSaveData.Inst;
				if(localSaveData != null)
				{
					localSaveData.Agreement = true;
					localSaveData.Save();
				}
				
				this.TransitNextSceneStart();
			}
			else
			{
				this.m_Step = eStep.Title_Wait;
			}
		}
		
		private void OnResponse_Login(MeigewwwParam wwwParam, PlayerResponseTypes.Login param)
		{
			if(param == null) return;

			WWWTypes.ResultCode result = param.GetResult();

			switch(result)
			{
				// Success waits for OnResponse_GetAll, the second callback given to Request_Login.
				case WWWTypes.ResultCode.SUCCESS:
					{
						//引き続きGetAll
					}
					break;
				case WWWTypes.ResultCode.PLAYER_NOT_FOUND:
					{
						APIUtility.ShowErrorWindowOk(result.ToMessageString(), null);
						this.m_Step = eStep.Title_Wait;
					}
					break;
				case WWWTypes.ResultCode.UUID_NOT_FOUND:
					{
						APIUtility.ShowErrorWindowOk("引き継ぎが行われました。", result.ToMessageString(), null);
						this.m_Step = eStep.Title_Wait;
					}
					break;
				default:
					{
						APIUtility.ShowErrorWindowOk(result.ToMessageString(), null);
						this.m_Step = eStep.Title_Wait;
					}
					break;
			}
		}
		
		private void OnResponse_GetAll(MeigewwwParam wwwParam, PlayerResponseTypes.Getall param)
		{
			if(param == null) return;

			WWWTypes.ResultCode result = param.GetResult();

			switch(result)
			{
				case WWWTypes.ResultCode.SUCCESS:
					break;
				default:
					{
						APIUtility.ShowErrorWindowTitle(wwwParam, result.ToMessageString());
						this.m_Step = eStep.Title_Wait;
						return;
					}
			}

			// Reached only on SUCCESS; it starts the quest, chapter, mission and restore chain.
			this.m_Step = eStep.QuestGetAll;
		}

		private void OnResponse_QuestGetAll()
		{
			// 他のクエストデータも受け取る.
			GameSystem.Inst.QuestMng.Request_QuestChapterGetAll(this.OnResponse_QuestChapterGetAll, true);
		}

		private void OnResponse_QuestChapterGetAll()
		{
			this.m_Step = eStep.Mission;
		}

		/// <summary>
		/// The store restore is the last link in the login chain before the scene change.
		/// </summary>
		private void OnCompleteInitProducts()
		{
			// ゲームスタートへ.
			this.TransitNextSceneStart();
		}

		private void OnClickPlayerResetButton()
		{
			GameSystem.Inst.LoginManager.Request_PlayerReset(this.OnResponse_PlayerReset);
		}
		
		private void OnResponse_PlayerReset(MeigewwwParam wwwParam, PlayerResponseTypes.Reset param)
		{
			if(param == null) return;
			
			WWWTypes.ResultCode result = param.GetResult();
			
			switch(result)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						// Closing the success window calls OnClosedConfirm, which reloads the
						// title.
						GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.PlayerResetTitle, eText_MessageDB.PlayerReset, this.OnClosedConfirm);
					}
					break;
				default:
					{
						Star.APIUtility.ShowErrorWindowOk(result.ToMessageString(), null);
						this.m_Step = eStep.Title_Wait;
					}
					break;
			}
		}

		private void OnClickPlayerMoveButton(string moveCode, string moveCodePassward)
		{
			GameSystem.Inst.LoginManager.Request_PlayerMoveSet(moveCode, moveCodePassward, this.OnResponse_PlayerMoveSet);
		}

		private void OnResponse_PlayerMoveSet( string errorMessage )
		{
			// A null or empty error message means the move succeeded.
			if( string.IsNullOrEmpty(errorMessage) )
			{
				OnPlayerMoveCallback();
			}
			else
			{
				Star.APIUtility.ShowErrorWindowOk
				(
					GameSystem.Inst.DbMng.GetTextMessage( eText_MessageDB.PlayerMoveErrTitle ),
					errorMessage,
					null
				);
				this.m_Step = eStep.Title_Wait;
			}
		}

		private void OnPlayerMoveCallback()
		{
			GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.PlayerMoveTitle, eText_MessageDB.PlayerMove, this.OnClosedConfirm);
		}

		private void OnClickCacheClearButton()
		{
			// Both caches are cleared before the confirm window opens, and closing the window
			// reloads the title.
			GalvitiaResourceManager.AssetbundleCleanCache();
			GameSystem.Inst.CRIFileInstaller.CleanCache();

			GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.PlayerCacheClearTitle, eText_MessageDB.PlayerCacheClear, this.OnClosedConfirm);
		}

		private void OnClosedConfirm(int answer)
		{
			// Called with any answer from the OK windows; the answer value is not used.
			this.m_IsRequestReturnTitle = true;
			this.TransitNextSceneStart();
		}

		private void TransitNextSceneStart()
		{
			this.m_Step = eStep.TransitNextScene;
		}
		
		// Android バックキーアプリ終了確認.
		private void UpdateAndroidBackKey()
		{
			if( UIUtility.GetInputAndroidBackKey( this.m_Owner.TitleUI.GetCacheClearButton() ) )
			{
				GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.YES_NO, eText_MessageDB.AppQuitConfirmTitle, eText_MessageDB.AppQuitConfirmMessage, OnConfirmAppQuit);
			}
		}
		
		/// <summary>
		/// Answer 0 means yes; any other answer leaves the app running.
		/// </summary>
		private void OnConfirmAppQuit(int answer)
		{
			// 0 : はい.
			if( answer == 0 )
			{
				Application.Quit();
			}
		}
	}
}
