/*
 * Holds the data for one support candidate row. At construction it copies the display fields out
 * of the friend and support records, so neither record may be null. Both records are kept so that
 * a click can pass them to OnClick.
 */
using System;

using PlayerResponseTypes;
using PlayerRequestTypes;

namespace Star.UI.Quest
{
    public class QuestFriendSelectItemData : ScrollItemData
    {
        public string m_UserName;
        public int m_UserLv;
        public int m_CharaID;
        public int m_WeaponID;
        public DateTime m_LogInTime;
        public bool m_IsFriend;

        public FriendManager.FriendData m_FriendData;
        public UserSupportData m_SupportData;

        public event Action<FriendManager.FriendData, UserSupportData> OnClick;

        public QuestFriendSelectItemData(FriendManager.FriendData friendData, UserSupportData supportData, Action<FriendManager.FriendData, UserSupportData> onClick)
        {
            m_FriendData = friendData;
            m_SupportData = supportData;
            m_UserName = friendData.m_Name;
            m_UserLv = friendData.m_Lv;
            m_CharaID = supportData.CharaID;
            m_WeaponID = supportData.WeaponID;
            m_LogInTime = friendData.m_LastLoginAt;
            // The row counts as a friend only when the relation type is exactly Friend.
            m_IsFriend = friendData.m_Type == FriendDefine.eType.Friend;

            // Plain assignment replaces any handlers attached earlier with the one passed in.
            OnClick = onClick;
        }

        public override void OnClickItemCallBack()
        {
            base.OnClickItemCallBack();
            // The base click handling runs first, then the handler receives the original friend
            // and support records.
            OnClick?.Call(m_FriendData, m_SupportData);
        }
    }
}
