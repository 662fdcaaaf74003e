/*
 * Debug screen for scheduling and cancelling local notifications. Button handlers read the ID, a
 * delay in seconds, a title and a message from input fields and pass them to static
 * LocalNotificationController methods. The serialized controller reference is only used as a gate,
 * so both register and unregister do nothing when it is unassigned.
 */
using UnityEngine;
using Star.UI;

namespace Star
{
    public class LocalNotificationDebugMain : MonoBehaviour
    {
        [SerializeField] LocalNotificationController m_Controller;
        [SerializeField] InputFieldController m_NoticeID;
        [SerializeField] InputFieldController m_ReceiveSecond;
        [SerializeField] InputFieldController m_NoticeTitle;
        [SerializeField] InputFieldController m_NoticeMessage;

        void Start()
        {
        }

        void RegisterLocalNotification()
        {
            if (m_Controller == null) return;

            // int.Parse throws on empty or non-numeric text, so the ID and seconds fields must
            // hold integers before registering.
            LocalNotificationController.SimpleNotification((int.Parse(m_NoticeID.GetString()))
                                                , int.Parse(m_ReceiveSecond.GetString())
                                                , m_NoticeTitle.GetString()
                                                , m_NoticeMessage.GetString()
                                                , "m_icon"
                                                , "true"
                                                , default(Color));
        }

        void UnregisterLocalNotification()
        {
            if (m_Controller == null) return;

            // Cancels the notification registered under the same ID that is currently in the ID
            // field.
            LocalNotificationController.UnregisterNotification(int.Parse(m_NoticeID.GetString()));
        }

        public void OnClickCheckAgreeButton()
        {
            // Calls RegisterForNotifications directly, without the controller null check used by
            // the other two actions.
            LocalNotificationController.RegisterForNotifications();
        }

        public void OnClickRegisterButton()
        {
            RegisterLocalNotification();
        }

        public void OnClickUnregisterButton()
        {
            UnregisterLocalNotification();
        }
    }
}
