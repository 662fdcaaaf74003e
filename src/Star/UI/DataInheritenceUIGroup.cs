/*
 * Runs the data transfer flow as a state machine over eMode and switches the group's current
 * window between the method selection window and the ID and password window. Open sets up the
 * selection window, wires its three buttons back to this class and enters Open mode. Update then
 * waits for the selection window's animation to end and settles in MainSelect. The platform path
 * goes through a confirmation dialog, a wait that polls AccountLinker each frame, and a result
 * step, while the ID path only swaps windows. m_Mode gates which presses are accepted, and
 * m_CustomWindow tells Close which window is in front.
 */
using UnityEngine;
namespace Star.UI
{
	/// <summary>
	/// データ引き継ぎのUIのグループ.
	/// アカウント連携とIDとパスワードを window 上に分けて管理する.
	/// </summary>
	public class DataInheritenceUIGroup : UIGroup
	{
		/// <summary>
		/// 状態.
		/// </summary>
		private enum eMode
		{
			Invalid	= -1,

			Open	= 0,		// ウィンドウ表示
			MainSelect,			// 初期選択画面が表示されている状態.
			MainIDAndPass,		// IDとパスワード選択

			AccountLinkNotifyDialog,	// 画面自体は変えないが、ダイアログ表示が必要.
			AccountLinkWait,			// 画面自体は変えないが、ダイアログ表示が必要.
			AccountLinkEndDialog,		// 画面自体は変えないが、ダイアログ表示が必要.

			Close,
		}

		/// <summary>
		/// データ引き継ぎの種別.
		/// </summary>
		[SerializeField] private DataInheritenceWindowContent.eType m_InheritenceWindowType = DataInheritenceWindowContent.eType.ExecuteWindow;

		[SerializeField] private DataInheritenceWindowContent m_Content;					// 引き継ぎ画面のプレハブ
		[SerializeField] private DataInheritenceSelectContnt m_DataInheritenceSelectWindow;	// 引き継ぎ選択画面（引き継ぎ画面の表示前にあるやつ）

		[SerializeField] private Star.UI.Window.CustomWindow m_DataInheritenceWindow;		// IDとパスワード操作画面

		// プレイヤー移動
        private System.Action	m_RestartCallback;	// データ引き継ぎによる再起動を要求する.

		//==============================
		// メンバ関数
		//==============================
		/// <summary>
		/// モード.
		/// </summary>
		private eMode m_Mode = eMode.Invalid;

		public override void Open()
		{
			// The selection window is told it is on the settings side only when
			// m_InheritenceWindowType is ConfigurationWindow. ExecuteWindow, the default, gives
			// the execute-side texts.
			m_DataInheritenceSelectWindow.Setup(m_InheritenceWindowType == DataInheritenceWindowContent.eType.ConfigurationWindow);
			m_DataInheritenceSelectWindow.SetCallback(OnClickALButtonPlatform, OnClickALButtonUseIDAndPassword, OnClickCloseButton);

            SetMode(eMode.Open);
		}

		public override void Close()
		{
			// When the ID and password window is in front, only that window closes, and
			// SetMode(Open) makes the selection window current again. Otherwise the whole group
			// closes and the mode becomes Close, where later button presses are ignored.
			if(m_CustomWindow == m_DataInheritenceWindow)
			{
				// プラットフォームアカウントウィンドウまでしか閉じない
				m_DataInheritenceWindow.Close();
				SetMode(eMode.Open);
			}
			else
			{
				// ウィンドウごと閉じる.
				base.Close();
                m_Mode = eMode.Close;
			}
		}

		/// <summary>
		/// ボタンが押された時のコールバックを設定する.
		/// </summary>
		public void SetOnClickButtonCallback(System.Action<int> callback)
		{
			if(m_Content != null)
			{
				m_Content.SetOnClickButtonCallback(callback);
			}
		}

		/// <summary>
		/// This must be set before a link finishes with Success, because the result step invokes it
		/// without a null check.
		/// </summary>
		public void SetOnPlayerMoveSuccessCallback(System.Action callback)
		{
			m_RestartCallback = callback;
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			// 親の更新処理を最初に呼んでおく.
			base.Update();

			// 各状態
			switch(m_Mode)
			{
			// Open lasts until the selection window's animation stops. Only then does MainSelect
			// let the buttons act.
			case eMode.Open:
				// ウィンドウ表示中
				if(!m_DataInheritenceSelectWindow.IsPlayingAnim())
				{
					// ウィンドウの表示が終わるとメイン処理へ
					SetMode(eMode.MainSelect);
				}
				break;

			// 選択画面
			case eMode.MainSelect:
				// 何もせず選択を待つ
				break;
				
			// メイン
			case eMode.MainIDAndPass:
				// 何もせず選択を待つ
				break;

			case eMode.AccountLinkNotifyDialog:
				// 何もせず選択を待つ
				break;

			case eMode.AccountLinkWait:
				// Polled each frame; any result other than Access ends the wait and is
				// handled in the end dialog.
				if( AccountLinker.GetState() != AccountLinker.eResult.Access )
				{
					SetMode(eMode.AccountLinkEndDialog);
				}
				break;

			case eMode.AccountLinkEndDialog:
				// 何もせず選択を待つ
				break;

			case eMode.Close:
				// 何もせず終了を待つ
				break;
			}
		}

		/// <summary>
		/// モードを変更.
		/// </summary>
		private void SetMode(eMode mode)
		{
			Debug.Log("IMODE : " + mode);
			m_Mode = mode;
			switch(m_Mode)
			{
			// Entering Open makes the selection window the current window, opens the group, and
			// re-runs the content setup for the configured type, both on first open and on every
			// return.
			case eMode.Open:
				m_CustomWindow = m_DataInheritenceSelectWindow;
				base.Open();
				if(m_Content != null)
				{
					m_Content.Setup();
					m_Content.SetWindowType(m_InheritenceWindowType);
				}
				break;

			// 選択画面
			case eMode.MainSelect:
				// 何もせず選択を待つ
				break;
				
			// IDとパスワード操作
			case eMode.MainIDAndPass:
				// 何もせず選択を待つ
				break;

			// ダイアログ表示
			case eMode.AccountLinkNotifyDialog:{
				switch(m_InheritenceWindowType){
				// 引き継ぎ設定画面からの遷移.
				case DataInheritenceWindowContent.eType.ConfigurationWindow:
					GameSystem.Inst.CmnMsgWindow.Open(
						CommonMessageWindow.eType.YES_NO,
						eText_MessageDB.PlayerMoveSettingConfirm,
						eText_MessageDB.PlayerMoveSettingConfirm_Android,
						OnClickNotifyConfirm
					);
					break;
				// 引き継ぎ実行画面からの遷移.
				case DataInheritenceWindowContent.eType.ExecuteWindow:
					GameSystem.Inst.CmnMsgWindow.Open(
						CommonMessageWindow.eType.YES_NO,
						eText_MessageDB.PlayerMoveConfirmTitle,
						eText_MessageDB.PlayerMoveConfirm_Android,
						OnClickNotifyConfirm
					);
					break;
				}
				}break;

			// 連携待ち
			case eMode.AccountLinkWait:
				// The connecting icon stays up until the result step closes it. The settings side
				// calls SetAcountLinkData and the execute side calls BuildUpAcountLinkPlayer.
				// Update then polls GetState until it is no longer Access.
				GameSystem.Inst.ConnectingIcon.Open();
				AccountLinker.CheckCreate();
				switch( m_InheritenceWindowType )
				{
				// 引き継ぎ設定画面からの遷移.
				case DataInheritenceWindowContent.eType.ConfigurationWindow:
					AccountLinker.SetAcountLinkData();
					break;
				// 引き継ぎ実行画面からの遷移.
				case DataInheritenceWindowContent.eType.ExecuteWindow:
					AccountLinker.BuildUpAcountLinkPlayer();
					break;
				}
				break;

			// ダイアログ表示
			case eMode.AccountLinkEndDialog:
				// Success calls the restart callback and closes the selection window. LogInError
				// shows an error window and returns to MainSelect, and ComError returns to
				// MainSelect without a message. Any other state only closes the connecting icon
				// and leaves the mode at AccountLinkEndDialog.
				switch( AccountLinker.GetState() )
				{
				case AccountLinker.eResult.Success:
					m_RestartCallback();
					m_DataInheritenceSelectWindow.Close();
					break;
				case AccountLinker.eResult.LogInError:
					APIUtility.ShowErrorWindowOk( GameSystem.Inst.DbMng.GetTextMessage( eText_MessageDB.PlayerMoveSettingResultError_Android ), OnClickResultErrorConfirm );
					SetMode(eMode.MainSelect);
					break;
				case AccountLinker.eResult.ComError:
					SetMode(eMode.MainSelect);
					break;
				}
				GameSystem.Inst.ConnectingIcon.Close();
				break;

			case eMode.Close:
				// 終了を待つ
				break;
			}
		}

		/// <summary>
		/// プラットフォームアカウントボタン押下.
		/// </summary>
		public void OnClickALButtonPlatform()
		{
			// Presses outside MainSelect are dropped, so a second press while the dialog or the
			// link is running has no effect.
			if( m_Mode != eMode.MainSelect )
			{
				return;
			}

			SetMode(eMode.AccountLinkNotifyDialog);
		}
		/// <summary>
		/// IDとパスワードで引き継ぐボタン押下.
		/// </summary>
		public void OnClickALButtonUseIDAndPassword()
		{
			if( m_Mode != eMode.MainSelect )
			{
				return;
			}

			// The mode stays MainSelect after this swap. Close therefore uses m_CustomWindow, not
			// the mode, to tell that the ID and password window is in front.
			m_DataInheritenceSelectWindow.Close();
			m_Content.Setup();
			m_Content.SetWindowType(m_InheritenceWindowType);
			m_DataInheritenceWindow.Open();
			m_CustomWindow = m_DataInheritenceWindow;
		}
		/// <summary>
		/// 閉じるボタン押下.
		/// </summary>
		public void OnClickCloseButton()
		{
			// A close is accepted only while a main screen is showing, so it is blocked during the
			// dialog and the link wait.
			if(m_Mode != eMode.MainSelect
				&& m_Mode != eMode.MainIDAndPass)
			{
				return;
			}
			
			Close();
		}

		/// <summary>
		/// アカウント引き継ぎ本実行ダイアログ押下.
		/// </summary>
		public void OnClickNotifyConfirm(int idx)
		{
			// Index 0 starts the link wait. Any other index goes back to Open, which reopens the
			// selection window.
			if( idx == 0 )
			{
				SetMode(eMode.AccountLinkWait);
			}
			else
			{
				SetMode(eMode.Open);
			}
		}
		/// <summary>
		/// 成功ダイアログ押下.
		/// </summary>
		public void OnClickResultSuccessConfirm(int idx)
		{
			SetMode(eMode.Close);
		}
		/// <summary>
		/// 失敗ダイアログ押下.
		/// </summary>
		public void OnClickResultErrorConfirm()
		{
			SetMode(eMode.MainSelect);
		}

		//--------

		/// <summary>
		/// IDを取得.
		/// </summary>
		public string GetIdString()
		{
			if( m_Content != null )
			{
				return m_Content.GetIdString();
			}
			return null;
		}

		/// <summary>
		/// パスワードを取得.
		/// </summary>
		public string GetPasswordString()
		{
			if( m_Content != null )
			{
				return m_Content.GetPasswordString();
			}
			return null;
		}

		/// <summary>
		/// IDを設定.
		/// </summary>
		public void SetIdString(string id)
		{
			if(m_Content != null)
			{
				m_Content.SetIdString(id);
			}
		}

		/// <summary>
		/// パスワードを設定.
		/// </summary>
		public void SetPasswordString(string password)
		{
			if(m_Content != null)
			{
				m_Content.SetPasswordString(password);
			}
		}

		/// <summary>
		/// 引き継ぎ有効期限の表示を設定.
		/// </summary>
		public void SetDeadlineString(System.DateTime deadline)
		{
			if(m_Content != null)
			{
				// The deadline is filled into a common text entry as year, month, day, hour and
				// minute, so seconds are dropped.
				string dayString = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MenuPlayerMoveConfigureDeadlineValue, deadline.Year, deadline.Month, deadline.Day, deadline.Hour, deadline.Minute);
				m_Content.SetDeadlineString(dayString);
			}
		}

	}
}
