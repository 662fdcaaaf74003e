/*
 * Mission-complete popup that closes on its close button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Mission
{
    /// <summary>
    /// ミッション達成ウィンドウ.
    /// </summary>
    public class MissionPopUpMissionComplete : MissionPopUpWindow
    {
        /// <summary>
        /// 閉じる.
        /// </summary>
        public void OnCloseButtonCallBack()
        {
            Close();
        }
    }
}
