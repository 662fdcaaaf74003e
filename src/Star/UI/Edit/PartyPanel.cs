/*
 * Concrete party panel that creates PartyEditPartyPanelCore and builds its shared argument from
 * serialized references, including the friend member title.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/** 借り中のキャラクター存在表示. */
	public class PartyPanel : PartyEditPartyPanelBase
	{
		// <MemberTriple>
		[SerializeField]
		private	GameObject	m_FriendMemberTitle ;
		// </MemberTriple>

		public PartyPanel(){}

		public override PartyEditPartyPanelBaseCore	CreateCore()
		{
			return new PartyEditPartyPanelCore()	;
		}

		public override PartyEditPartyPanelBaseCore.SharedInstanceExOverrideBase	CreateArgument()
		{
			var	argument = new PartyEditPartyPanelCore.SharedInstanceExOverride ( ) ;

			// Only non-null references are copied into the temporary argument. m_PartyScroll stays
			// null unless AcquirePartyScroll has already cached it.
			if ( m_CharaPanelPrefab      != null ){ argument.m_CharaPanelPrefab       = m_CharaPanelPrefab       ; }
			if ( m_CharaPanelParent      != null ){ argument.m_CharaPanelParent       = m_CharaPanelParent       ; }
			if ( m_PartyScroll           != null ){ argument.m_PartyScroll            = m_PartyScroll            ; }

			if ( m_FriendMemberTitle     != null ){ argument.m_FriendMemberTitle      = m_FriendMemberTitle     ; }

			// SharedInstanceの初期化
			return new PartyEditPartyPanelCore.SharedInstanceExOverride(argument){ parent = this} ;
		}
	}
}
