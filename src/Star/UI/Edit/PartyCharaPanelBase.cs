/*
 * Turns presses on one character slot into calls on the owning party panel, carrying this slot's
 * index. The panel's core then turns each call into the party data's click or hold callback.
 * Presses are dropped while no parent is set.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	public class PartyCharaPanelBase : EnumerationCharaPanelAdapterExGen< PartyEditPartyPanelBase>
	{
		public enum eButton
		{
			Chara,
			Weapon,
		}

		public PartyCharaPanelBase() {}

		public override EnumerationCharaPanel CreateCore()
		{
			return new PartyCharaPanelBaseCore() ;
		}


		// ボタンイベントのコールバック

		public void OnClickCallBack()
		{
			if ( m_Parent != null )
			{
				m_Parent.OnClickCharaPanelChara (this.GetSlotIndex ());
			}
		}

		public void OnClickWeaponCallBack()
		{
			if ( m_Parent != null )
			{
				m_Parent.OnClickCharaPanelWeapon (this.GetSlotIndex ());
			}
		}

		public void OnHoldCharaCallBack()
		{
			if ( m_Parent != null )
			{
				m_Parent.OnHoldCharaPanelChara (this.GetSlotIndex ());
			}
		}
	}
}
