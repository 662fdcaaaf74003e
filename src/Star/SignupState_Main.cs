/*
 * Runs the sign-up screen as a step machine that advances once per OnStateUpdate call. It waits
 * for the game system, starts the town BGM, loads the quest background and fades in, then idles in
 * Main until the decide button fires. The button handler and the server callbacks only set m_Step,
 * and the next update does the work for that step. A successful sign-up chains login, full player
 * data, quest and chapter data and mission preparation, then opens the loading screen and switches
 * scene. Every error shows a window and drops back to Main so the player can decide again.
 */
using System;

using UnityEngine;

using Star.UI.BackGround;
using Galvitia;

namespace Star
{
	/// <summary>
	/// ユーザー名設定のメインステート
	/// </summary>
	public class SignupState_Main : SignupState
	{
		/// <summary>
		/// None (-1) is the value before OnStateEnter and after the scene transition has started;
		/// no case in the update matches it, so nothing runs then.
		/// </summary>
		enum eStep
		{
			None = -1,

			First = 0,

			WaitLoadBG,							// BG読み込み待ち
			FadeIn_Wait,						// フェードイン待ち
			Main,								//　メイン操作

			QuestGetAll,						// クエスト進捗などすべての情報を受け取る
			QuestGetAll_Wait,					// クエスト進捗などすべての情報を受け取る待ち
			Mission,							// ミッション.
			Mission_Wait,						// ミッション.

			TransitNextScene,					// 次のシーンへ.
			TransitNextScene_Wait,				// 次のシーンへ.
		}

		private eStep m_Step = eStep.None;
		
		//=================================================================================
		// PUBLIC FUNCTIONS.
		//=================================================================================
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SignupState_Main(SignupMain owner) : base(owner)
		{
		
		}
		
		/// <summary>
		/// このステートのIDを取得
		/// </summary>
		public override int GetStateID()
		{
			return 0;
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
			// Each call does at most one step's work and always returns -1; this screen is left
			// through the scene load in TransitNextScene_Wait, not through a returned state ID.
			switch(this.m_Step)
			{
				case eStep.First:
					{
						// Nothing starts until GameSystem exists and reports available, so First
						// is retried on every update until then.
						if (GameSystem.Inst == null || GameSystem.Inst.IsAvailable() == false)
						{
							break;
						}			

						// BGM再生開始.
						eSoundBgmListDB townBgmID = TownUtility.GetTownBgmID();
						// PlayBGM is skipped when the same track is already playing, so music
						// carried over from an earlier scene does not restart.
						if (!GameSystem.Inst.SoundMng.IsPlayingBGM(townBgmID))
						{
							GameSystem.Inst.SoundMng.PlayBGM(townBgmID);
						}
						
						// The decide handler is hooked only here, so the button does nothing
						// before the game system is ready.
						this.m_Owner.SignupUI.OnClickDecide += this.OnClickDecide;

						// クエスト用背景.
						GameSystem.Inst.BackGroundManager.Open(UIBackGroundManager.eBackGroundOrderID.Low, UIBackGroundManager.eBackGroundID.Quest, false);

						this.m_Step = eStep.WaitLoadBG;
					}
					break;

				case eStep.WaitLoadBG:
					{
						// 背景読み込み待ち.
						if( GameSystem.Inst.BackGroundManager.IsLoadingAny() == false ){

							// ローディング非表示.
							GameSystem.Inst.LoadingUI.Close();

							this.m_Step = eStep.FadeIn_Wait;
						}
					}break;

				case eStep.FadeIn_Wait:
					{
						// Waits for the loading UI close started in WaitLoadBG to finish before
						// the characters play their entrance.
						if (GameSystem.Inst.LoadingUI.IsComplete() == false)
						{
							break;
						}

						// キャラ入場
						this.m_Owner.SignupUI.PlayIn();

						this.m_Step = eStep.Main;
					}
					break;

				// Main does no work; it waits for OnClickDecide, and every error callback sends
				// the machine back here.
				case eStep.Main:
					{

					}
					break;

				case eStep.QuestGetAll:
					{
						// 選択しているストーリー情報取得
						GameSystem.Inst.QuestMng.Request_QuestGetAll(this.OnResponse_QuestGetAll, true);
						// The quest request is sent once, and QuestGetAll_Wait sits idle until
						// OnResponse_QuestChapterGetAll moves on to Mission.
						this.m_Step = eStep.QuestGetAll_Wait;
					}
					break;

				case eStep.QuestGetAll_Wait:
					{

					}break;

				case eStep.Mission:
					{
						GameSystem.Inst.MissionMng.Prepare();
						this.m_Step = eStep.Mission_Wait;
					}
					break;

				case eStep.Mission_Wait:
					{
						if(GameSystem.Inst.MissionMng.IsDonePrepare() == false) break;
						this.m_Step = eStep.TransitNextScene;
					}
					break;

				case eStep.TransitNextScene:
					{
						GameSystem.Inst.LoadingUI.Open();
						this.m_Step = eStep.TransitNextScene_Wait;
					}
					break;

				case eStep.TransitNextScene_Wait:
					{
						if(!GameSystem.Inst.LoadingUI.IsComplete())
						{
							break;
						}

						GameSystem.Inst.BackGroundManager.Close(UIBackGroundManager.eBackGroundOrderID.Low);

						this.m_Step = eStep.None;

						// Example: a tutorial sequence of SignupComplete_NextIsPresentGet sends
						// the new player to the Present scene; any other value goes to Town.
						if (GameSystem.Inst.TutorialMng.GetTutoarialSeq() == eTutorialSeq.SignupComplete_NextIsPresentGet)
						{
							SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Present);
						}
						else
						{
							SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Town);
						}
					}
					break;

			}
			
			return -1;
		}

		//決定ボタン.
		private void OnClickDecide()
		{
			// Sends the typed user name with an empty second argument. m_Step stays in Main while
			// the request is out, and Main does no work.
			GameSystem.Inst.LoginManager.Request_Signup
			(
				m_Owner.SignupUI.UserName,
				string.Empty,
				this.OnResponse_Signup
			);
		}
		
		private void OnResponse_Signup(MeigewwwParam wwwParam, PlayerResponseTypes.Signup param)
		{
			// A null response returns without changing m_Step.
			if(param == null) return;

			WWWTypes.ResultCode result = param.GetResult();

			switch(result)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						// Login gets two callbacks: OnResponse_Login only handles errors, and
						// OnResponse_GetAll advances the steps once the player data arrives.
						GameSystem.Inst.LoginManager.Request_Login
						(
							this.OnResponse_Login,
							this.OnResponse_GetAll
						);
					}
					break;

				case WWWTypes.ResultCode.NG_WORD:
					{
						Star.APIUtility.ShowErrorWindowOk
						(
							GameSystem.Inst.DbMng.GetTextMessage( eText_MessageDB.NgWordError ),
							result.ToMessageString(),
							null
						);
						// The name is cleared so the player must enter a new one before deciding
						// again.
						this.m_Owner.SignupUI.UserName = String.Empty;
						this.m_Step = eStep.Main;
					}
					break;
				// An existing player and every unlisted result code share the same error window
				// and the return to Main.
				case WWWTypes.ResultCode.PLAYER_ALREADY_EXISTS:
				default:
					{
						Star.APIUtility.ShowErrorWindowTitle(wwwParam, result.ToMessageString());
						this.m_Step = eStep.Main;
					}
					break;
			}
		}
		
		private void OnResponse_Login(MeigewwwParam wwwParam, PlayerResponseTypes.Login param)
		{
			if(param == null) return;

			WWWTypes.ResultCode result = param.GetResult();

			switch(result)
			{
				// Success does nothing here because the GetAll callback passed to Request_Login
				// continues the flow.
				case WWWTypes.ResultCode.SUCCESS:
					{
						//引き続きGetAll
					}
					break;
				case WWWTypes.ResultCode.PLAYER_NOT_FOUND:
					{
						Star.APIUtility.ShowErrorWindowTitle(wwwParam, result.ToMessageString());
						this.m_Step = eStep.Main;
					}
					break;
				default:
					{
						APIUtility.ShowErrorWindowTitle(wwwParam, result.ToMessageString());
						this.m_Step = eStep.Main;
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
						Star.APIUtility.ShowErrorWindowTitle(wwwParam, result.ToMessageString());
						this.m_Step = eStep.Main;
						return;
					}
			}

			// Reached only on SUCCESS; the update loop then sends the quest request.
			this.m_Step = eStep.QuestGetAll;
		}

		private void OnResponse_QuestGetAll()
		{
			// The chapter request is sent only after the quest response, so the two loads run one
			// after the other.
			GameSystem.Inst.QuestMng.Request_QuestChapterGetAll(this.OnResponse_QuestChapterGetAll, true);
		}

		private void OnResponse_QuestChapterGetAll()
		{
			this.m_Step = eStep.Mission;
		}
	}
}
