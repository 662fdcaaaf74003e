/*
 * Shows one present or history row in a scroll list. ApplyData copies a PresentScrollItemData into
 * the texts, shows the normal or history group and sets the icon by present type. The get button
 * goes through OnClickGetButtonCallBack to the data's ExecuteGetPresent, which passes the present
 * management ID to the data's m_OnClick. SetEnableGet lets the owning menu hide the get icon and
 * turn clicks off.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Star.UI.Present
{
	// クラス定義
	public class PresentScrollItem : ScrollItemIcon
	{
		/// <summary>
		/// ApplyData leaves exactly one of these two groups active, chosen by the data's history
		/// flag.
		/// </summary>
		[SerializeField] private GameObject m_NormalObj = null;
		[SerializeField] private GameObject m_HistoryObj = null;

		//プレゼントアイコン
		[SerializeField]
		private PrefabCloner m_VariableIconWithFrameCloner = null;

        //個々のgroup
        //Common//

        //名前
		[SerializeField]
		private Text m_NameText = null;

        //Present//

        //開催期間
		[SerializeField]
		private Text m_DeadLineText = null;

		//内容
		[SerializeField]
		private Text m_DescriptText = null;

        //History//

        //配布日
		[SerializeField]
		private Text m_CreatedText = null;

        // 受取日
		[SerializeField]
		private Text m_ReceivedText=null;

        [SerializeField]
        private GameObject m_GetIcon = null;

        //==============================================================
        // 関数
        //==============================================================

		/// <summary>
		/// １アイテムの選択可能状態を設定
		/// </summary>
		public void SetEnableGet(bool flg)
		{
			// Both the icon and m_IsEnableClick follow the flag, so false also makes
			// OnClickGetButtonCallBack ignore taps.
			this.m_GetIcon.SetActive(flg);
			m_IsEnableClick = flg;
		}

        protected override void ApplyData()
        {

            // m_Data must be a PresentScrollItemData; the cast throws otherwise.
            PresentScrollItemData selfData = (PresentScrollItemData)m_Data;
            m_NameText.text = selfData.m_Name;
            // With a deadline, the PresentDate text is filled with year, month, day, hour and
            // minute in that order; without one, a fixed no-deadline text is shown.
            if (selfData.m_IsExistDeadline)
            {
                m_DeadLineText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.PresentDate,
                    selfData.m_DeadLine.Year, selfData.m_DeadLine.Month, selfData.m_DeadLine.Day, selfData.m_DeadLine.Hour, selfData.m_DeadLine.Minute);
            }
            else
            {
                m_DeadLineText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.PresentNoExistDeadLine);
            }

            // Created and received dates are written for every row, history or not; only the group
            // visibility below differs.
            m_CreatedText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.PresentDate,
             selfData.m_CreatedAt.Year, selfData.m_CreatedAt.Month, selfData.m_CreatedAt.Day, selfData.m_CreatedAt.Hour, selfData.m_CreatedAt.Minute);

            m_ReceivedText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.PresentDate,
            selfData.m_ReceivedAt.Year, selfData.m_ReceivedAt.Month, selfData.m_ReceivedAt.Day, selfData.m_ReceivedAt.Hour, selfData.m_ReceivedAt.Minute);

            m_DescriptText.text = selfData.m_Descript;

            // Each group is toggled only when its current state differs from the wanted one.
            if (selfData.m_IsHistroy)
            {
                if(!m_HistoryObj.activeSelf)
                {
                    m_HistoryObj.SetActive(true);
                }

                if(m_NormalObj.activeSelf)
                {
                    m_NormalObj.SetActive(false);
                }
            }
            else
            {
                if(!m_NormalObj.activeSelf)
                {
                    m_NormalObj.SetActive(true);
                }

                if(m_HistoryObj.activeSelf)
                {
                    m_HistoryObj.SetActive(false);
                }
            }

            //アイテムの種類を元に描画の設定を記載
            switch (selfData.m_Type)
            {
                // Both gem types share one icon, KRRPoint and Gold take no ID, and any type not
                // listed leaves the icon unchanged.
                case ePresentType.Chara:
                    m_VariableIconWithFrameCloner.GetInst<VariableIconWithFrame>().ApplyChara(selfData.m_ID);
                    break;
                case ePresentType.Item:
                    m_VariableIconWithFrameCloner.GetInst<VariableIconWithFrame>().ApplyItem(selfData.m_ID);
                    break;
                case ePresentType.Weapon:
                    m_VariableIconWithFrameCloner.GetInst<VariableIconWithFrame>().ApplyWeapon(selfData.m_ID);
                    break;
                case ePresentType.TownFacility:
                    m_VariableIconWithFrameCloner.GetInst<VariableIconWithFrame>().ApplyTownObject(selfData.m_ID, 1);
                    break;
                case ePresentType.RoomObject:
                    m_VariableIconWithFrameCloner.GetInst<VariableIconWithFrame>().ApplyRoomObject(selfData.m_ID);
                    break;
                case ePresentType.MasterOrb:
                    m_VariableIconWithFrameCloner.GetInst<VariableIconWithFrame>().ApplyOrb(selfData.m_ID);
                    break;
                case ePresentType.KRRPoint:
                    m_VariableIconWithFrameCloner.GetInst<VariableIconWithFrame>().ApplyDorrivik();
                    break;
                case ePresentType.Gold:
                    m_VariableIconWithFrameCloner.GetInst<VariableIconWithFrame>().ApplyGold();
                    break;
                case ePresentType.UnlimitedGem:
                case ePresentType.LimitedGem:
                    m_VariableIconWithFrameCloner.GetInst<VariableIconWithFrame>().ApplyGem();
                    break;
            }
        }

        /// <summary>
        /// アイテムの押下
        /// </summary>
        public void OnClickGetButtonCallBack()
        {
            // Taps do nothing on history rows or while SetEnableGet has turned clicks off;
            // otherwise the data invokes its m_OnClick with m_PresentMngID, so that callback must
            // be set.
            PresentScrollItemData selfData = ((PresentScrollItemData)m_Data);
			if(!selfData.m_IsHistroy && m_IsEnableClick)
			{
            	selfData.ExecuteGetPresent();
			}
        }
	}
}
