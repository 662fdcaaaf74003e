/*
 * List cell for an owned orb. ApplyData fills the icon, level label and equip marker from the
 * bound HaveOrbListItemData, while Refresh updates only the equip marker.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	public class HaveOrbListItem : ScrollItemIcon
	{
		[SerializeField]
		private Text m_LvText;

		[SerializeField]
		private OrbIcon m_OrbIcon;

		[SerializeField]
		private GameObject m_EquipIcon;
		[SerializeField]
		private MasterOrbInformation m_OrbInformation;

		protected override void ApplyData() {
			base.ApplyData();
			// m_Data must be a HaveOrbListItemData, or this cast throws.
			var mngID = ((HaveOrbListItemData)m_Data).m_OrbMngID;
			if(((HaveOrbListItemData)m_Data).m_IsEquip) {
				m_EquipIcon.SetActive(true);
			} else {
				m_EquipIcon.SetActive(false);
			}

			UserMasterOrbData userData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserMasterOrbData(mngID);

			m_OrbIcon.Apply(userData.OrbID);

			m_LvText.text = (SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.Lv) + userData.Lv);
			// When no MasterOrbInformation is assigned, one on the same GameObject is used if
			// present. Without either, this step is skipped.
			if(m_OrbInformation==null) m_OrbInformation=base.gameObject.GetComponent<MasterOrbInformation>();
			if(m_OrbInformation!=null) m_OrbInformation.ApplyCurrentEquip(mngID);
		}

		public override void Refresh()
		{
			base.Refresh();
			if(((HaveOrbListItemData)m_Data).m_IsEquip) {
				m_EquipIcon.SetActive(true);
			} else {
				m_EquipIcon.SetActive(false);
			}
		}
	}
}
