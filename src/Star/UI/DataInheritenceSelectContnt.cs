/*
 * Drives the window for choosing a transfer method. Setup hides the platform account button, picks
 * the title and button labels by whether the window is opened on the settings side or the execute
 * side, and sets the icon sprite. The owner registers three actions, either together through
 * SetCallback or one at a time through the single setters. The public OnClick handlers forward
 * each press to the stored action and do nothing when none is set. No other state is kept between
 * calls.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Star.UI
{
	/// <summary>
	/// 引き継ぎ方法選択画面.
	/// </summary>
	public class DataInheritenceSelectContnt : Star.UI.Window.CustomWindow
	{
		/// <summary>
		/// AL選択ボタン用の構造体.
		/// </summary>
		[System.Serializable]
		private struct ButtonStruct
		{
			public CustomButton m_Button;			// ボタンのオブジェクト
			public Image		m_ButtonTextImage;	// スプライトで表示する場合に使用.AndroidだとRawImage.障害によりProviderをTextからSpriteに差し替え(160922)
			public Text			m_ButtonText;		// テキストで表示する場合に使用.
		}

		/// <summary>
		/// モード.
		/// </summary>
		private enum eMode
		{
			Invalid	= -1,
			Open	= 0,
			Main,
			AccountLinkOpen,
			AccountLinkProc,
			AccountLinkClose,
			Close,
		}

		[SerializeField] private ButtonStruct m_ALButtonUsePlatform;	// プラットフォームアカウント(Google,Facebook)
		[SerializeField] private ButtonStruct m_ALButtonUseIDAndPassword;	// IDとパスワードで引き継ぎ
		[SerializeField] private ButtonStruct m_CloseButton;		// 閉じるボタン

		[SerializeField] private Sprite m_AndroidIconTexture;	// アンドロイド用のアイコン画像
		[SerializeField] private Sprite m_IOSIconTexture;		// iOS用のアイコン画像

		DataInheritenceWindowContent.eType m_WindowType;	// 引き継ぎ時のウィンドウ種別

		// ボタンコールバック
		private System.Action m_OnClickALButtonUsePlatform;			// プラットフォームアカウント(Google,Facebook)ボタン押し
		private System.Action m_OnClickALButtonUseIDAndPassword;	// IDとパスワードで引き継ぎボタン押し
		private System.Action m_OnCkickCloseButton;					// 閉じるボタン押し

		/// <summary>
		/// セットアップ.
		/// </summary>
		public void Setup(bool isCofiguration)
		{
			// 引き継ぎプラットフォームメニューは一旦なしにする.
			if(m_ALButtonUsePlatform.m_Button != null)
			{
				// The platform button, its text and its image are each switched off first. Each
				// part is null-checked, so any of them may be left unassigned.
				m_ALButtonUsePlatform.m_Button.gameObject.SetActive(false);
			}
			if(m_ALButtonUsePlatform.m_ButtonText != null)
			{
				m_ALButtonUsePlatform.m_ButtonText.enabled = false;
			}
			if(m_ALButtonUsePlatform.m_ButtonTextImage != null)
			{
				m_ALButtonUsePlatform.m_ButtonTextImage.enabled = false;
			}

			// A true isCofiguration selects the settings-side title and Android label, and false
			// selects the execute-side ones. Only the text changes here, and the hidden button
			// stays hidden.
			if(isCofiguration)
			{
				// データ引き継ぎ設定時.
				// ウィンドウタイトル.
				if(m_Title != null && m_Title.m_TextObj != null)
				{
					m_Title.m_TextObj.text = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.PlayerMoveSettingSetting);
				}
				// Android向け.
				if(m_ALButtonUsePlatform.m_ButtonText != null)
				{
					m_ALButtonUsePlatform.m_ButtonText.text = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.PlayerMoveSettingButtonTitle_Android_UseMenu);
				}
			}
			else
			{
				// データ引き継ぎ実行時.
				// ウィンドウタイトル.
				if(m_Title != null && m_Title.m_TextObj != null)
				{
					m_Title.m_TextObj.text = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.PlayerMoveSettingConfirm);
				}
				// Android向け.
				if(m_ALButtonUsePlatform.m_ButtonText != null)
				{
					m_ALButtonUsePlatform.m_ButtonText.text = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.PlayerMoveSettingButtonTitle_Android_UseTitle);
				}
			}

			// ボタンのアイコン画像設定.
			if(m_ALButtonUsePlatform.m_ButtonTextImage != null)
			{
				// This runs after the hide step above. A non-null m_AndroidIconTexture therefore
				// turns the image back on with a white tint and that sprite, while the button's
				// GameObject remains inactive from the first step.
				if(m_AndroidIconTexture == null)
				{
					m_ALButtonUsePlatform.m_ButtonTextImage.enabled = false;
				}
				else
				{
					m_ALButtonUsePlatform.m_ButtonTextImage.enabled = true;
					m_ALButtonUsePlatform.m_ButtonTextImage.color = Color.white;

					// アカウント連携のロゴ画像差し替え(160922)
					m_ALButtonUsePlatform.m_ButtonTextImage.sprite = m_AndroidIconTexture;
				}
			}

			// IDとパスワードで引き継ぐメニュー.
			m_ALButtonUseIDAndPassword.m_ButtonText.text = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.PlayerMoveSettingButtonTitle_UseIDPassword);
		}

		/// <summary>
		/// コールバック設定.
		/// </summary>
		public void SetCallback(System.Action Callback_ALButtonUsePlatform, System.Action Callback_ALButtonIDAndPassword, System.Action Callback_CloseButton)
		{
			// Replaces all three actions at once. Passing null for one of them makes that button's
			// handler do nothing.
			m_OnClickALButtonUsePlatform = Callback_ALButtonUsePlatform;
			m_OnClickALButtonUseIDAndPassword = Callback_ALButtonIDAndPassword;
			m_OnCkickCloseButton = Callback_CloseButton;
		}
		/// <summary>
		/// Each single setter replaces one action and leaves the other two as they were.
		/// </summary>
		public void SetCallbackALButtonUsePlatform(System.Action callback)
		{
			m_OnClickALButtonUsePlatform = callback;
		}
		public void SetCallbackALButtonIDAndPassword(System.Action callback)
		{
			m_OnClickALButtonUseIDAndPassword = callback;
		}
		public void SetCallbackCloseButton(System.Action callback)
		{
			m_OnCkickCloseButton = callback;
		}

		/// <summary>
		/// プラットフォームアカウントボタン押下.
		/// </summary>
		public void OnClickALButtonUsePlatform()
		{
			// The null check lets a press that comes before any callback is registered pass
			// silently.
			if( m_OnClickALButtonUsePlatform != null )
			{
				m_OnClickALButtonUsePlatform();
			}
		}

		/// <summary>
		/// IDとパスワードで引き継ぐボタン押下.
		/// </summary>
		public void OnClickALButtonUseIDAndPassword()
		{
			if( m_OnClickALButtonUseIDAndPassword != null )
			{
				m_OnClickALButtonUseIDAndPassword();
			}
		}

		/// <summary>
		/// 閉じるボタン押下.
		/// </summary>
		public void OnCkickCloseButton()
		{
			if( m_OnCkickCloseButton != null )
			{
				m_OnCkickCloseButton();
			}
		}
	}
}
