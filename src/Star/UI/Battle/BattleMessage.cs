/*
 * Top-of-screen battle message. SetMessage shows the text and starts a 1.5 s countdown, and Update
 * hides the body when the countdown runs out. A countdown of 0 leaves the message up until it is
 * replaced.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	// 画面上部のバトルメッセージ(技名・状態の通知).
	public class BattleMessage : MonoBehaviour
	{
		// 自動で消えるまでの秒数.
		private const float DISPLAY_SEC = 1.5f;

		[SerializeField]
		private Text m_Text = null;
		[SerializeField]
		private GameObject m_Body = null;

		/// <summary>
		/// Seconds left before the message hides itself; 0 or less means no countdown is running.
		/// </summary>
		private float m_HideSec;

		public void Setup()
		{
			m_Text.text = string.Empty;
			m_Body.SetActive(false);
			m_HideSec = 0f;
		}

		// isAutoHide なら一定時間後に消える. false なら次のメッセージまで出し続ける.
		public void SetMessage(string message, bool isAutoHide = true)
		{
			m_Text.text = message;
			// Empty text hides the body at once, whatever isAutoHide is.
			m_Body.SetActive(!string.IsNullOrEmpty(message));
			m_HideSec = isAutoHide ? DISPLAY_SEC : 0f;
		}

		private void Update()
		{
			// Does nothing while idle. The second check hides the body only on the frame the
			// countdown reaches zero.
			if (m_HideSec <= 0f)
			{
				return;
			}
			m_HideSec -= Time.deltaTime;
			if (m_HideSec <= 0f)
			{
				m_Body.SetActive(false);
			}
		}
	}
}
