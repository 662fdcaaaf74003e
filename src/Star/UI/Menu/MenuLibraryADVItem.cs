/*
 * Scroll item for one ADV entry. It shows the title and allows a press when unlocked, or shows the
 * lock text with the button disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Menu
{
    /// <summary>
    /// 【アイテム】
    /// 君との思い出かき集めADVメニューでADVリスト.
    /// </summary>
    public class MenuLibraryADVItem : ScrollItemIcon
    {
        // タイトル名
        [SerializeField]
        private Text m_TitleName = null;

        [SerializeField]
        private CustomButton m_Button = null;

        [SerializeField]
        private GameObject m_NewIcon = null;

        //-------------------------------------------
        // ビューオーバーライド(更新用).

        protected override void ApplyData()
        {
            MenuLibraryADVItemData data = (MenuLibraryADVItemData)m_Data;
            // A null lock text means unlocked; otherwise the lock text replaces the title.
            if( data.m_LockText == null ){
                m_TitleName.text = data.m_Title;
                m_Button.Interactable = true;
            }else{
                m_TitleName.text = data.m_LockText;
                m_Button.Interactable = false;
            }
            // The new marker follows m_IsNew whether or not the entry is locked.
            m_NewIcon.SetActive( data.m_IsNew );
        }
    }
}
