/*
 * Support party edit screen. It fills in defaults for the start index and the parties, removes
 * members through the support helper in EditUtility, and reads names and details from support
 * party data at the selected party index.
 */
namespace Star.UI.Edit
{
	/// <summary>
	/// サポートパーティ編成画面UI. 抜けたときに選ばれていたパーティが有効になる.
	/// </summary>
	public class SupportEditUI : PartyEditUIBaseExGen<PartyEditMainGroupBase>
	{
		public override void Setup(eMode mode, int startPartyIndex, EquipWeaponPartiesController parties)
		{
			// Any negative index, including the -1 that Setup(eMode) passes, falls back to the
			// saved selected support party.
			if (startPartyIndex < 0)
			{
				startPartyIndex = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.SelectedSupportPartyIndex;
			}
			if (parties == null)
			{
				// Without passed-in parties, a support parties controller is built and set up
				// here.
				parties = new EquipWeaponManagedSupportPartiesController().Setup();
			}

			base.Setup(mode, startPartyIndex, parties);
		}

		protected override void RemoveMember(int partyIndex, int memberIndex)
		{
			EditUtility.RemoveSupportPartyMember(partyIndex, memberIndex);
		}

		public override void OpenCharaDetailPlayer()
		{
			SingletonMonoBehaviour<CharaDetailPlayer>.Inst.OpenManagedSupportPartyMember(m_MainGroupEx.SelectPartyIndex, m_MainGroupEx.SelectCharaIndex, false);
		}

		public override string GetGlobalParamPartyName(long partyMngId)
		{
			// The name is read from UserSupportPartyDatas at the main group's selected party
			// index, so that index must be valid for the user's support parties.
			return SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserSupportPartyDatas[m_MainGroupEx.SelectPartyIndex].PartyName;
		}
	}
}
