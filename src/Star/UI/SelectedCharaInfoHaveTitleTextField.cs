/*
 * Adds replaceable body text to the titled info field, reached by index through
 * SelectedCharaInfoState.SetHaveTitleFieldText. A null m_text makes SetText do nothing, and the
 * title behaviour is inherited unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
    public class SelectedCharaInfoHaveTitleTextField : SelectedCharaInfoHaveTitleField
    {
        //----------------------------------------------------------
        // 変数.
        //----------------------------------------------------------
        [SerializeField]
        private Text m_text;

        //----------------------------------------------------------
        // 関数.
        //----------------------------------------------------------
        /// <summary>
        /// テキストを設定.
        /// </summary>
        /// <param name="text">もとの文言を変更したい際の文言.</param>
        public void SetText(string text)
        {
            if (m_text != null)
            {
                m_text.text = text;
            }
        }
    }
}
