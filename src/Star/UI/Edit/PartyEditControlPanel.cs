using UnityEngine;
using UnityEngine.Networking;
using Galvitia;


namespace Star.UI.Edit
{
    //==============================================================================
    /**
     * パーティ編成画面の制御パネルの基底クラス.
     */
    //==============================================================================
    public class PartyEditControlPanel : PartyEditControlPanelObject
    {
    }
}
