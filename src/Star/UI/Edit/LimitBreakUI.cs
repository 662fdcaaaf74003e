/*
 * Binds the limit-break screen to the generic character edit UI. The simulation comes from
 * EditUtility.SimulateLimitBreak, and an after-state character is built only while a material slot
 * is selected in the panel, so no preview appears without a selection. Choice buttons forward
 * their index to the panel's toggle.
 */
using UnityEngine;

namespace Star.UI.Edit
{
    public class LimitBreakUI : CharaEditSceneUI<LimitBreakMaterialPanel, EditUtility.SimulateLimitBreakParam>
    {
        protected override EditUtility.SimulateLimitBreakParam Simulate(EquipWeaponCharacterDataController cdc)
        {
            EditUtility.SimulateLimitBreakParam param = EditUtility.SimulateLimitBreak(cdc.GetCharaMngId());
            return param;
        }

        protected override CharacterDataController ConvertSimulateParamToAfterCharacterData(EditUtility.SimulateLimitBreakParam param)
        {
            if (param == null)
            {
                return null;
            }

            CharacterDataController cdc = null;
            // With no selection (index -1) this returns null, the same as when there is no
            // simulation result.
            if( 0 <= m_MaterialPanel.GetSelectButtonIdx() )
            {
                cdc = new AfterLimitBreakCharacterController().Setup(new AfterLimitBreakParamWrapper(param));
            }
            return cdc;
        }

        protected override eText_MessageDB GetCheckWindowTitle()
        {
            return eText_MessageDB.CharacterLimitBreakCheckWindowTitle;
        }

        protected override eText_MessageDB GetCheckWindowMessage()
        {
            return eText_MessageDB.CharacterLimitBreakCheckWindowMessage;
        }
        
        public void OnClickChoicesButton(int idx)
        {
            m_MaterialPanel.OnClickSelectButton(idx);
        }
    }
}
