/*
 * Fills the orb information block (icon, name, level text and experience gauge) for one owned
 * master orb, looked up by its management ID. When the ID is -1, which is also the parameter
 * default, it shows the empty "no equipment" state instead.
 */
using System;
using UnityEngine;
using Galvitia;
using UnityEngine.UI;

namespace Star.UI.Edit
{
    /// <summary>
    /// マスターオーブ情報系.
    /// </summary>
    public class MasterOrbInformation : MonoBehaviour
    {
        [SerializeField]
        private OrbIcon     m_Icon = null;
        [SerializeField]
        private Text        m_NameText = null;
        [SerializeField]
        private Text        m_LvText = null;
        [SerializeField]
        private ExpGauge    m_ExpGauge = null;

        /// <summary>
        /// The parameter is a management ID from user data, not a master orb ID; the orb ID used
        /// for the icon and master data is read from the user record.
        /// </summary>
        public void ApplyCurrentEquip(long m_CurrentEquipMasterOrbMngID = -1)
        {
            UserDataManager userDataMng = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
            DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
            //オーブ情報の適応
            if (m_CurrentEquipMasterOrbMngID != -1)
            {
                UserMasterOrbData userMasterOrbData = userDataMng.GetUserMasterOrbData(m_CurrentEquipMasterOrbMngID);
                MasterOrbListDB_Param   orbParam    = dbMng.MasterOrbListDB.GetParam(userMasterOrbData.OrbID);


                m_Icon.Apply(userMasterOrbData.OrbID);
                m_NameText.text = orbParam.m_Name;
                m_LvText.text = userMasterOrbData.Lv + " / " + orbParam.m_LimitLv;

                // The gauge gets the values from GetCurrentExp and GetNextExp for the orb's level
                // and exp table. The level text reads like 3 / 10 for level 3 with limit 10.
                long amount = MasterOrbExpDB_Ext.GetCurrentExp(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.MasterOrbExpDB, userMasterOrbData.Lv, userMasterOrbData.Exp, orbParam.m_ExpTableID);
                m_ExpGauge.SetExpData(userMasterOrbData.Lv, amount, orbParam.m_LimitLv, MasterOrbExpDB_Ext.GetNextExp(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.MasterOrbExpDB, userMasterOrbData.Lv, orbParam.m_ExpTableID));
            }
            //オーブ未装備状態の適応
            else {
                m_Icon.Apply(-1);
                m_NameText.text = "装備無し";
                m_LvText.text = String.Empty;
                // All-zero gauge data and an empty level text make up the empty state.
                m_ExpGauge.SetExpData(0, 0, 0, 0);
            }
        }

    }
}
