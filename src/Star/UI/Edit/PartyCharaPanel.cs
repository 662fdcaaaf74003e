using UnityEngine;
using UnityEngine.Networking;
using Galvitia;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Star.UI.Edit
{
    //==============================================================================
    /**
     * パーティ編成画面上に存在するキャラパネルの基底クラス.
     */
    //==============================================================================
    public class PartyCharaPanel : PartyEditCharaPanelBase
	{
	}
}
