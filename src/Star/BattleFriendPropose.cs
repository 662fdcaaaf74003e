/*
 * Shows a friend-request prompt during battle. Open fills the list item with the friend's data, a
 * Yes click sends a proposal request for that friend's ID, and the response callback closes the
 * group.
 */
using Star.UI.Menu;
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
    namespace UI
    {
        namespace Battle
        {
            public class BattleFriendPropose : UIGroup
            {
                [SerializeField]
                MenuFriendListItem m_Item = default;

                FriendManager.FriendData m_FriendData = null;

                public void Open(FriendManager.FriendData friendData)
                {
                    base.Open();

                    m_FriendData = friendData;

                    IFriendUIData data = new IFriendUIData(m_FriendData, null);
                    m_Item.SetItemData(data);
                }

                public void OnClickYesCallBack()
                {
                    GameSystem.Inst.FriendMng.Request_Propose(m_FriendData.m_ID, OnResponse);
                }

                /// <summary>
                /// The group closes whether or not the request failed, because isErr is never
                /// checked.
                /// </summary>
                public void OnResponse(bool isErr)
                {
                    Close();
                }
            }
        }
    }
}
