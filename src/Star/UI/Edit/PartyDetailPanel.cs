/*
 * Constant detail panel that lists party members in PartyDetailCharaPanel slots. It builds a
 * PartyDetailPanelCore and passes the base class's shared argument through unchanged.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	public class PartyDetailPanel : EnumerationPanelConstGen<PartyDetailPanel, PartyDetailCharaPanel, PartyPanelData, PartyDetailPanelCore, PartyDetailPanelCore.SharedInstanceExOverride>
	{
		public PartyDetailPanel()
		{
		}

		public override PartyDetailPanelCore	CreateCore(){ return new PartyDetailPanelCore() ; }
		public override PartyDetailPanelCore.SharedInstanceExOverride	CreateArgument()
		{
			var	argument = base.CreateArgument() ;

			return argument;
		}
	}
}
