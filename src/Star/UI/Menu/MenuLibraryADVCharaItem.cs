/*
 * Scroll item that shows a character's nickname, bust image and new marker from a
 * MenuLibraryADVCharaItemData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Menu
{
    /// <summary>
    /// 【アイテム】
    /// 君との思い出かき集めADVメニューでキャラ選択リスト.
    /// </summary>
    public class MenuLibraryADVCharaItem : ScrollItemIcon
    {
        // タイトル名
        [SerializeField]
        Text m_TitleName = null;

        [SerializeField]
        BustImage m_BustImage = null;

        [SerializeField]
        GameObject m_NewIcon = null;

        //-------------------------------------------
        // ビューオーバーライド(更新用).

        /// <summary>
        /// データが差し込まれた時に呼ばれる.
        /// </summary>
        protected override void ApplyData()
        {
            // m_Data must be a MenuLibraryADVCharaItemData; any other type makes the cast throw.
            MenuLibraryADVCharaItemData data = (MenuLibraryADVCharaItemData)m_Data;

            m_TitleName.text = data.m_Title;
            m_BustImage.Apply( data.m_CharaID, BustImage.eBustImageType.Chara );
            m_NewIcon.SetActive( data.m_IsNew );
        }


        public override void Destroy(){
            base.Destroy();
            // The bust image is released along with the item, after the base cleanup.
            m_BustImage.Destroy();
        }
    }
}
