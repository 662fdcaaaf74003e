/*
 * Shows the shared button panel of the party edit screen in one of two modes. In normal editing
 * (0) the decide button is hidden; in quest editing (1) it is shown and enabled only for a usable
 * party. In both modes the reset button is enabled whenever the selected party is not empty.
 * SetMode also passes the mode to the element data field and extends this panel's own
 * layout-rebuild countdown past that field's. OnChangePage re-checks both buttons when the
 * selected party changes.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Galvitia;


namespace Star.UI.Edit
{
    //==============================================================================
    /*!
     *	@brief	パーティ編成画面の共通ボタンパネル.
     */
    //==============================================================================
    public class BattlePartyEditStandardControlPanel : PartyEditControlPanel
    {
        //==============================================================================
        /*!
         *	@brief	パーティ編成画面の共通ボタンパネル 通常編成モード.
         */
        //==============================================================================
        public const int BATTLEPARTYEDIT_STANDARDCONTROLLPANEL_MODE_EDITSCENE = 0;

        //==============================================================================
        /*!
         *	@brief	パーティ編成画面の共通ボタンパネル クエスト編成モード.
         */
        //==============================================================================
        public const int BATTLEPARTYEDIT_STANDARDCONTROLLPANEL_MODE_QUESTSCENE = 1;


        //==============================================================================
        /**
         * Serialize.
         */
        //==============================================================================
        [SerializeField]
        private PartyEditMainGroup  m_MainGroup = null;

        [SerializeField]
        private PartyEditControlPanelElementDataField   m_ElementDataPanel = null;

        [SerializeField]
        protected CustomButton                          m_ResetButton = null;

        [SerializeField]
        private CustomButton                            m_DecideButton = null;


        //==============================================================================
        /*!
         *	@brief	モード切替.
         */
        //==============================================================================
        public override void SetMode(int mode)
        {
            base.SetMode(mode);

            // The child panel is switched first, so its freshly restarted repaint counter can be
            // read at the end of this method.
            m_ElementDataPanel.SetMode(mode);

            // Modes -2 and -1 from the base match neither branch, so the decide button keeps its
            // previous visibility in those modes.
            if(mode == BATTLEPARTYEDIT_STANDARDCONTROLLPANEL_MODE_EDITSCENE)
            {
                m_DecideButton.gameObject.SetActive(false);
            }
            else if(mode == BATTLEPARTYEDIT_STANDARDCONTROLLPANEL_MODE_QUESTSCENE)
            {
                m_DecideButton.gameObject.SetActive(true);
                m_DecideButton.Interactable = EditUtility.IsAvailableParty(m_MainGroup.SelectPartyIndex);
            }

            // The reset button is enabled for any party that has at least one member, whether or
            // not it is usable.
            m_ResetButton.Interactable = !EditUtility.IsEmptyBattleParty(m_MainGroup.SelectPartyIndex);

            // Rebuilds for the child's remaining frames plus the default. Right after the child's
            // SetMode that is 150 + 150 = 300 frames, so this panel keeps rebuilding after the
            // child has stopped.
            m_RepaintFrame = m_ElementDataPanel.GetRepaintFrame() + DEFAULT_REPAINT_FRAMES;
        }

        //==============================================================================
        /*!
         *	@brief	ページ変更通知.
         */
        //==============================================================================
        public void OnChangePage()
        {
            //編成可能かどうか.
            m_DecideButton.Interactable = EditUtility.IsAvailableParty(m_MainGroup.SelectPartyIndex);
            // Both buttons are re-checked on every page change. The decide button's interactable
            // state is updated even while it is hidden in edit mode.
            m_ResetButton.Interactable = !EditUtility.IsEmptyBattleParty(m_MainGroup.SelectPartyIndex);
        }
    }
}
