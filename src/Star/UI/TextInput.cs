using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	///<summary>
	/// 入力制限付きのテキスト入力
	/// 入力制限等式で小手先の実装なので泥臭い感じです
	/// </summary>
	public class TextInput : MonoBehaviour 
	{
		///<summary>入力制限文字数</summary>
		[SerializeField, Tooltip("入力可能な文字数 0で無制限")] int m_InputLimit = 0;

		///<summary>行数制限</summary>
		[SerializeField] int m_RowLimit = 0;

		///<summary>編集途中に入力可能な文字数</summary>
		[SerializeField, Tooltip("入力確定までに入力可能な文字数 0でInputLimitと同等")] 
		int m_TmpLimit = 0;

		///<summary>空の文字列を許可するか</summary>
		[SerializeField, Tooltip("空、あるいはスペースのみを許可するか")] 
		bool m_IsEnableEmpty = false;

		///<summary>実際に入力を管理するInputField</summary>
		[SerializeField] InputField m_InputField;

		///<summary>入力確定ボタン</summary>
		[SerializeField] CustomButton m_DecideButton;

		///<summary>入力後に表示するテキスト</summary>
		[SerializeField] Text m_DisplayFixedText;

		///<summary>変更後のテキスト(TmpLimit考慮後)</summary>
		private string m_ChangedText;

		///<summary>前回のキャレット位置</summary>
		private int m_BeforeCaret = 0;
		
		void Start()
		{
			//行制限のとき、改行文字を含むため、1文字分拡張する。
			if(m_RowLimit > 0)
			{
				// The separator inserted by FixText counts toward the length, so with a row limit
				// of 10 and an input limit of 20 the stored text may reach 21 characters.
				m_InputLimit++;
			}

			m_InputField.onValueChanged.AddListener(OnValueChanged);
			m_InputField.onValidateInput += OnValidateInput;
			m_InputField.onEndEdit.AddListener(OnEndEdit);

			// 指定可能な文字数を参照する
			if(m_TmpLimit <= 0)
			{
				// A temporary limit of zero or less falls back to the full limit, so uncommitted
				// input is capped at the same length as committed text.
				m_TmpLimit = m_InputLimit;
			}
			// The field's own limit applies while typing; FixText trims again to m_InputLimit
			// afterwards.
			m_InputField.characterLimit = m_TmpLimit;

			// 単一行入力にする
			m_InputField.lineType = InputField.LineType.SingleLine;

			//そのままコピペしてくる問題への対策。リッチテキスト非対応にする
			m_DisplayFixedText.supportRichText = false;
			// Rich text is off on both texts so pasted markup is shown as typed rather than
			// interpreted.
			m_InputField.textComponent.supportRichText = false;
			
		}

		///<summary>
		///固定文字の更新
		///<para>固定文字を更新するタイミングをLateUpdateにしている理由は
		//Editモードにした時のcaretPosition(カーソルの位置)が一拍遅れるためです</para>
		///</summary>
		void LateUpdate()
		{
			// Fixing is deferred to LateUpdate so the caret position read in FixText has already
			// been updated for this frame.
			if(m_ChangedText != null)
			{
				FixText(m_ChangedText);
				m_ChangedText = null;
			}

			// Recorded after FixText so the next fix compares against the caret from the previous
			// frame.
			m_BeforeCaret = m_InputField.caretPosition;
		}

		///<summary>入力確定ボタンのInteractable制御</summary>
		public void SetDecideInteractable(bool flg)
		{
			m_DecideButton.Interactable = flg;
		}

		///<summary>表示する文字列を更新する</summary>
		public void SetText(string text)
		{
			m_DisplayFixedText.text = text;

			// Line breaks are kept in the displayed text but removed from the field, since the
			// field is single-line and FixText re-inserts the break.
			text = text.Replace("\n", string.Empty);
			m_InputField.text = text;
			m_DisplayFixedText.enabled = true;
			m_InputField.textComponent.enabled = false;
		}

		/// <summary>表示されている文字列を取得する</summary>
		public string GetText()
		{
			return m_DisplayFixedText.text;
		}

		/// <summary>
		/// OnValidateInput
		/// <para>入力された文字のチェック</para>
		/// </summary>
		char OnValidateInput(string text, int charIndex, char addedChar)
		{
			// Unityにサロゲートの描画バグがあり壊れるので、文字サイズによる判定で入力不可にしておく
			if (char.IsSurrogate(addedChar))
			{
				Debug.Log("IsSurrogate:" + addedChar);
				// Returning the null character makes the field reject the character, so neither
				// half of a surrogate pair is entered.
				addedChar = (char)0;
			}
			return addedChar;
		}

		/// ーーーーーーーーーーー 入力イベント ーーーーーーーーーーーー-
		///<summary>値の変更コールバック</summary>
		void OnValueChanged(string text)
		{
			m_DisplayFixedText.enabled = false;
			m_InputField.textComponent.enabled = true;
			// Only stored here; FixText runs in LateUpdate, so several changes in one frame are
			// fixed once using the last value.
			m_ChangedText = text;
		}

		///<summary>入力終了コールバック</summary>
		void OnEndEdit(string text)
		{
			// Cleared first so LateUpdate does not fix the same text a second time.
			m_ChangedText = null;
			FixText(text);
		}
		///ーーーーーーーーーーーーーーーーーーーーーーーーーー-
		
		/// <summary>
		/// FixText
		/// <para>入力後に表示するテキストを確定する</para>
		/// </summary>
		void FixText(string text)
		{
			// キャレット補正処理
			// キャレット(カーソルの位置)を次の行に動かすとき、改行文字は2文字分不要な文字と判定され、
			// キャレット位置が2文字分手前に戻されてしまう。
			// それを補正する処理
			int isBackCaretFix = 0;
			
			// 改行文字だった場合に1文字分削除
			if(m_RowLimit > 0 && text.Length >= m_RowLimit && text.IndexOf('\n') != -1)
			{
				// Any existing break is dropped once the text reaches the row limit, so the step
				// below can place exactly one break at the limit.
				text = text.Replace("\n", string.Empty);
			}
			
			// 行をはみ出た時に改行を入れる処理
			if(m_RowLimit > 0 && text.Length > m_RowLimit && text.IndexOf('\n') == -1)
			{
				StringBuilder sb = new StringBuilder();
				// With a row limit of 10 and 14 characters, this gives 10 characters, a line
				// break, then the remaining 4.
				sb.Append(text.Substring(0, m_RowLimit));
				sb.Append('\n');
				sb.Append(text.Substring(m_RowLimit, text.Length - m_RowLimit));
				text = sb.ToString();
				
				// 行をまたいだときにキャレット補正を行う
				if(m_BeforeCaret < m_RowLimit && m_InputField.caretPosition > m_RowLimit)
				{
					// Set when the caret moved from the first row past the break, though nothing
					// later in this method reads it.
					isBackCaretFix += 1;
				}
			}

			if(m_InputLimit > 0 && text.Length > m_InputLimit)
			{
				text = text.Substring(0, m_InputLimit);
				// Only truncated text is written back to the field, so text within the limit is
				// not written back.
				m_InputField.text = text;
			}
			
			// 入力確定ボタンの制御
			if(!m_IsEnableEmpty)
			{
				if(CheckEmptyString(text))
				{
					m_DecideButton.Interactable = false;
				}
				else
				{
					m_DecideButton.Interactable = true;
				}
			}
			else
			{
				m_DecideButton.Interactable = true;
			}
			
			// 文字列を確定する
			m_DisplayFixedText.text = text;
			m_DisplayFixedText.enabled = true;
			m_InputField.textComponent.enabled = false;
		}

		/// <summary>
		/// CheckEmptyString
		/// <para>スペースのみか空であるか</para>
		/// </summary>
		bool CheckEmptyString(string text)
		{
			if(string.IsNullOrEmpty(text))
			{
				return true;
			}

			for(int i=0;i<text.Length;++i)
			{
				//スペースばかりだった時もチェック
				char cha = text[i];
				// Half-width spaces, full-width spaces and line breaks all count as blank.
				if(cha != ' ' && cha != '　' && cha != '\n')
				{
					return false;
				}
			}
			return true;
		}
	}
}
