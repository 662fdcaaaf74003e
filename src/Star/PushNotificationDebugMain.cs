/*
 * Debug screen where one button shows a window and registers the device for push notifications,
 * and the next click hides the window and unregisters it. A second button copies the controller's
 * log into a text field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	/// <summary>
	/// Push notification sample class.
	/// </summary>
	public class PushNotificationDebugMain : MonoBehaviour
	{
		[SerializeField]
		private PushNotificationController m_Controller = null;
		[SerializeField]
		private GameObject m_Window = null;
		[SerializeField]
		private Text m_RegisterUnregisterButtonText = null;
		[SerializeField]
		private Text m_Log = null;

		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{

		}

		private void RegisterPushNotification()
		{
			// With no controller assigned, registration is skipped, but the window and button
			// label still flip.
			if (m_Controller == null)
			{
				return;
			}
			m_Controller.RegisterDevice();
		}
		private void UnregisterPushNotification()
		{
			if (m_Controller == null)
			{
				return;
			}
			m_Controller.UnregisterDevice();
		}

		/// <summary>
		/// push notification register unregister button.
		/// </summary>
		public void OnClickRegisterUnregisterButton()
		{
			if (m_Window == null)
			{
				return;
			}
			// The window's active state is the only record of whether the device was registered,
			// so it decides which action this click takes.
			if (m_Window.activeSelf == false)
			{
				m_Window.SetActive(true);

				RegisterPushNotification();

				if (m_RegisterUnregisterButtonText != null)
				{
					m_RegisterUnregisterButtonText.text = "Unregister";
				}
			}
			else
			{
				m_Window.SetActive(false);

				UnregisterPushNotification();

				if (m_RegisterUnregisterButtonText != null)
				{
					m_RegisterUnregisterButtonText.text = "Register";
				}
			}
		}
		/// <summary>
		/// push notification log update button.
		/// </summary>
		public void OnClickUpdateLog()
		{
			if (m_Log == null)
			{
				return;
			}
			m_Log.text = m_Controller.GetLog();
		}
	}
}
