/*
 * Shows one row of the notification settings list and carries that row's data. MenuNoticeItem
 * draws the title, toggle state and interactability from its MenuNoticeItemData. When the toggle
 * is clicked, the item copies the toggle's state into the data and has the data raise OnSwitch
 * with its push kind and the new flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Menu
{
    public class MenuNoticeItem : ScrollItemIcon
    {
        [SerializeField] Text m_TitleName = null;
        [SerializeField] ToggleSwitch m_ToggleSwitch = null;

        /// <summary>
        /// This public entry redraws an item that no scroll view refreshes, such as the "All" row
        /// in MenuNotificationUI.
        /// </summary>
        public void Apply()
        {
            ApplyData();
        }


        protected override void ApplyData()
        {
            // The cast requires m_Data to be a MenuNoticeItemData; any other data type throws
            // InvalidCastException.
            MenuNoticeItemData data = (MenuNoticeItemData)m_Data;
            m_TitleName.text = data.m_Title;
            m_ToggleSwitch.SetDecided(data.m_Flag);
            m_ToggleSwitch.SetInteractable(data.m_Interactable);
        }

        public void OnClickToggleSwitchCallBack()
        {
            MenuNoticeItemData data = (MenuNoticeItemData)m_Data;
            // The flag is written before the event fires, so OnSwitch passes the toggle's new
            // state.
            data.m_Flag = m_ToggleSwitch.IsOn();
            // 対応する機能を動かす
            data.OnClickCallBack();
        }
    }

    public class MenuNoticeItemData : ScrollItemData
    {
        //=============================================
        // public field
        //=============================================
        public NotificationController.ePush m_Push;
        public string m_Title;
        public bool m_Flag;
        /// <summary>
        /// When false, the toggle cannot be clicked. MenuNotificationUI sets this from the "All"
        /// switch.
        /// </summary>
        public bool m_Interactable;

        public MenuNoticeItemData(NotificationController.ePush push, string title, bool flg, bool interactable)
        {
            m_Push = push;
            m_Title = title;
            m_Flag = flg;
            m_Interactable = interactable;
        }

        //=============================================
        // event listener
        //=============================================
        public event System.Action<NotificationController.ePush, bool> OnSwitch;

        public void OnClickCallBack()
        {
            // 登録されているモノを発火
            Action_Ext.Call(OnSwitch, m_Push,m_Flag);
        }
    }
}
