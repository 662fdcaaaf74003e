using UnityEngine;
using UnityEngine.Networking;
using Galvitia;


namespace Star.UI.Edit
{
    //==============================================================================
    /*!
     *	@brief	パーティ編成画面の属性情報パネル、属性アイコンオブジェクト.
     */
    //==============================================================================
    public class PartyEditControlPanelElement : PartyEditControlPanelObject
    {
    }
}
