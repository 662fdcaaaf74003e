/*
 * Shows or hides the locked overlay of a voice-list row: a null message hides both the block sheet
 * and the message text, while a non-null message shows both with that text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
    /// <summary>
    /// キャラクタープロフィール画面でキャラクターの会話リストの1つ1つのアイテムに適用されるロック演出
    /// </summary>
    public class SelectedCharaInfoVoiceListItemLock : ScrollItemIcon
    {
        //----------------------------------------------------------
        // 変数.
        //----------------------------------------------------------
        //解放コンテンツ一枚絵
        [SerializeField]
        private GameObject m_BlockSheet;
        //解放条件のメッセージ
        [SerializeField]
        private Text m_Message;

        //----------------------------------------------------------
        // 関数.
        //----------------------------------------------------------
        public void SetLock(string conditionMeesage)
        {
            // Null is the unlocked signal that SelectedCharaInfoVoiceListItem sends when no
            // friendship requirement remains.
            if (conditionMeesage == null)
            {
                m_BlockSheet.SetActive(false);
                m_Message.gameObject.SetActive(false);
            }
            else
            {
                m_BlockSheet.SetActive(true);
                m_Message.gameObject.SetActive(true);
                m_Message.text = conditionMeesage;
            }
        }
    }
}
