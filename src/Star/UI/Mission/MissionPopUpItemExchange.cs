/*
 * Item-exchange popup in which the yes and close buttons both only close the window.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Mission
{
    /// <summary>
    /// アイテム交換ウィンドウ.
    /// </summary>
    public class MissionPopUpItemExchange : MissionPopUpWindow
    {

        /// <summary>
        /// YESボタンが押された.
        /// </summary>
        public void OnYesButtonCallBack()
        {
            Close();
        }

        /// <summary>
        /// 閉じる.
        /// </summary>
        public void OnCloseButtonCallBack()
        {
            Close();
        }

    }
}
