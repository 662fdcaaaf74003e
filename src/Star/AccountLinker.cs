/*
 * Runs account linking as a per-frame state machine on a globally registered component.
 * SetAcountLinkData and BuildUpAcountLinkPlayer set the result to Access and enable the component.
 * Update then makes sure the account controller exists and polls until it reports Online or
 * Offline. On Online it sends a link-set or link-move request and stays in ComCheck until the
 * network callback sets the result and moves to End. End becomes Non on the next frame, and Non
 * disables the component. Callers poll GetState, and every static entry looks up the instance that
 * CheckCreate registers.
 */
using Galvitia;
using UnityEngine;

namespace Star {
	public class AccountLinker : MonoBehaviour {
		public enum eResult {
			Access,       // 結果待ち

			Success,
			LogInError,
			ComError,
		}

		private enum eStep {
			Non,        // 無処理
			CheckLogIn, // ログイン
			LinkSet,    // リンクセット
			ComCheck,   // 通信チェック

			End,        // 終了
			MovePlayerLogIn, // 引き継ぎ時のログイン

			LinkMoveCom, // 引き継ぎコマンド通信

			AutoDestory, // 自動消滅予約
		}

		/// <summary>
		/// Access while work is in progress, then Success, LogInError or ComError. Read through
		/// GetState.
		/// </summary>
		private eResult m_ActiveResult;
		private eStep m_Step;
		/// <summary>
		/// UUID sent with the link-move request, kept so it is saved only if the server accepts it.
		/// </summary>
		private string m_WorkUUID;

		//! チェックしてインスタンスの生成.
		public static void CheckCreate()
		{
			CGlobalInstance.CreateInstance();

			CGlobalInstance.EntryClass<AccountLinker>();
		}

		//! 自動消滅予約する.
		public static void SetAutoDestroy()
		{
			var my = CGlobalInstance.GetClass<AccountLinker>();
			// Update destroys the component the next time it runs in this step.
			my.m_Step = eStep.AutoDestory;
		}

		private string CreateUserAccountID()
		{
			// Joins the CRC32 of the user name and the user ID with an underscore. Both requests
			// send an ID built this way.
			var accountId = string.Format( "{0}_{1}", CRC32.Calc( IAcountController.GetUserName() ), IAcountController.GetUserID() );
			return accountId;
		}

		//! アカウントリンク状態.
		public static void SetAcountLinkData()
		{
			var my = CGlobalInstance.GetClass<AccountLinker>();

			my.m_ActiveResult = eResult.Access;
			my.m_Step = eStep.CheckLogIn;
			// Re-enabling is needed because the Non step disables the component.
			my.enabled = true;
		}

		//! アカウントの引き継ぎにより、データ入れ替え状態.
		public static void BuildUpAcountLinkPlayer()
		{
			var my = CGlobalInstance.GetClass<AccountLinker>();

			my.m_ActiveResult = eResult.Access;
			my.m_Step = eStep.MovePlayerLogIn;
			my.enabled = true;
		}

		//! 更新.
		private void Update()
		{
			switch( this.m_Step )
			{
				case eStep.Non:
					this.enabled = false;
					break;

				case eStep.CheckLogIn:
					if( IAcountController.IsSetup() == false )
					{
						IAcountController.Create();
					}
					// Callbacks are reset before the next step starts polling the controller's
					// state.
					this.m_Step = eStep.LinkSet;
					IAcountController.ResetCallback();
					break;

				case eStep.LinkSet:
					if( true )
					{
						var work = IAcountController.GetState();
						Debug.Log( "Link LogIn Check : " + work );
						// Any state other than Online or Offline keeps this step, so it polls
						// again next frame.
						if( work == IAcountController.eState.Online )
						{
							// 紐付け実行.
							this.m_Step = eStep.ComCheck;
							this.SendPlayerLinkCom();
						} else if( work == IAcountController.eState.Offline )
						{
							// 失敗.
							this.m_Step = eStep.End;
							this.m_ActiveResult = eResult.LogInError;
						}
					}
					break;

				// Stays here until CallbackUserLinkSet or CallbackUserLinkMove moves it to End.
				case eStep.ComCheck:
					// 通信完了待ち  
					break;

				case eStep.MovePlayerLogIn: // ログインのみ 外部からのチェック待ち.
					if( IAcountController.IsSetup() == false )
					{
						IAcountController.Create();
					}
					this.m_Step = eStep.LinkMoveCom;
					IAcountController.ResetCallback();
					break;

				case eStep.LinkMoveCom:
					if( true )
					{
						var work = IAcountController.GetState();
						Debug.Log( "LinkMove LogIn Check : " + work );
						if( work == IAcountController.eState.Online )
						{
							// 移動実行.
							this.m_Step = eStep.ComCheck;
							this.SendLinkMoveCom();
						} else
							if( work == IAcountController.eState.Offline )
						{
							// 失敗.
							this.m_Step = eStep.End;
							this.m_ActiveResult = eResult.LogInError;
						}
					}
					break;

				case eStep.End:
					// The result is kept after End. Only a new start resets it to Access.
					this.m_Step = eStep.Non;
					break;


				case eStep.AutoDestory:
					// Destroy(this) removes only this component, not its GameObject.
					Destroy( this );
					break;
			}
		}

		private void SendPlayerLinkCom()
		{
			var param = new PlayerRequestTypes.Set();
			param.name = GameSystem.Inst.UserDataMng.UserData.Name;
			param.comment = GameSystem.Inst.UserDataMng.UserData.Comment;
			param.linkId = this.CreateUserAccountID();
			var mwwwParam = PlayerRequest.Set( param, this.CallbackUserLinkSet );
			NetworkQueueManager.Request( mwwwParam );;
			Debug.Log( "Link Set : " + param.linkId );

			GameSystem.Inst.ConnectingIcon.Open();
		}

		private void CallbackUserLinkSet( MeigewwwParam wwwParam )
		{
			var res = PlayerResponse.Set( wwwParam );
			// A null response counts as a communication error and shows no error window.
			if( res == null )
			{
				Debug.Log( "AccountLinker.CallbackUserLinkSet invalid error" );
				this.m_ActiveResult = eResult.ComError;
				this.m_Step = eStep.End;
				return;
			}

			WWWTypes.ResultCode code = res.GetResult();
			switch( code )
			{
				case WWWTypes.ResultCode.SUCCESS:
					// 成功.
					this.m_ActiveResult = eResult.Success;
					this.m_Step = eStep.End;
					Debug.Log( "AccountLinker.CallbackUserLinkSet Success" );
					break;

				default: // エラー
					// Any non-success code shows an OK dialog with that code's message.
					APIUtility.ShowErrorWindowOk( code.ToMessageString(), null );
					this.m_ActiveResult = eResult.ComError;
					this.m_Step = eStep.End;
					Debug.Log( "AccountLinker.CallbackUserLinkSet ComError" );
					break;
			}
		}

		private void SendLinkMoveCom()
		{
			var param = new PlayerRequestTypes.Linkmoveset();
			param.linkId = this.CreateUserAccountID();
			// Kept in m_WorkUUID as well, because the response handler saves it.
			param.uuid = this.m_WorkUUID = APIUtility.GenerateUUID();
			param.platform = Platform.Get();
			var mwwwParam = PlayerRequest.Linkmoveset( param, this.CallbackUserLinkMove );
			NetworkQueueManager.Request( mwwwParam );
			Debug.Log( "Link Move " + param.linkId + " : " + param.uuid );

			GameSystem.Inst.ConnectingIcon.Open();
		}

		private void CallbackUserLinkMove( MeigewwwParam wwwParam )
		{
			var res = PlayerResponse.Linkmoveset( wwwParam );
			if( res == null )
			{
				Debug.Log( "AccountLinker.CallbackUserLinkMove invalid error" );
				this.m_ActiveResult = eResult.ComError;
				this.m_Step = eStep.End;
				return;
			}
			WWWTypes.ResultCode code = res.GetResult();
			switch( code )
			{
				case WWWTypes.ResultCode.SUCCESS:
					// 成功.
					AccessSaveData.Inst.UUID = this.m_WorkUUID;
					AccessSaveData.Inst.AccessToken = res.accessToken;
					AccessSaveData.Inst.Save();

					this.m_ActiveResult = eResult.Success;
					this.m_Step = eStep.End;
					Debug.Log( "AccountLinker.CallbackUserLinkMove invalid Success" );
					break;

				default: // エラー
					APIUtility.ShowErrorWindowOk( code.ToMessageString(), null );
					this.m_ActiveResult = eResult.ComError;
					this.m_Step = eStep.End;
					Debug.Log( "AccountLinker.CallbackUserLinkMove invalid ComError" );
					break;
			}
		}

		/*! アカウントリンクの状態を取得.
		 * @return	リンク中の状態.
		 */
		public static AccountLinker.eResult GetState()
		{
			// Relies on the instance already being registered through CheckCreate.
			var my = CGlobalInstance.GetClass<AccountLinker>();
			return my.m_ActiveResult;
		}
	}   // class AccountLinker
}   // namespace Star
