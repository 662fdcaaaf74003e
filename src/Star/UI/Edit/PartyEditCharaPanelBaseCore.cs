/*
 * After the base update, picks the slot's frame sprite from the party member's rarity and writes
 * it into the parent panel's frame Image.
 */
using UnityEngine;
using Star;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	public class PartyEditCharaPanelBaseCore : PartyCharaPanelBaseCore
	{
		protected override void ApplyProcess(EquipWeaponPartyMemberController partyMemberController)
		{
			if(m_SharedIntance == null){ return ; }

			base.ApplyProcess(partyMemberController);

			var qc		= m_SharedIntance.partyMemberController			;
			var exist	= (qc != null) ? qc.IsExistCharacter() : false	;
			// Rarity r maps to index r+1, while an empty or missing member maps to -1, which
			// ApplyFrameImage clamps to 0.
			var rare	= exist ? (int)(qc.GetRarity()+1) : -1			;

			this.ApplyFrameImage(rare) ;
		}

		protected void ApplyFrameImage(int rare)
		{
			var parent = (PartyEditCharaPanelBase)m_SharedIntance.parent ;
			if(parent == null){ return ; }

			var frameSprites = parent.GetRareFrameSprites() ;
			if(frameSprites == null || 0>=frameSprites.Length){ return ; }
			// Clamp into the sprite array: with 4 sprites, rarity 5 gives 6, which becomes 3,
			// while -1 becomes 0.
			if(frameSprites.Length-1<rare)	{ rare=((PartyEditCharaPanelBase)m_SharedIntance.parent).GetRareFrameSprites().Length-1; }
			if(rare < 0)					{ rare = 0 ; }

			parent.GetFrame().sprite = frameSprites[ rare ] ;
		}
	}
}
