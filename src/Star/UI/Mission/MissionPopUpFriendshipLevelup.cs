/*
 * Friendship level-up popup that closes on its close button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Mission
{
    /// <summary>
    /// 親密度レベルアップウィンドウ.
    /// </summary>
    public class MissionPopUpFriendshipLevelup : MissionPopUpWindow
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
