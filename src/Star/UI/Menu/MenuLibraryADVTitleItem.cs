/*
 * Scroll item that shows a title's logo and new marker from a MenuLibraryADVTitleItemData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Menu
{
    /// <summary>
    /// 【アイテム】
    /// 君との思い出かき集めADVメニューでタイトルリスト.
    /// </summary>
    public class MenuLibraryADVTitleItem : ScrollItemIcon
    {
        // タイトル名
        [SerializeField]
        ContentTitleLogo m_Logo = null;

        [SerializeField]
        GameObject m_NewIcon = null;

        //-------------------------------------------
        // ビューオーバーライド(更新用).

        /// <summary>
        /// データが差し込まれた時に呼ばれる.
        /// </summary>
        protected override void ApplyData()
        {
            MenuLibraryADVTitleItemData data = (MenuLibraryADVTitleItemData)m_Data;

            // The logo is chosen from the title type alone.
            m_Logo.Apply(data.m_Title);
            m_NewIcon.SetActive( data.m_IsNew );
        }
    }
}
