/*
 * Core created by PartyCharaPanelBase.CreateCore; it adds nothing to EnumerationCharaPanel.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	public class PartyCharaPanelBaseCore : EnumerationCharaPanel
	{
		public PartyCharaPanelBaseCore() {}
	}
}
