/*
 * Fills one scroll row for a support character candidate, using a QuestFriendSelectItemData. The
 * row shows the character icon, user and character names, weapon name, padded user level, last
 * login text and a friend marker. Destroy also tears down the icon instance held by the cloner.
 * OpenSupportCharaDetail shows the row's support data in the detail viewer.
 */
using UnityEngine;
using UnityEngine.UI;


using PlayerRequestTypes;

namespace Star.UI.Quest
{
    public class QuestFriendSelectItem : ScrollItemIcon
    {
        [SerializeField]
        PrefabCloner m_CharaIconCloner;

        [SerializeField]
        Text m_UserNameText;

        [SerializeField]
        Text m_CharaNameText;

        [SerializeField]
        Text m_WeaponNameText;

        [SerializeField]
        Text m_UserLvText;

        [SerializeField]
        Text m_LogInTimeText;
        
        [SerializeField]
        SwapObj m_FriendSwapObj;


        protected override void ApplyData()
        {
            base.ApplyData();
            
            // m_Data must be a QuestFriendSelectItemData; any other ScrollItemData type makes this
            // cast throw.
            QuestFriendSelectItemData quest_data = (QuestFriendSelectItemData)m_Data;

            m_CharaIconCloner.GetInst<CharaIconWithFrame>().ApplySupport(quest_data.m_SupportData);
            m_CharaIconCloner.GetInst<CharaIconWithFrame>().ChangeDetailTextToSupportSelectSort();

            m_UserNameText.text = quest_data.m_UserName;

            //キャラ名
            m_CharaNameText.text = CharacterListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB, quest_data.m_CharaID).m_Name;

            //武器名
            if(quest_data.m_WeaponID == -1) { m_WeaponNameText.text = "装備無し"; }
            else { m_WeaponNameText.text = WeaponListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB, quest_data.m_WeaponID).m_WeaponName; }

            // The level is right-aligned to three characters: 7 becomes "  7" and 120 stays "120".
            // Longer numbers are not cut.
            m_UserLvText.text = quest_data.m_UserLv.ToString().PadLeft(3);

            m_LogInTimeText.text = UIUtility.GetLastLoginString(quest_data.m_LogInTime);
            
            // Swap index 0 is used for friends and index 1 for any other relation type.
            if(quest_data.m_IsFriend)
            {
                m_FriendSwapObj.Swap(0);
            }
            else
            {
                m_FriendSwapObj.Swap(1);
            }

        }

        public override void Destroy()
        {
            base.Destroy();
            m_CharaIconCloner.GetInst<CharaIconWithFrame>().Destroy();
        }

        public void OpenSupportCharaDetail()
        {
            QuestFriendSelectItemData quest_data = (QuestFriendSelectItemData)m_Data;

            SingletonMonoBehaviour<CharaDetailPlayer>.Inst.Open(quest_data.m_SupportData,false);
        }
    }

}
