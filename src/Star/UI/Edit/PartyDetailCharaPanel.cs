/*
 * Binds the constant character-slot adapter to PartyDetailPanel as its parent type, adding no
 * behaviour.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	public class PartyDetailCharaPanel : EnumerationCharaPanelAdapterConstExGen<PartyDetailPanel>
	{
		public PartyDetailCharaPanel()
		{
		}
	}
}
