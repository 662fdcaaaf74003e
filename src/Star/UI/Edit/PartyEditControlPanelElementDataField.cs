/*
 * Shows the enemy element field of the party edit control panel only in quest editing mode, where
 * it fills the element icons for the currently selected quest. In normal editing the field is
 * hidden. Every mode change restarts the layout-rebuild countdown at the default, so the icon row
 * gets laid out again.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Galvitia;

namespace Star.UI.Edit
{
    //==============================================================================
    /*!
     *	@brief	パーティ編成画面の属性情報パネル、属性アイコンオブジェクト.
     */
    //==============================================================================
    public class PartyEditControlPanelElementDataField : PartyEditControlPanelElement
    {
        [SerializeField]
        private LayoutGroup         m_LayoutGroup = null;
        
        [SerializeField]
        private GameObject          m_EnemyTypeField = null;

        [SerializeField]
        private ElementIconList     m_EnemyType = null;

        //==============================================================================
        /*!
         *	@brief	モードチェンジ.
         */
        //==============================================================================
        public override void SetMode(int mode)
        {
            base.SetMode(mode);

            // The mode numbers come from the standard control panel (0 and 1). The base modes -2
            // and -1 match neither branch and leave the field as it was.
            if(mode == BattlePartyEditStandardControlPanel.BATTLEPARTYEDIT_STANDARDCONTROLLPANEL_MODE_EDITSCENE)
            {
                m_EnemyTypeField.gameObject.SetActive(false);
            }
            else if (mode == BattlePartyEditStandardControlPanel.BATTLEPARTYEDIT_STANDARDCONTROLLPANEL_MODE_QUESTSCENE)
            {
                m_EnemyTypeField.gameObject.SetActive(true);
                // The element icons are filled from whichever quest is selected at the moment
                // SetMode runs.
                m_EnemyType.ApplyNowSelectedQuest();
            }

            //表示を更新しなければならない値が入っている場合があるので, 
            //一定フレーム,更新を促すことにする.
            m_RepaintFrame = DEFAULT_REPAINT_FRAMES;
        }
    }
}
