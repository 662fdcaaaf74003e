/*
 * Scroll entry for a notice banner. ApplyData casts the bound data to InfoUIScrollItemData, sets
 * the banner sprite and period text, and on the first setup hides the New badge and hooks the
 * button to OnClickButton. A tap passes the entry's m_URL to the data's
 * m_InfoUI.OnClickBannerButton. m_IsDoneSetup carries across Refresh calls, so the one-time steps
 * run once per icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
    /// <summary>
    /// スクロールビューに入れるお知らせUI
    /// </summary>
    public class ScrollItemIconForBanner : ScrollItemIcon
    {
        public Image m_BannerImage;
        public Text m_BannerText;
        public Image m_NewIcon;

        public CustomButton m_CustomButton;

        public InfoUIScrollItemData m_ItemData;

        bool m_IsDoneSetup;

        protected override void ApplyData()
        {
            base.ApplyData();
            // The cast throws if the data is another ScrollItemData type, and null data fails on
            // the next line.
            m_ItemData = (InfoUIScrollItemData)m_Data;
            SetBannerSprite(m_ItemData.m_Sprite);
            SetTimeRemaining(m_ItemData.m_startTime, m_ItemData.m_endTime);

            // このアイコンが初めてセットアップされたときだけ呼ばれる
            if (!m_IsDoneSetup)
            {
                // The badge is hidden only on first setup, so a later EnableNewIcon(true) survives
                // refreshes.
                EnableNewIcon(false);

                // Without the m_IsDoneSetup guard, each Refresh would add another listener and one
                // tap would call OnClickButton several times.
                m_CustomButton.m_OnClick.AddListener(this.OnClickButton);

                m_IsDoneSetup = true;
            }
        }

        /// <summary>
        /// バナー画像を指定画像にする
        /// </summary>
        /// <param name="sprite"></param>
        private void SetBannerSprite(Sprite sprite)
        {
            if (m_BannerImage != null)
            {
                m_BannerImage.sprite = sprite;
            }
        }

        /// <summary>
        /// 期間表示を設定文で表示する
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        private void SetTimeRemaining(DateTime startTime, DateTime endTime)
        {
            if(m_BannerText != null)
            {
                // Month and day are not padded, but hour and minute use two digits. Example: month
                // 3, day 5, 9:03 to month 3, day 12, 23:00 gives "▼開催期間 3/5 09:03～3/12 23:00". The
                // year is not shown.
                m_BannerText.text = "▼開催期間 " + string.Format("{0}/{1} {2:D2}:{3:D2}",
                    startTime.Month, startTime.Day, startTime.Hour, startTime.Minute) + "～"
                    + string.Format("{0}/{1} {2:D2}:{3:D2}",
                    endTime.Month, endTime.Day, endTime.Hour, endTime.Minute);
            }
        }

        // New表示の有効無効を呼ぶ
        public void EnableNewIcon( bool flg )
        {
            if (m_NewIcon != null)
            {
                m_NewIcon.enabled = flg;
            }
        }

        /// <summary>
        /// タップされたとき
        /// </summary>
        public void OnClickButton()
        {
            // m_ItemData stays null until ApplyData first runs, so a tap before that does nothing.
            if( m_ItemData != null ){
                m_ItemData.m_InfoUI.OnClickBannerButton( m_ItemData.m_URL );
            }
        }

    }
}
