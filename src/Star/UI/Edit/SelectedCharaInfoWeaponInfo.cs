/*
 * Fills the weapon row from a party member controller. The name comes from the weapon database and
 * the weapon skill is shown through SkillInfo; with no weapon equipped the row is blank.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	/// <summary>
	/// 装備している武器の欄.
	/// </summary>
	public class SelectedCharaInfoWeaponInfo : SelectedCharaInfoDetailInfoBase
	{
		public class ApplyArgumentEquipWeaponPartyMemberController : ApplyArgumentBase
		{
			public EquipWeaponCharacterDataController m_PartyMember;

			public ApplyArgumentEquipWeaponPartyMemberController(EquipWeaponCharacterDataController partyMember)
			{
				m_PartyMember = partyMember;
			}
		}

		[SerializeField]
		private Text m_WeaponName;

		[SerializeField]
		private SkillInfo m_SkillInfo;

		public override void Apply(ApplyArgumentBase argument)
		{
			EquipWeaponCharacterDataController partyMember = ((ApplyArgumentEquipWeaponPartyMemberController)argument).m_PartyMember;
			int weaponId = partyMember.GetWeaponIdNaked();
			// A weapon ID of -1 means nothing is equipped; the name is cleared, the skill shown
			// empty, and no database lookup happens.
			if (weaponId == -1)
			{
				m_WeaponName.text = null;
				m_SkillInfo.ApplyEmpty();
				return;
			}

			m_WeaponName.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam(weaponId).m_WeaponName;
			// Skill ID, level and max level come from the member controller, and the character's
			// element is passed as the owner element.
			m_SkillInfo.Apply(SkillIcon.eSkillDBType.Weapon, partyMember.GetWeaponSkillID(), partyMember.GetCharaElementType(), partyMember.GetWeaponSkillLv(), partyMember.GetWeaponSkillMaxLv());
		}
	}
}
