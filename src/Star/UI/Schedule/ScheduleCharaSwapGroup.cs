/*
 * Confirms swapping one scheduled character for another. Open stores the decide callback and fills
 * both icons and nicknames from the two management IDs before showing the group. The decide button
 * runs that callback once and then closes the group.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Schedule
{
    /// <summary>
    /// キャラを交換するかどうかを確認するウィンドウ
    /// </summary>
    public class ScheduleCharaSwapGroup : UIGroup
    {
        [SerializeField]
        private PrefabCloner m_OutCharaCloner = null;

        [SerializeField]
        private Text m_OutCharaNameText = null;

        [SerializeField]
        private PrefabCloner m_InCharaCloner = null;

        [SerializeField]
        private Text m_InCharaNameText = null;

        private System.Action m_OnDecide = null;

        /// <summary>
        /// オープン
        /// </summary>
        public void Open( long outMngID, long inMngID, System.Action OnDecide)
        {
            m_OnDecide = OnDecide;

            m_OutCharaCloner.GetInst<CharaIconWithFrame>().ApplyCharaMngID(outMngID);
            m_InCharaCloner.GetInst<CharaIconWithFrame>().ApplyCharaMngID(inMngID);

            // The nickname comes from looking up the character's NamedType in NamedListDB.
            m_OutCharaNameText.text = GameSystem.Inst.DbMng.NamedListDB.GetParam(GameSystem.Inst.UserDataMng.GetUserCharaData(outMngID).Param.NamedType).m_NickName;
            m_InCharaNameText.text = GameSystem.Inst.DbMng.NamedListDB.GetParam(GameSystem.Inst.UserDataMng.GetUserCharaData(inMngID).Param.NamedType).m_NickName;


            base.Open();
        }

        /// <summary>
        /// 決定コールバック
        /// </summary>
        public void OnClickDecideCallBack()
        {
            // The callback runs before Close, so it still happens while the group is open.
            Action_Ext.Call(m_OnDecide);
            Close();
        }
    }
}
