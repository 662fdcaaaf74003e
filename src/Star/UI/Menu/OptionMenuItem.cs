/*
 * A settings-menu row that wraps a slider, a toggle switch or just a title, and keeps an optional
 * starting value and an optional default value for each control. Callers register those values
 * through the Register methods. Revert writes the starting value back, Restore writes the default
 * back, and the IsMatch methods compare the live control with them, skipping any value never
 * registered. Slider changes reach OnValueChanged through the subscription made in Start, and
 * toggle presses reach it through OnClickToggleButtonCallBack, so listeners hear of both through
 * one event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Menu
{
	/// <summary>
	/// オプションメニューの項目
	/// </summary>
	public class OptionMenuItem : MonoBehaviour
	{
		/// <summary>
		/// タイプ
		/// </summary>
		public enum eType
		{
			Title,
			Slider,
			Toggle,
		}

		/// <summary>
		/// タイプ
		/// </summary>
		public eType Type
		{
			// Read-only: the type comes from the serialized field set in the inspector, and it
			// gates the slider and toggle getters and setters below.
			get { return m_Type; }
		}


		//------------------------------------------------------------------------------------------

		// タイプ
		[SerializeField] private eType m_Type;

		// タイトルテキスト
		[SerializeField] private Text m_TitleText;

		// スライダー
		[SerializeField] private CustomSlider m_Slider;

		// トグルスイッチ
		[SerializeField] private ToggleSwitch m_ToggleSwitch;

		// スライダーの開始時の値
		private float? m_SliderStartingValue;

		// スライダーの初期化用の値
		private float? m_SliderDefaultValue;

		// トグルの開始時の値
		private bool? m_ToggleStartingValue;

		// トグルの初期化用の値
		private bool? m_ToggleDefaultValue;

		/// <summary>
		/// 値の変更イベント
		/// </summary>
		public event System.Action OnValueChanged;
		
		//------------------------------------------------------------------------------------------

		/// <summary>
		/// 起動時
		/// </summary>
		private void Start()
		{
			// float型
			if(m_Slider != null)
			{
				// The subscription is made only when a slider is assigned, so toggle and title
				// rows relay nothing from here.
				m_Slider.OnValueChanged += OnValueChangedCallBack;
			}
		}

		/// <summary>
		/// スライダーの開始時の値を登録
		/// </summary>
		/// <param name="value">値</param>
		public void RegisterSliderStartingNormalizedValue(float value)
		{
			// Storing a non-null value is what makes Revert and IsMatchValueAndStartingValue
			// consider the slider; the value is also applied straight away.
			m_SliderStartingValue = value;

			// 値を書き込む
			SetSliderNormalizedValue(value);
		}

		/// <summary>
		/// スライダーの初期化用の値を登録
		/// </summary>
		/// <param name="value">値</param>
		public void RegisterSliderDefaultNormalizedValue(float value)
		{
			// Only stored here; Restore and IsMatchValueAndDefaultValue use it later.
			m_SliderDefaultValue = value;
		}

		/// <summary>
		/// トグルの開始時の値を登録
		/// </summary>
		/// <param name="value">値</param>
		public void RegisterToggleStartingValue(bool value)
		{
			m_ToggleStartingValue = value;
			// This is applied to the switch without the type check that SetToggleValue makes, so a
			// toggle switch must be assigned before it is called.
			m_ToggleSwitch.SetDecided(value);
		}

		/// <summary>
		/// トグルの初期化用の値を登録
		/// </summary>
		/// <param name="value">値</param>
		public void RegisterToggleDefaultValue(bool value)
		{
			m_ToggleDefaultValue = value;
		}

		/// <summary>
		/// 開始時の値に戻す
		/// </summary>
		public void Revert()
		{
			// スライダーの開始時の値に戻す
			if(m_SliderStartingValue != null && m_Slider.Value != m_SliderStartingValue.Value)
			{
				// The value is written only when a starting value was registered and the slider
				// differs, so an unchanged slider is left alone.
				SetSliderNormalizedValue(m_SliderStartingValue.Value);
			}

			// トグルの開始時の値に戻す
			if(m_ToggleStartingValue != null && m_ToggleSwitch.IsOn() != m_ToggleStartingValue.Value)
			{
				SetToggleValue(m_ToggleStartingValue.Value);
			}
		}

		/// <summary>
		/// 初期化用の値に戻す
		/// </summary>
		public void Restore()
		{
			// スライダーの初期化用の値に戻す
			if(m_SliderDefaultValue != null && m_Slider.Value != m_SliderDefaultValue.Value)
			{
				SetSliderNormalizedValue(m_SliderDefaultValue.Value);
			}

			// トグルの初期化用の値に戻す
			if(m_ToggleDefaultValue != null && m_ToggleSwitch.IsOn() != m_ToggleDefaultValue.Value)
			{
				SetToggleValue(m_ToggleDefaultValue.Value);
			}
		}

		/// <summary>
		/// 値と開始時の値が一致しているか
		/// </summary>
		public bool IsMatchValueAndStartingValue()
		{
			// スライダーの開始時の値一致チェック
			if(m_SliderStartingValue != null && m_Slider.NormalizedValue != m_SliderStartingValue.Value)
			{
				return false;
			}

			// トグルの開始時の値一致チェック
			if(m_ToggleStartingValue != null && m_ToggleSwitch.IsOn() != m_ToggleStartingValue.Value)
			{
				return false;
			}

			// This is reached when every registered value matches, and also when none was
			// registered, so an item with no starting values counts as unchanged.
			return true;
		}

		/// <summary>
		/// 値と初期化用の値が一致しているか
		/// </summary>
		/// <returns></returns>
		public bool IsMatchValueAndDefaultValue()
		{
			// スライダーの初期化用の値一致チェック
			if(m_SliderDefaultValue != null && m_Slider.NormalizedValue != m_SliderDefaultValue.Value)
			{
				return false;
			}

			// トグルの初期化用の値一致チェック
			if(m_ToggleDefaultValue != null && m_ToggleSwitch.IsOn() != m_ToggleDefaultValue.Value)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// タイトルのテキストを設定
		/// </summary>
		/// <param name="text">テキスト</param>
		public void SetTitleText(string text)
		{
			m_TitleText.text = text;
		}

		/// <summary>
		/// スライダーの値を取得(float型)
		/// </summary>
		/// <returns></returns>
		public float GetSliderNormalizedValue()
		{
			// Returns 0 instead of failing when the row is not a slider or has no slider assigned;
			// a Toggle row, for example, always yields 0.
			if(m_Type != eType.Slider || m_Slider == null)
			{
				return 0;
			}

			return m_Slider.NormalizedValue;
		}

		/// <summary>
		/// スライダーの値を取得(float型)
		/// </summary>
		/// <returns></returns>
		public float GetSliderValue()
		{
			if(m_Type != eType.Slider || m_Slider == null)
			{
				return 0;
			}

			return m_Slider.Value;
		}

		/// <summary>
		/// スライダーの値を設定(float型)
		/// </summary>
		/// <param name="value">値</param>
		public void SetSliderNormalizedValue(float value)
		{
			if(m_Type == eType.Slider && m_Slider == null) {
				return;
			}

			m_Slider.NormalizedValue = value;
		}

		/// <summary>
		/// スライダーの値を設定(float型)
		/// </summary>
		/// <deprecated>GetとSetで関数名のフォーマットが異なるので</deprecated>
		[System.Obsolete("GetとSetで関数名のフォーマットが異なるので.")]
		public void SetNormalizedSliderValue(float value)
		{
			this.SetSliderNormalizedValue(value);
		} 

		/// <summary>
		/// スライダーの値を設定(float型)
		/// </summary>
		/// <param name="value">値</param>
		public void SetSliderValue(float value)
		{
			if(m_Type == eType.Slider && m_Slider == null) {
				return;
			}

			// Sets the raw value, while Register, Revert and Restore all go through the normalized
			// form.
			m_Slider.Value = value;
		}

		/// <summary>
		/// トグルの値を取得
		/// </summary>
		public bool GetToggleValue()
		{
			// Returns false for non-toggle rows or a missing switch, so an off switch and a wrong
			// row type look the same to callers.
			if(m_Type != eType.Toggle || m_ToggleSwitch == null) {
				return false;
			}

			return m_ToggleSwitch.IsOn();
		}

		/// <summary>
		/// トグルの値を設定
		/// </summary>
		public void SetToggleValue(bool value)
		{
			// Ignores the call on non-toggle rows, so Revert and Restore leave such rows
			// untouched.
			if(m_Type != eType.Toggle || m_ToggleSwitch == null) {
				return;
			}

			m_ToggleSwitch.SetDecided(value);
		}

		/// <summary>
		/// トグルボタンを押した時の呼び出し。エディタで登録しているので削除しないで。
		/// </summary>
		public void OnClickToggleButtonCallBack()
		{
			// Raises the same event as slider changes, so one listener covers both kinds of row.
			this.OnValueChanged.Call();
		}

		/// <summary>
		/// 値変更通知コールバック
		/// </summary>
		public void OnValueChangedCallBack()
		{
			this.OnValueChanged.Call();
		}
	}
}
