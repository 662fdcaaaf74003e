/*
 * Exchange-complete popup whose close button only closes the window.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Mission
{
    /// <summary>
    /// 交換所ウィンドウ.
    /// </summary>
    public class MissionPopUpExchangeComplete : MissionPopUpWindow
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
