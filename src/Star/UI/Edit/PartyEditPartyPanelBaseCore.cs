/*
 * Core behind PartyEditPartyPanelBase. Each slot press first records the pressed slot as the
 * party's selected slot, then invokes the party data's click or hold callback with the button
 * kind. PartyScroll turns that callback into its screen events. The core's shared-instance type
 * adds the PartyScroll reference to the framework's shared fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	public abstract class PartyEditPartyPanelBaseCore :
		EnumerationPanelCoreGen<PartyEditPartyPanelBase, PartyCharaPanelBase, PartyPanelData, PartyEditPartyPanelBaseCore.SharedInstanceExOverrideBase>
	{
		protected	PartyEditPartyPanelBaseCore(){	}

		// EventListenerの登録などは、 親.内側　でポリモフィックメンバー経由で子の参照を取っていることにより得る.

		// ボタンイベントのコールバック
		public void OnClickCharaPanelChara (int slotIndex){ SetNowSelectedCharaSlotIndex	( slotIndex ) ; Action_Ext.Call ( m_PartyData.m_OnClickCharaPanel, PartyCharaPanelBase.eButton.Chara  ) ; }
		public void	OnClickCharaPanelWeapon(int slotIndex){ SetNowSelectedCharaSlotIndex ( slotIndex ) ; Action_Ext.Call ( m_PartyData.m_OnClickCharaPanel, PartyCharaPanelBase.eButton.Weapon ) ; }
		public void	OnHoldCharaPanelChara  (int slotIndex){ SetNowSelectedCharaSlotIndex ( slotIndex ) ; Action_Ext.Call ( m_PartyData.m_OnHoldCharaPanel , PartyCharaPanelBase.eButton.Chara  ) ; }

		[System.Serializable]
		public class SharedInstanceExOverrideBase : SharedInstanceEx<SharedInstanceExOverrideBase>
		{
			// <MemberTriple>
			public PartyScroll			m_PartyScroll;
			// </MemberTriple>

			public SharedInstanceExOverrideBase()
			{}

			public SharedInstanceExOverrideBase(SharedInstanceExOverrideBase argument)
				: base(argument)
			{
				CloneNewMemberOnly(argument)	;
			}

			/// <summary>
			/// Clone and the copy constructor both copy the base fields first and then this class's
			/// own field, so subclasses extend the chain with their own CloneNewMemberOnly.
			/// </summary>
			public override SharedInstanceExOverrideBase	Clone(SharedInstanceExOverrideBase argument){ return base.Clone(argument).CloneNewMemberOnly(argument) ; }

			private SharedInstanceExOverrideBase	CloneNewMemberOnly(SharedInstanceExOverrideBase argument)
			{
				// <MemberCopy>
				m_PartyScroll			= argument.m_PartyScroll			;
				// </MemberCopy>
				return this						;
			}
		}
	}
}
