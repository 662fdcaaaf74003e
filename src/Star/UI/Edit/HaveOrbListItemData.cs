/*
 * Data for one owned orb row. It holds the orb's managed ID and equip state and passes clicks on
 * to a listener together with that ID.
 */
using System;

namespace Star.UI.Edit
{
    /// <summary>
    /// Item icon のデータ
    /// </summary>
    public class HaveOrbListItemData : ScrollItemData
    {
        public long m_OrbMngID;
        public bool m_IsEquip;
        /// <summary>
        /// constructor
        /// </summary>
        public HaveOrbListItemData(long mngID, bool isEquip, Action<long> onClick)
        {
            m_OrbMngID = mngID;
			m_IsEquip = isEquip;
            // Adding a null onClick leaves the event unchanged, because C# delegate combination
            // ignores null.
            OnClick += onClick;
        }

        #region delegeate / events

        public event Action<long> OnClick;

        #endregion

        public override void OnClickItemCallBack()
        {
            // ScrollItemDataのコールバック(ScrollList経由でUI登録時に設定されている)を呼び出す.
            base.OnClickItemCallBack();

            // アイテムのクリックされたときのイベント
            Action_Ext.Call(OnClick, m_OrbMngID);
        }
    }
}
