/*
 * Lays out one party in an enumeration panel. Apply stores the data and grows the pool of
 * character panels from the shared prefab until it matches the party's member count. It then shows
 * and fills the first panels and hides the rest. Panels are never destroyed, so the pool survives
 * data changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// 列挙パネルの処理部. データの各メンバーにキャラパネルを1枚ずつ割り当てる.
	/// </summary>
	public abstract class EnumerationPanelCoreGen<ParentType, CharaPanelType, PanelDataType, SharedInstanceType> : EnumerationPanelCoreBase
		where ParentType : MonoBehaviour
		where CharaPanelType : EnumerationCharaPanelAdapterExGen<ParentType>
		where PanelDataType : EnumerationPanelData
		where SharedInstanceType : SharedInstanceEx<SharedInstanceType>
	{
		protected PanelDataType m_PartyData;

		protected List<CharaPanelType> m_CharaPanels = new List<CharaPanelType>();

		public abstract SharedInstanceType GetSharedIntance();

		public abstract void SetSharedIntance(SharedInstanceType arg);

		public override void Apply(EnumerationPanelData data)
		{
			SetPartyData((PanelDataType)data);

			SharedInstanceType shared = GetSharedIntance();
			int num = HowManyAllChildren();
			while (m_CharaPanels.Count < num)
			{
				CharaPanelType panel = Object.Instantiate((CharaPanelType)shared.m_CharaPanelPrefab, shared.m_CharaPanelParent, false);
				// The slot index is the panel's position in the pool, so it matches the member
				// index used below.
				panel.Setup((ParentType)shared.parent, m_CharaPanels.Count);
				m_CharaPanels.Add(panel);
			}

			for (int i = 0; i < m_CharaPanels.Count; i++)
			{
				// For example, after a 5-member party, a 3-member party hides panels 3 and 4, and
				// a later 6-member party adds one panel with slot 5.
				m_CharaPanels[i].gameObject.SetActive(i < num);
				if (i < num)
				{
					m_CharaPanels[i].Apply(m_PartyData.m_Party.GetMember(i));
				}
			}
		}

		public void SetPartyData(PanelDataType data)
		{
			m_PartyData = data;
		}

		public void SetNowSelectedCharaSlotIndex(int slotIndex)
		{
			// This writes into the data object itself, so the choice stays with that data and not
			// with this panel.
			m_PartyData.m_NowSelectedCharaSlotIndex = slotIndex;
		}

		public int HowManyAllChildren()
		{
			return m_PartyData.m_Party.HowManyPartyMemberAll();
		}
	}
}
