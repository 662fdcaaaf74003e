/*
 * Shows a given list of ADV IDs, optionally scrolled to one of them, and forwards a click as the
 * ADV ID through OnClickADV.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Star.UI.Menu
{
    /// <summary>
    /// 君との思い出かき集めADVメニューのADV一覧グループ.
    /// </summary>
    public class MenuLibraryADVListGroup : UIGroup
    {
        [SerializeField]
        private ScrollViewBase m_Scroll;

        public event System.Action<int> OnClickADV = null;

        public void Setup()
        {
            m_Scroll.Setup();
        }



        public void Open( List<int> advList, int advid=-1 ){
            m_Scroll.RemoveAllData();

            int idx = 0;
            for( int i=0; i<advList.Count; i++ ){
                MenuLibraryADVItemData data = new MenuLibraryADVItemData( advList[i] );
                data.OnClickCallBack += OnClickADVCallBack;
                // The loop does not stop at a match, so the last matching index wins; e.g. list
                // 10, 20, 30 with advid 20 gives idx 1.
                if( advList[i] == advid ){
                    idx = i;
                }
                m_Scroll.AddItem(data);
            }

            // With -1 no scroll position is set; an advid not found in the list scrolls to index
            // 0.
            if( advid!=-1 ){
                m_Scroll.SetScrollValueFromIdx(idx);
            }

            base.Open();
        }

        private void OnClickADVCallBack( int advID ){
            Action_Ext.Call( OnClickADV, advID );
        }
    }
}
