/*
 * The MonoBehaviour side of one character panel. Setup stores the parent and slot index, creates
 * the logic object through the overridable CreateCore, and gives it a shared instance that points
 * at this panel and its info view. Apply only forwards the member to that logic object, so Setup
 * must run first.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// 列挙パネル(ParentType)に並ぶキャラパネル. 処理は CreateCore が作る処理部に任せる.
	/// </summary>
	public class EnumerationCharaPanelAdapterExGen<ParentType> : MonoBehaviour where ParentType : MonoBehaviour
	{
		[SerializeField]
		protected PartyEditPartyCharaPanelCharacterInformation m_CharaInfo;

		protected ParentType m_Parent;

		protected int m_SlotIndex;

		protected EnumerationCharaPanel m_Core;

		public virtual EnumerationCharaPanel CreateCore()
		{
			return new EnumerationCharaPanel();
		}

		public void Setup(ParentType parent, int slotIndex)
		{
			m_Parent = parent;
			m_SlotIndex = slotIndex;
			m_Core = CreateCore();
			// The parent here is this panel, not m_Parent.
			m_Core.SetSharedIntance(new EnumerationCharaPanel.SharedInstance() { parent = this, m_CharaInfo = m_CharaInfo });
			if (m_CharaInfo != null)
			{
				m_CharaInfo.Setup();
			}
		}

		public void Apply(EquipWeaponPartyMemberController partyMemberController)
		{
			m_Core.Apply(partyMemberController);
		}

		public int GetSlotIndex()
		{
			return m_SlotIndex;
		}
	}
}
