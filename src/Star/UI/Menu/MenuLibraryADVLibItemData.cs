/*
 * Data for one library entry: its ID and the list name from ADVLibraryListDB. A click is reported
 * as the ID.
 */
using System;

namespace Star.UI.Menu
{
    /// <summary>
    /// 君との思い出かき集めADVメニューで新聞や雑誌リスト用データ.
    /// </summary>
    public class MenuLibraryADVLibItemData : ScrollItemData
    {
        public string m_Title;
        public int m_ADVLibID;

        public MenuLibraryADVLibItemData( int advLibID ){
            m_ADVLibID = advLibID;
            m_Title = GameSystem.Inst.DbMng.ADVLibraryListDB.GetParam(advLibID).m_ListName;
        }

        public event Action<int> OnClickCallBack = null;

        //アイテムが押された
        public override void OnClickItemCallBack()
        {
            Action_Ext.Call( OnClickCallBack, m_ADVLibID );
        }

    }
}
