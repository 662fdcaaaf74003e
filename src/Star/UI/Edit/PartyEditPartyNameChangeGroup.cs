/*
 * Wraps the party name change popup and hides which input widget it uses. Text reads and writes go
 * to the TextInput when one is assigned, and to the plain InputField otherwise. The decide button
 * and the plain field are also exposed directly.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Galvitia;


namespace Star.UI.Edit
{
    //==============================================================================
    /*!
     *    @brief    パーティ名前変更画面のグルーピング.
     */
    //==============================================================================
    public class PartyEditPartyNameChangeGroup : UIGroup
    {
        //==============================================================================
        /*!
         *    @brief    名前変更時の入力フィールド.
         */
        //==============================================================================
        [SerializeField]
        private InputField  m_NameChangeInputField = null;
        /// <summary>
        /// Optional second input. When it is set, GetInputFieldText and SetInputFieldText use it
        /// instead of m_NameChangeInputField, while GetInputField still returns the plain field.
        /// </summary>
        [SerializeField]
        private TextInput   m_NameChangeInputFieldEx = null;

        //==============================================================================
        /*!
         *    @brief    名前変更時の入力決定ボタン.
         */
        //==============================================================================
        [SerializeField]
        private CustomButton m_NameChangeDecideButton = null;

        //==============================================================================
        /*!
         *    @brief    変更用インプットフィールドのの取得.
         */
        //==============================================================================
        public InputField GetInputField() { return m_NameChangeInputField; }

        //==============================================================================
        /*!
         *    @brief    変更用インプットボタンの取得.
         */
        //==============================================================================
        public CustomButton GetDecideButton() { return m_NameChangeDecideButton; }

        //==============================================================================
        /*!
         *    @brief    変更用インプットフィールド.
         */
        //==============================================================================
        public string GetInputFieldText()
        {
            // A null TextInput selects the plain InputField, so that field must be assigned in
            // this case.
            if (m_NameChangeInputFieldEx == null)
            {
                return m_NameChangeInputField.text;
            }

            return m_NameChangeInputFieldEx.GetText();
        }

        /// <summary>
        /// Picks the widget the same way as GetInputFieldText, so a value written here is read back
        /// from the same widget.
        /// </summary>
        public void SetInputFieldText(string text)
        {
            if (m_NameChangeInputFieldEx == null)
            {
                m_NameChangeInputField.text = text;
                return;
            }

            m_NameChangeInputFieldEx.SetText(text);
        }
    }
}
