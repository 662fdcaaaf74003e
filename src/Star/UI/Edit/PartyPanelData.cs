/*
 * Per-party item data for PartyScroll, adding click and hold callbacks that carry which slot
 * button was pressed.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/** 列挙子用パネル表示情報構造体の拡張クラスは列挙パネルとセットでつかう. */
	public class PartyPanelData : EnumerationPanelData
	{
		// ボタンイベントのコールバック
		public System.Action<PartyCharaPanelBase.eButton>	m_OnClickCharaPanel		= null ;
		public System.Action<PartyCharaPanelBase.eButton>	m_OnHoldCharaPanel		= null ;

		public PartyPanelData(){}
	}
}
