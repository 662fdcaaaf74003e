/*
 * Builds a support party view of eight slots, of which only the user's SupportLimit count are open
 * and editable; the rest still get member controllers for locked display. SetupEx stores the party
 * index before SetupProcess runs, because the member controllers read that index.
 */
using UnityEngine;

namespace Star
{
	public class EquipWeaponManagedSupportPartyController : EquipWeaponManagedPartyControllerExGen<EquipWeaponManagedSupportPartyController, EquipWeaponManagedSupportPartyMemberController>
	{
		public const int PARTYPANEL_CHARA_ALL = 8;
		public EquipWeaponManagedSupportPartyController() : base(eCharacterDataControllerType.ManagedSupportParty)
		{
		}

		public override EquipWeaponManagedSupportPartyController Setup(int partyIndex)
		{
			return SetupEx(partyIndex);
		}

		public override EquipWeaponManagedSupportPartyController SetupEx(int partyIndex)
		{
			base.SetupEx(partyIndex);
			
			return SetupProcess(partyIndex);
		}
		protected EquipWeaponManagedSupportPartyController SetupProcess(int partyIndex)
		{
			int supportLimitCount = GameSystem.Inst.UserDataMng.UserData.SupportLimit;
			partyMembers = new EquipWeaponPartyMemberController[PARTYPANEL_CHARA_ALL];
			// The first loop writes partyMembers up to SupportLimit, so the limit has to be at
			// most 8.
			enablePartyMembers = new EquipWeaponManagedSupportPartyMemberController[supportLimitCount];
			UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
			UserSupportPartyData pData = userDataMng.UserSupportPartyDatas[partyIndex];
			this.m_MngID = pData.MngID;
			this.m_Name = pData.PartyName;

			for( int i = 0; i < supportLimitCount; i++)
			{
				enablePartyMembers[i] = new EquipWeaponManagedSupportPartyMemberController().SetupEx(this.m_PartyIndex, i);
				partyMembers[i] = enablePartyMembers[i];
			}
			// ロックされた位置にもコントローラを用意する
			for( int i = supportLimitCount; i < PARTYPANEL_CHARA_ALL; i++)
			{
				// Example: with SupportLimit 5, slots 5 to 7 are set up here, kept out of
				// enablePartyMembers, and get a Locked wrapper when empty.
				partyMembers[i] = new EquipWeaponManagedSupportPartyMemberController().Setup(this.m_PartyIndex, i);
			}
			return this;
		}
	}
}
