/*
 * Display data for one title. It is marked new when any owned character of that title has an ADV
 * that is unlocked and not yet occurred, and a click is reported as the title type.
 */
using System;
using System.Collections.Generic;

namespace Star.UI.Menu
{
    /// <summary>
    /// 君との思い出かき集めADVメニューでタイトルリスト用データ.
    /// </summary>
    public class MenuLibraryADVTitleItemData : ScrollItemData
    {
        public eTitleType m_Title;
        public bool m_IsNew;

        public MenuLibraryADVTitleItemData( eTitleType titleType ){
            m_Title = titleType;
            m_IsNew = false;
            for( int i=0; i<GameSystem.Inst.UserDataMng.UserCharaDatas.Count; i++ ){
                eCharaNamedType named = GameSystem.Inst.UserDataMng.UserCharaDatas[i].Param.NamedType;
                // Owned characters of other titles are skipped by comparing their NamedListDB
                // title type with this title.
                if( GameSystem.Inst.DbMng.NamedListDB.GetParam(named).m_TitleType != (int)m_Title ){
                    continue;
                }
                List<int> singleADVIds = MenuUtility.GetAvailableSingleADVList(named);
                List<int> crossADVIds = MenuUtility.GetAvailableCrossADVList(named);
                // Same rule as the character item: null lock text and not yet occurred, with cross
                // ADVs checked only when no single ADV matched.
                for( int j=0; j<singleADVIds.Count; j++ ){
                    if( MenuUtility.GetLockTextCharaADV(singleADVIds[j])==null && !GameSystem.Inst.UserDataMng.UserAdvData.IsOccurredAdv(singleADVIds[j])){
                        m_IsNew = true;
                        break;
                    }
                }
                if( !m_IsNew ){
                    for( int j=0; j<crossADVIds.Count; j++ ){
                        if( MenuUtility.GetLockTextCharaADV(crossADVIds[j])==null && !GameSystem.Inst.UserDataMng.UserAdvData.IsOccurredAdv(crossADVIds[j])){
                            m_IsNew = true;
                            break;
                        }
                    }
                }
                // The first new ADV found ends the search over owned characters.
                if( m_IsNew ){
                    break;
                }
            }
        }

        public event Action<eTitleType> OnClickCallBack = null;

        //アイテムが押された
        public override void OnClickItemCallBack()
        {
            Action_Ext.Call( OnClickCallBack, m_Title );
        }

    }
}
