/*
 * Builds the title list once in Setup, keeping each title that has at least one named entry the
 * player has a character for. Scroll items are then added in the converter's display order. Open
 * shows the group and scrolls to the requested title's index in m_TitleTypes. A click is forwarded
 * as the title type through OnClickTitle.
 */
using System.Collections.Generic;

namespace Star.UI.Menu
{
    /// <summary>
    /// 君との思い出かき集めADVメニューでタイトル選択グループ.
    /// </summary>
    public class MenuLibraryADVTitleGroup : UIGroup
    {
        [UnityEngine.SerializeField]
        private ScrollViewBase m_Scroll;

        /// <summary>
        /// Distinct titles in NamedListDB order, filled by Setup; Open searches it for the scroll
        /// index.
        /// </summary>
        private List<eTitleType> m_TitleTypes = new List<eTitleType>();

        public event System.Action<eTitleType> OnClickTitle = null;

        public void Setup(){
            m_Scroll.Setup();
            m_TitleTypes.Clear();
            DatabaseManager db = GameSystem.Inst.DbMng;

            for( int i=0; i<db.NamedListDB.m_Params.Length; i++ ){
                NamedListDB_Param param = db.NamedListDB.m_Params[i];
                eCharaNamedType named = (eCharaNamedType)param.m_NamedType;
                eTitleType title = (eTitleType)param.m_TitleType;
                // Skipping known titles keeps each title once; a title whose first named entry has
                // no character can still be added by a later entry.
                if( m_TitleTypes.Contains(title) ){
                    continue;
                }
                if( EditUtility.GetHaveNamedToCharaID(named) == -1 ){
                    continue;
                }

                m_TitleTypes.Add(title);
            }
            eTitleTypeConverter converter = new eTitleTypeConverter().Setup();
            // Items follow the converter's order, and titles found in the database but not
            // returned by the converter get no item.
            for( int i=0; i<converter.HowManyTitles(); i++ ){
                eTitleType titleType = converter.ConvertFromOrderToTitleType(i);
                if( m_TitleTypes.Contains(titleType) ){
                    MenuLibraryADVTitleItemData data = new MenuLibraryADVTitleItemData(titleType);
                    data.OnClickCallBack += OnClickADVTitleCallBack;
                    m_Scroll.AddItem(data);
                }
            }
        }

        public void Open( eTitleType titleType ){
            base.Open();
            int idx=0;
            for( int i=0; i<m_TitleTypes.Count; i++ ){
                if( m_TitleTypes[i] == titleType ){
                    idx = i;
                    break;
                }
            }
            // An unknown title leaves idx at 0.
            m_Scroll.SetScrollValueFromIdx( idx );
        }

        private void OnClickADVTitleCallBack( eTitleType titleType ){
            Action_Ext.Call( OnClickTitle, titleType );
        }
    }
}
