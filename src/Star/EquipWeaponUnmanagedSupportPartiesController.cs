/*
 * Wraps another user's support characters as a single party. The slot total matches the user's own
 * support parties, and the usable count is the supportLimit passed to Setup.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// 他のユーザーのサポートパーティ(閲覧用の1パーティ).
	/// </summary>
	public class EquipWeaponUnmanagedSupportPartiesController : EquipWeaponPartiesController
	{
		private int m_SupportLimit;

		public EquipWeaponUnmanagedSupportPartiesController Setup(List<UserSupportData> supportDatas, string partyName, int supportLimit)
		{
			m_SupportLimit = supportLimit;
			parties = new EquipWeaponPartyController[] { new EquipWeaponUnmanagedSupportPartyController().Setup(supportDatas, partyName) };
			return this;
		}

		public override int HowManyPartyMemberAll()
		{
			return EquipWeaponManagedSupportPartyController.PARTYPANEL_CHARA_ALL;
		}

		public override int HowManyPartyMemberEnable()
		{
			return m_SupportLimit;
		}

		/// <summary>
		/// 受け取ったサポートキャラを順に並べたパーティ.
		/// </summary>
		private class EquipWeaponUnmanagedSupportPartyController : EquipWeaponPartyController
		{
			public EquipWeaponUnmanagedSupportPartyController() : base(eCharacterDataControllerType.UnmanagedSupportParty)
			{
			}

			public EquipWeaponUnmanagedSupportPartyController Setup(List<UserSupportData> supportDatas, string partyName)
			{
				// Party index 0, as this set only ever has one party. Members keep the order of
				// supportDatas, and an empty list gives no members.
				SetupBase(0);
				m_Name = partyName;
				partyMembers = new EquipWeaponPartyMemberController[supportDatas.Count];
				for (int i = 0; i < supportDatas.Count; i++)
				{
					// Each member gets party index 0 and its list position as its member index.
					partyMembers[i] = new EquipWeaponUnmanagedSupportPartyMemberController().Setup(new UserSupportDataWrapper(supportDatas[i]), 0, i);
				}
				return this;
			}
		}
	}
}
