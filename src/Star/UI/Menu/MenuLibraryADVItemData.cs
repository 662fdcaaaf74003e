/*
 * Display data for one ADV entry, which carries its ID back through OnClickCallBack when pressed.
 */
using System;

namespace Star.UI.Menu
{
    /// <summary>
    /// 君との思い出かき集めADVメニューでADVリスト用データ.
    /// </summary>
    public class MenuLibraryADVItemData : ScrollItemData
    {
        public string m_Title;
        public int m_ADVID;
        public string m_LockText;
        public bool m_IsNew;

        public MenuLibraryADVItemData( int advID ){
            m_ADVID = advID;
            m_Title = GameSystem.Inst.DbMng.ADVListDB.GetParam(advID).m_Title;
            // Null when the ADV is unlocked; MenuLibraryADVItem disables the button otherwise.
            m_LockText = MenuUtility.GetLockTextCharaADV(advID);
            // New only means not yet occurred; the lock state is not considered here.
            m_IsNew = !GameSystem.Inst.UserDataMng.UserAdvData.IsOccurredAdv(advID);
        }

        public event Action<int> OnClickCallBack = null;

        //アイテムが押された
        public override void OnClickItemCallBack()
        {
            Action_Ext.Call( OnClickCallBack, m_ADVID );
        }
    }
}
