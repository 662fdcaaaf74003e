/*
 * Scroll item that draws a library entry's icon from the ID in its MenuLibraryADVLibItemData.
 */
using UnityEngine;

namespace Star.UI.Menu
{
    /// <summary>
    /// 【アイテム】
    /// 君との思い出かき集めADVメニューで新聞や雑誌リスト.
    /// </summary>
    public class MenuLibraryADVLibItem : ScrollItemIcon
    {
        // アイコン
        [SerializeField]
        ADVLibraryIcon m_Icon = null;

        //-------------------------------------------
        // ビューオーバーライド(更新用).

        /// <summary>
        /// データが差し込まれた時に呼ばれる.
        /// </summary>
        protected override void ApplyData()
        {
            MenuLibraryADVLibItemData data = (MenuLibraryADVLibItemData)m_Data;
            // Only the ID is used; the data's title is not shown by this item.
            m_Icon.Apply( data.m_ADVLibID );
        }
    }
}
