/*
 * Shows the button only while rendering is enabled and at least one ADV is scheduled.
 * SetEnableRender stores the flag and applies it. SetScheduleAdvIDs stores the list and reapplies
 * the stored flag, so the calls can come in either order with the same result.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Star.UI.Global;

namespace Star.UI.Room
{
    public class ADVButton : MonoBehaviour
    {
        //===================================================================================
        // メンバ変数＆プロパティ
        //===================================================================================

        [SerializeField] CustomButton m_Button = null;

        // 現在の部屋で始められる予定のADV一覧
        private List<int> m_ScheduleAdvIDs = null;
        /// <summary>
        /// Returns the stored list reference as passed in; null until SetScheduleAdvIDs is called.
        /// </summary>
        public List<int> ScheduleAdvIDs { get { return m_ScheduleAdvIDs; } }

        // 新版用。「ADVルーム」か一般ルームかで挙動を変更
        private bool m_IsEnableRender = true;
        
        //===================================================================================
        // 関数群
        //===================================================================================

        /// <summary>
        /// 開始予定のADV一覧を設定する
        /// </summary>
        /// <param name="scheduleAdvIDs"></param>
        public void SetScheduleAdvIDs(List<int> scheduleAdvIDs)
        {
            m_ScheduleAdvIDs = scheduleAdvIDs;

            // 再度表示非表示を設定
            SetEnableRender(m_IsEnableRender);
        }

        /// <summary>
        /// 表示・非表示を設定
        /// </summary>
        /// <param name="flg"></param>
        public void SetEnableRender(bool flg)
        {
            m_IsEnableRender = flg;

            // A null or empty list hides the button even when rendering is enabled.
            if(m_IsEnableRender == true && m_ScheduleAdvIDs != null && m_ScheduleAdvIDs.Count > 0){
                this.gameObject.SetActive(true);
            }else{
                this.gameObject.SetActive(false);
            }
        }
    }
}
