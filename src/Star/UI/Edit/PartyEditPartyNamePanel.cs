/*
 * Shows the party name and its change button. SetTouchInteractive turns the button and its icon on
 * or off, then has Update request layout rebuilds for 30 frames.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Galvitia;

namespace Star.UI.Edit
{
    //==============================================================================
    /*!
     *	@brief	編成画面パーティ名前変更ボタン（アイコン含む）.
     */
    //==============================================================================
    public class PartyEditPartyNamePanel : MonoBehaviour
    {
        //==============================================================================
        /*!
         *	@brief	パーティ名.
         *	@note	現状直接制御している箇所があるが将来的には全てこちらに統一したい.
         */
        //==============================================================================
        [SerializeField,Tooltip("現状直接制御している箇所があるが将来的には全てこちらに統一したい.")]
        private Text                m_PartyName = null;
        [SerializeField]
        private CustomButton        m_Button = null;
        [SerializeField]
        private GameObject          m_GoIcon = null;

        /// <summary>
        /// -1 means idle; Update requests a rebuild each frame while the count is above 0.
        /// </summary>
        private int                 m_RebuildFrames = -1;


        public void Setup()
        {

        }
        private void Update()
        {
            //リビルド発行用.
            if (0 < m_RebuildFrames)
            {
                --m_RebuildFrames;
                LayoutRebuilder.MarkLayoutForRebuild(this.transform as RectTransform);
            }
        }

        public string GetPartyName() { return m_PartyName.text; }
        public void SetPartyName(string partyName) { m_PartyName.text = partyName; }

        public void SetTouchInteractive(bool interactive)
        {
            // Only the button component is switched; its game object stays active.
            m_Button.enabled = interactive;

            m_GoIcon.SetActive(interactive);

            //当たり判定を拡張するために再描画を適応.
            m_RebuildFrames = 30;
        }
    }
}
