/*
 * Lists the available library entries of one category and forwards a click on an entry as its ID
 * through OnClickADVLib.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Star.UI.Menu
{

    /// <summary>
    /// 君との思い出かき集めADVメニューの新聞グループ.
    /// </summary>
    public class MenuLibraryADVLibGroup : UIGroup
    {
        [SerializeField]
        private ScrollViewBase m_Scroll;

        public event System.Action<int> OnClickADVLib = null;

        public void Setup()
        {
            m_Scroll.Setup();
        }



        public void Open( eADVLibraryCategory category ){
            // Existing data is removed, so each Open shows only the requested category.
            m_Scroll.RemoveAllData();

            List<int> libList = MenuUtility.GetAvailableADVLibrary( category );
            for( int i=0; i<libList.Count; i++ ){
                MenuLibraryADVLibItemData data = new MenuLibraryADVLibItemData(libList[i]);
                data.OnClickCallBack += OnClickADVLibCallBack;
                m_Scroll.AddItem(data);
            }
            // The group opens only after the list is filled.
            base.Open();
        }

        private void OnClickADVLibCallBack( int advLibID ){
            Action_Ext.Call( OnClickADVLib, advLibID );
        }
    }
}
