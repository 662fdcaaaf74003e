using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Star.UI
{
	///<summary>
	/// トグルスイッチ
	/// 管理上ボタンとして管理する
	/// </summary>
	public class ToggleSwitch : MonoBehaviour 
	{
		[SerializeField] CustomButton m_OnButton;
		[SerializeField] CustomButton m_OffButton;

		///<summary>切替イベント</summary>
		[SerializeField] UnityEvent m_OnToggle;

		// Use this for initialization
		void Start () 
		{
			// Each button sets the state explicitly, so pressing the button that is already on
			// keeps the state and still raises m_OnToggle.
			m_OnButton.AddListerner(OnClickOnButtonCallBack);
			m_OffButton.AddListerner(OnClickOffButtonCallBack);
		}
		
		/// <summary>
		/// セットデシジョン.
		/// </summary>
		/// <param name="isOn">ON状態にするか</param>
		public void SetDecided(bool isOn)
		{
			m_OnButton.IsDecided = isOn;
			// The two buttons are always set to opposite states, so the on button alone tells the
			// current state.
			m_OffButton.IsDecided = !isOn;
		}

		/// <summary>
		/// SetInteractable
		/// <para>ボタンの操作可能状態設定</para>
		/// </summary>
		public void SetInteractable(bool interactable)
		{
			m_OnButton.Interactable = interactable;
			m_OffButton.Interactable = interactable;
		}

		/// <summary>
		/// IsOn
		/// <para>ONの状態か</para>
		/// </summary>
		/// <returns><c>true</c> Onの状態<br>
		/// <c>false</c> Offの状態 </returns>
		public bool IsOn()
		{
			return m_OnButton.IsDecided;
		}

		/// ----------- Listener
		/// <summary>
		/// OnClickOnButtonCallBack
		/// </summary>
		public void OnClickOnButtonCallBack()
		{
			SetDecided(true);
			// Raised after the state is set, so listeners that call IsOn see the new value.
			m_OnToggle.Invoke();
		}

		/// <summary>
		/// OnClickOffButtonCallBack
		/// </summary>
		public void OnClickOffButtonCallBack()
		{
			SetDecided(false);
			m_OnToggle.Invoke();
		}
	}
}
