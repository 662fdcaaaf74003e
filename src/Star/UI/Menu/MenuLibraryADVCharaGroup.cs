/*
 * Lists the characters of one title for selection in the ADV library, and forwards a click on one
 * as its named type through OnClickNamed.
 */
using UnityEngine;

namespace Star.UI.Menu
{
    /// <summary>
    /// 君との思い出かき集めADVメニューでキャラ選択グループ.
    /// </summary>
    public class MenuLibraryADVCharaGroup : UIGroup
    {
        [SerializeField]
        private ScrollViewBase m_Scroll = null;

        public event System.Action<eCharaNamedType> OnClickNamed = null;

        public void Setup()
        {
            m_Scroll.Setup();
        }

        /// <summary>
        /// Rebuilds the list in NamedListDB order, keeping entries of the given title whose
        /// character the player has (ID not -1) and that have at least one available single or
        /// cross ADV.
        /// </summary>
        public void ListupTitleChara( eTitleType title ){
            m_Scroll.RemoveAll();
            NamedListDB db = GameSystem.Inst.DbMng.NamedListDB;
            for( int i=0; i<db.m_Params.Length; i++ ){
                eCharaNamedType labelID = (eCharaNamedType)db.m_Params[i].m_NamedType;
                if( db.GetTitleType(labelID) == title ){
                    if( EditUtility.GetHaveNamedToCharaID(labelID) == -1 ){
                        continue;
                    }

                    //1話も開放されてないなら一覧に表示しない
                    if(MenuUtility.GetAvailableSingleADVList(labelID).Count==0 && MenuUtility.GetAvailableCrossADVList(labelID).Count==0) {continue;}


                    MenuLibraryADVCharaItemData data = new MenuLibraryADVCharaItemData(labelID);
                    data.OnClickCallBack += OnClickNamedCallBack;
                    // Each item's click comes back through OnClickNamedCallBack with its named
                    // type.
                    m_Scroll.AddItem(data);
                }
            }
        }

        private void OnClickNamedCallBack( eCharaNamedType named ){
            Action_Ext.Call( OnClickNamed, named );
        }
    }
}
