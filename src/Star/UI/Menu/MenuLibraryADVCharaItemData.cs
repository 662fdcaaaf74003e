/*
 * Builds the display data for one character entry and reports its click as the character's named
 * type.
 */
using System;
using System.Collections.Generic;

namespace Star.UI.Menu
{
    /// <summary>
    /// 君との思い出かき集めADVメニューでキャラ選択リスト用データ.
    /// </summary>
    public class MenuLibraryADVCharaItemData : ScrollItemData
    {
        public string m_Title;
        public eCharaNamedType m_Named;
        public int m_CharaID;
        public bool m_IsNew;

        public MenuLibraryADVCharaItemData( eCharaNamedType named ){
            m_Named = named;
            // Nickname from NamedListDB and the player's character ID for this named type, both
            // read by MenuLibraryADVCharaItem.
            m_Title = GameSystem.Inst.DbMng.NamedListDB.GetParam( named ).m_NickName;
            m_CharaID = EditUtility.GetHaveNamedToCharaID( named );
            List<int> singleADVIds = MenuUtility.GetAvailableSingleADVList(named);
            List<int> crossADVIds = MenuUtility.GetAvailableCrossADVList(named);
            // New when any available ADV is unlocked (null lock text) and not yet occurred. Single
            // ADVs are checked first and cross ADVs only if none matched, so one unlocked, unseen
            // single ADV skips the cross loop.
            m_IsNew = false;
            for( int i=0; i<singleADVIds.Count; i++ ){
                if( MenuUtility.GetLockTextCharaADV(singleADVIds[i])==null && !GameSystem.Inst.UserDataMng.UserAdvData.IsOccurredAdv(singleADVIds[i])){
                    m_IsNew = true;
                    break;
                }
            }
            if( !m_IsNew ){
                for( int i=0; i<crossADVIds.Count; i++ ){
                    if( MenuUtility.GetLockTextCharaADV(crossADVIds[i])==null && !GameSystem.Inst.UserDataMng.UserAdvData.IsOccurredAdv(crossADVIds[i])){
                        m_IsNew = true;
                        break;
                    }
                }
            }
        }

        public event Action<eCharaNamedType> OnClickCallBack = null;

        //アイテムが押された
        public override void OnClickItemCallBack()
        {
            // Sends the named type set in the constructor to every subscriber.
            Action_Ext.Call( OnClickCallBack, m_Named );
        }

    }
}
