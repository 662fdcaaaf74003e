/*
 * Character slot for party editing that holds a frame Image and the frame sprites indexed by
 * rarity. It creates PartyEditCharaPanelBaseCore, which picks a sprite and writes it into the
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	public class PartyEditCharaPanelBase : PartyCharaPanelBase
	{
		[SerializeField]
		private Image	m_Frame	;

		[SerializeField]
		private Sprite	[]	m_RareFrameSprites ;

		public PartyEditCharaPanelBase (){}

		public override EnumerationCharaPanel	CreateCore (){ return new PartyEditCharaPanelBaseCore ()	;	}

		public Image	GetFrame(){ return m_Frame ; }

		public Sprite[]	GetRareFrameSprites(){ return m_RareFrameSprites ; }
	}
}
