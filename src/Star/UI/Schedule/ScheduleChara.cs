/*
 * Shows one character slot on the schedule screen. Apply stores the slot index and character
 * management ID, then shows either an icon built from the ID or an empty placeholder when the ID
 * is -1. A click reports the slot index through OnClickScheduleChara, and a long press opens the
 * character detail view for the stored ID.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Schedule
{
    /// <summary>
    /// じかんわり画面のキャラアイコン
    /// </summary>
    public class ScheduleChara : MonoBehaviour {
        
        public event System.Action<int> OnClickScheduleChara;

        int m_MemberIdx;
        /// <summary>
        /// -1 marks an empty slot, both here and in Apply's argument.
        /// </summary>
        long m_CharaMngID = -1;
        
        [SerializeField]
        GameObject m_Body = null;
        [SerializeField]
        GameObject m_EmptyBody = null;
        [SerializeField]
        PrefabCloner m_IconCloner = null;

        public long GetCharaMngID()
        {
            return m_CharaMngID;
        }
    
        public void Apply(int idx, long charaMngID)
        {
            m_MemberIdx = idx;
            m_CharaMngID = charaMngID;

            // Any ID other than -1 swaps in the body and rebuilds the icon; -1 shows the empty
            // body and destroys the icon.
            if (charaMngID != -1)
            {
                m_EmptyBody.SetActive(false);
                m_Body.SetActive(true);

                UserCharacterData charaData = GameSystem.Inst.UserDataMng.GetUserCharaData(charaMngID);
                int charaID = charaData.Param.CharaID;

                m_IconCloner.GetInst<CharaIconWithFrame>().ApplyCharaMngID(charaMngID);
            }
            else
            {
                m_Body.SetActive(false);
                m_EmptyBody.SetActive(true);

                m_IconCloner.GetInst<CharaIconWithFrame>().Destroy();
            }
        }

        /// <summary>
        /// Always destroys the current icon, then rebuilds it from the stored ID unless that ID is
        /// -1.
        /// </summary>
        public void Refresh()
        {
            m_IconCloner.GetInst<CharaIconWithFrame>().Destroy();
            if (m_CharaMngID != -1)
            {
                m_IconCloner.GetInst<CharaIconWithFrame>().ApplyCharaMngID(m_CharaMngID);
            }
        }

        public void Destroy() 
        {
            m_IconCloner.GetInst<CharaIconWithFrame>().Destroy();
        }

        public void OnClickCallBack()
        {
            Action_Ext.Call(OnClickScheduleChara, m_MemberIdx);
        }

		/// <summary>
		/// 長押しコールバック
		/// </summary>
		public void OnHoldCallBack()
		{
            SingletonMonoBehaviour<CharaDetailPlayer>.Inst.Open(m_CharaMngID, false);
        }
    }
}
