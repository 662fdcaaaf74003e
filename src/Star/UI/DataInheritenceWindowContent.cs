/*
 * Holds the ID and password input area of the transfer window and one button set for each window
 * type. Setup clones the two input fields, disables them, hides the deadline, clears the message
 * and hides both button sets. SetWindowType then shows one set and its message, and on the execute
 * side it also makes the fields editable. Each frame, Update lets the input-wait buttons be
 * pressed only while both fields hold text. Button presses come back through OnClickButton as an
 * index and go to the single callback set by SetOnClickButtonCallback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// データ引き継ぎのコンテント
/// </summary>
namespace Star.UI
{
	/// <summary>
	/// 引き継ぎWindowの入力部.
	/// </summary>
	public class DataInheritenceWindowContent : MonoBehaviour
	{
		/// <summary>
		/// データ引き継ぎの種別.
		/// </summary>
		public enum eType
		{
			ExecuteWindow,	// 実際の引き継ぎ処理を行うウィンドウ.
			ConfigurationWindow,	// メニュー > オプション > アカウント引き継ぎ設定から遷移するウィンドウ.
		}

		//--------

		[SerializeField] private PrefabCloner m_IdInputCloner;			// IDのInputFieldのCloner
		[SerializeField] private Sprite m_IdInputTitleSprite;			// IDのInputFieldのタイトル用Sprite
		/// <summary>
		/// Setup fills this from the cloned instance. Until then it is null, and the getters and
		/// setters below return null or do nothing.
		/// </summary>
		private InputFieldController m_IdInput;							// IDInputField

		[SerializeField] private PrefabCloner m_PassInputCloner;		// パスワードのInputFieldのCloner
		[SerializeField] private Sprite m_PassInputTitleSprite;			// パスワードのInputFieldのタイトル用Sprite
		private InputFieldController m_PassInput;						// PasswordInputField

		[SerializeField] private GameObject m_Deadline;					// 引き継ぎ有効期限表示.
		[SerializeField] private Text m_DeadlineText;					// 引き継ぎ有効期限のText.

		[SerializeField] private Text m_Message;						// 表示するメッセージ.

		[SerializeField, Tooltip("引き継ぎ設定ウィンドウでのみ有効なボタン.")] private ButtonPrefabClonerAdapterInt[] m_ConfigurationWindowButtons;	// データ引き継ぎWindowのボタン.
		[SerializeField, Tooltip("引き継ぎ実行ウィンドウでのみ有効なボタン.")] private ButtonPrefabClonerAdapterInt[] m_ExecuteWindowButtons;			// データ引き継ぎWindowのボタン.

		[SerializeField, Tooltip("入力に不備があると押せなくなるボタン.")] private ButtonPrefabClonerAdapterInt[] m_InputWaitButtons = null;			// 入力待ち中に操作できないボタン.

		//--------

		/// <summary>
		/// ボタンを押した時に呼ばれるコールバック.
		/// </summary>
		private System.Action<int> m_OnClickCallback;

		//--------
		/// <summary>
		/// セットアップ.
		/// </summary>
		public void Setup()
		{
			// IDのInputFieldを消す.
			if(m_IdInputCloner != null)
			{
				// The field is fetched right after the cloner's setup and left disabled. Only the
				// execute window type turns it back on, so on the settings side the ID and
				// password cannot be edited.
				m_IdInputCloner.Setup(true);
				m_IdInput = m_IdInputCloner.GetInst<InputFieldController>();
			}
			if(m_IdInput != null)
			{
				m_IdInput.SetTitleSprite(m_IdInputTitleSprite);
				m_IdInput.SetInputFieldActive(false);
			}

			// パスワードのInputFieldを消す.
			if(m_PassInputCloner!=null)
			{
				m_PassInputCloner.Setup(true);
				m_PassInput = m_PassInputCloner.GetInst<InputFieldController>();
			}
			if(m_PassInput != null)
			{
				m_PassInput.SetTitleSprite(m_PassInputTitleSprite);
				m_PassInput.SetInputFieldActive(false);
			}

			// 引き継ぎ有効期限表示を隠す.
			SetDeadlineString(null);

			// メッセージを消す。
			if(m_Message!=null)
			{
				m_Message.text = string.Empty;
			}

			// データ引き継ぎWindowのボタンを消す
			SetButtonPrefabClonerAdapterIntsActive(m_ExecuteWindowButtons, false);
			SetButtonPrefabClonerAdapterIntsActive(m_ConfigurationWindowButtons, false);
		}

		/// <summary>
		/// 毎フレーム更新処理.
		/// </summary>
		private void Update()
		{
			// 入力待ち中のボタン操作を行えないように.
			if(m_InputWaitButtons != null)
			{
				for(int i=0; i<m_InputWaitButtons.Length; ++i)
				{
					if(m_InputWaitButtons[i] != null && m_InputWaitButtons[i].GetInst<CustomButton>() != null)
					{
						// This relies on Setup having filled m_IdInput and m_PassInput. For
						// example, an ID with text and an empty password give false, so each
						// input-wait button stays unpressable until both fields have at least one
						// character.
						m_InputWaitButtons[i].GetInst<CustomButton>().Interactable =
							!string.IsNullOrEmpty(m_IdInput.GetString())
							&& !string.IsNullOrEmpty(m_PassInput.GetString());
					}
				}
			}
		}

		//--------

		/// <summary>
		/// IDを取得.
		/// </summary>
		public string GetIdString()
		{
			if(m_IdInput != null)
			{
				return m_IdInput.GetString();
			}
			return null;
		}

		/// <summary>
		/// パスワードを取得.
		/// </summary>
		public string GetPasswordString()
		{
			if(m_PassInput != null)
			{
				return m_PassInput.GetString();
			}
			return null;
		}

		/// <summary>
		/// 表示するウィンドウ状態を設定.
		/// </summary>
		public void SetWindowType(eType windowType)
		{
			// If windowType matches neither case, msg stays empty and the buttons keep the state
			// Setup left them in.
			string msg = string.Empty;
			switch(windowType)
			{
			case eType.ExecuteWindow:
				// IDのInputFielを押せるようにしておく.
				if(m_IdInput != null)
				{
					m_IdInput.SetInputFieldActive(true);
				}
				// パスワードのInputFielを押せるようにしておく.
				if(m_PassInput != null)
				{
					m_PassInput.SetInputFieldActive(true);
				}

				msg = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TitleTitleMainInheritanceMessage);
				// Each button's press is wired to OnClickButton before this set is shown and the
				// other set is hidden.
				SetupButtonPrefabClonerAdapterIntsActive(m_ExecuteWindowButtons, true);
				SetButtonPrefabClonerAdapterIntsActive(m_ExecuteWindowButtons, true);
				SetButtonPrefabClonerAdapterIntsActive(m_ConfigurationWindowButtons, false);
				break;
				
			case eType.ConfigurationWindow:
				msg = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MenuPlayerMoveConfigureDescript);
				SetupButtonPrefabClonerAdapterIntsActive(m_ConfigurationWindowButtons, true);
				SetButtonPrefabClonerAdapterIntsActive(m_ExecuteWindowButtons, false);
				SetButtonPrefabClonerAdapterIntsActive(m_ConfigurationWindowButtons, true);
				break;
			}

			if(m_Message != null)
			{
				m_Message.text = msg;
			}
		}

		/// <summary>
		/// IDを設定.
		/// </summary>
		public void SetIdString(string id)
		{
			if(m_IdInput != null)
			{
				m_IdInput.SetInputFieldString(id);
			}
		}

		/// <summary>
		/// パスワードを設定.
		/// </summary>
		public void SetPasswordString(string password)
		{
			if(m_PassInput != null)
			{
				m_PassInput.SetInputFieldString(password);
			}
		}

		/// <summary>
		/// 引き継ぎ有効期限の表示を設定.
		/// </summary>
		public void SetDeadlineString(string deadline)
		{
			if(m_DeadlineText != null)
			{
				// A non-null value shows the block with the common deadline label, a space and the
				// given text, and null hides it. Only m_DeadlineText is checked, so m_Deadline
				// must be assigned whenever m_DeadlineText is.
				if(deadline != null)
				{
					m_Deadline.SetActive(true);
					m_DeadlineText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MenuPlayerMoveConfigureDeadline) + " " + deadline;
				}
				else
				{
					m_Deadline.SetActive(false);
				}
			}
		}

		/// <summary>
		/// ボタンの初期化とコールバックを設定.
		/// PrefabClonerを使用しているので少し特殊.
		/// </summary>
		protected void SetupButtonPrefabClonerAdapterIntsActive(ButtonPrefabClonerAdapterInt[] buttonPrefabClonerAdapterInts, bool active)
		{
			if(buttonPrefabClonerAdapterInts == null)
			{
				return;
			}
			for(int i=0; i<buttonPrefabClonerAdapterInts.Length; ++i)
			{
				// Null entries are skipped, and every other entry ends up reporting its index to
				// OnClickButton.
				if(buttonPrefabClonerAdapterInts[i] != null)
				{
					// まず初期化して.
					buttonPrefabClonerAdapterInts[i].Setup(true);

					// ボタンが押されるイベントが飛んでくるようにコールバックを設定
					buttonPrefabClonerAdapterInts[i].SetOnClickButtonCallback( OnClickButton );
				}
			}
		}

		/// <summary>
		/// ボタンの表示を設定.
		/// PrefabClonerを使用しているので少し特殊.
		/// </summary>
		protected void SetButtonPrefabClonerAdapterIntsActive(ButtonPrefabClonerAdapterInt[] buttonPrefabClonerAdapterInts, bool active)
		{
			if(buttonPrefabClonerAdapterInts == null)
			{
				return;
			}
			for(int i=0; i<buttonPrefabClonerAdapterInts.Length; ++i)
			{
				if(buttonPrefabClonerAdapterInts[i] != null
					&& buttonPrefabClonerAdapterInts[i].gameObject != null)
				{
					// Only the GameObject's active flag changes here, and callbacks set earlier
					// remain in place.
					buttonPrefabClonerAdapterInts[i].gameObject.SetActive(active);
				}
			}
		}

		//--------

		/// <summary>
		/// ボタンが押された時に呼ばれるコールバックを設定.
		/// </summary>
		public void SetOnClickButtonCallback(System.Action<int> callback)
		{
			m_OnClickCallback = callback;
		}

		/// <summary>
		/// ボタンが押された.
		/// 外部指定のコールバックが登録されている場合はコールする.
		/// </summary>
		public void OnClickButton(int index)
		{
			// With no callback set, presses are ignored.
			if(m_OnClickCallback != null)
			{
				m_OnClickCallback(index);
			}
		}

	}
}
