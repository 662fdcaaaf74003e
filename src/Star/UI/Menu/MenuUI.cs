/*
 * Menu screen whose setup, update, open and close do nothing; Destroy only defers to the base
 * class.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace Star.UI.Menu
{
    /// <summary>
    /// メニューインフォメーション.
    /// </summary>
    public class MenuUI : MenuUIBase
    {
        public void Setup()
        {
        }

        private void Update()
        {
        }

        /// <summary>
        /// 開く.
        /// </summary>
        public override void PlayIn()
        {
        }

        /// <summary>
        /// 閉じる.
        /// </summary>
        public override void PlayOut()
        {
        }

        /// <summary>
        /// 廃棄.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// 演出が終了しているか.
        /// </summary>
        /// <returns>TRUE:演出が終了している</returns>
        public override bool IsMenuEnd()
        {
            // Always false, so a caller that waits on IsMenuEnd never sees this screen end.
            return false;
        }

        public void SetEnableObjInput(bool flg)
        {
        }
    }
}
