/*
 * Character upgrade edit screen built on the generic edit UI with UpgradeMaterialPanel. Simulate
 * runs the upgrade simulation on the selected materials, and the after-data conversion turns its
 * output into preview data. ApplyMaterialPanel enables the decide button, limits further increases
 * and shows the experience and cost.
 */
using UnityEngine;
using Star.UI.Global;

namespace Star.UI.Edit
{
    public class UpgradeUI : CharaEditSceneUI<UpgradeMaterialPanel, EditUtility.SimulateUpgradeParam>
    {
        protected override EditUtility.SimulateUpgradeParam Simulate(EquipWeaponCharacterDataController cdc)
        {
            SelectItemPanel.UseItemInfos useInfos = m_MaterialPanel.GetSelectItemInfos();
            EditUtility.SimulateUpgradeParam result = EditUtility.SimulateUpgrade(cdc.GetCharaMngId(), useInfos);

            return result;
        }

        protected override CharacterDataController ConvertSimulateParamToAfterCharacterData(EditUtility.SimulateUpgradeParam param)
        {
            // Returns no preview when there is no simulation, no selection info, or GetNum(0)
            // reports zero or less. In those cases null stands for no after state.
            if (param == null)
            {
                return null;
            }

            SelectItemPanel.UseItemInfos useInfos = m_MaterialPanel.GetSelectItemInfos();
            int useAmount = 0;
            if (useInfos != null)
            {
                useAmount = useInfos.GetNum(0);
            }

            if (useAmount <= 0)
            {
                return null;
            }

            return new AfterUpgradeCharacterController().Setup(new AfterUpgradeParamWrapper(param));
        }

        protected override void ApplyMaterialPanel(EditUtility.SimulateUpgradeParam param)
        {
            SelectItemPanel.UseItemInfos useInfos = m_MaterialPanel.GetSelectItemInfos();
            bool isSelectedSomething = false;
            if (useInfos != null)
            {
                isSelectedSomething = useInfos.IsSomethingSelected();
            }

            // Decide is enabled only when gold covers param.amount and something is selected.
            m_MaterialPanel.SetDecideButtonInteractable(!(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.IsShortOfGold(param.amount) || !isSelectedSomething));
            // Example: after.Lv 50 with MaxLv 50 gives false, so the panel stops accepting more
            // material.
            m_MaterialPanel.IsEnableIncrease = param.after.Lv < param.nowUserCharaData.Param.MaxLv;

            // 選択した素材の群に対し、強化の成功率などを表示する
            m_MaterialPanel.GetUpgradeInfoPanel().Apply(param.exp, param.amount);
        }

        protected override eText_MessageDB GetCheckWindowTitle()
        {
            return eText_MessageDB.CharacterUpgradeCheckWindowTitle;
        }
        protected override eText_MessageDB GetCheckWindowMessage()
        {
            return eText_MessageDB.CharacterUpgradeCheckWindowMessage;
        }

        /// <summary>
        /// Clears the selections first so that the following Refresh works from an empty selection.
        /// </summary>
        public void OnClickResetButtonCallBack()
        {
            m_MaterialPanel.ResetUseItem();

            Refresh();
        }

        [System.Obsolete]
        public SelectItemPanel GetSelectItemPanel()
        {
            if (m_MaterialPanel == null) return null;

            return m_MaterialPanel.GetSelectItemPanel();
        }

        public SelectItemPanel.UseItemInfos GetSelectItemInfos()
        {
            if (m_MaterialPanel == null) return null;

            return m_MaterialPanel.GetSelectItemInfos();
        }
    }
}
