/*
 * Abstract party panel that receives slot presses from PartyCharaPanelBase and forwards them, with
 * the slot index, to its core. AcquirePartyScroll caches the owning scroll, cast to PartyScroll.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	public abstract class PartyEditPartyPanelBase :
		EnumerationPanelGen<PartyEditPartyPanelBase, PartyCharaPanelBase, PartyPanelData, PartyEditPartyPanelBaseCore, PartyEditPartyPanelBaseCore.SharedInstanceExOverrideBase>
	{
		protected PartyScroll m_PartyScroll;

		protected	PartyEditPartyPanelBase()
		{
		}

		/** パーティスクロールを参照する. */
		protected bool	AcquirePartyScroll()
		{
			if(m_PartyScroll != null){ return true ; }

			// The explicit cast throws InvalidCastException if Scroll is another scroll type. A
			// null Scroll leaves the cache empty and returns false, so the next call tries again.
			m_PartyScroll = (PartyScroll)Scroll ;	if(m_PartyScroll == null){ return false ; }

			return  m_PartyScroll != null;
		}
		// EventListenerの登録などは、 親.内側　でポリモフィックメンバー経由で子の参照を取っていることにより得る.

		// ボタンイベントのコールバック
		public void OnClickCharaPanelChara (int slotIndex){ m_Core.OnClickCharaPanelChara (slotIndex) ; }
		public void	OnClickCharaPanelWeapon(int slotIndex){ m_Core.OnClickCharaPanelWeapon(slotIndex) ; } 
		public void	OnHoldCharaPanelChara  (int slotIndex){ m_Core.OnHoldCharaPanelChara  (slotIndex) ; }
	}
}
