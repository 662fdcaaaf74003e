/*
 * Builds one battle party controller per user battle party, each given the same support member,
 * and answers slot counts. The total depends on that support member, while the usable count is
 * fixed.
 */
namespace Star
{
	/// <summary>
	/// ユーザーのバトルパーティ全部. サポート枠があれば各パーティの最後に並ぶ.
	/// </summary>
	public class EquipWeaponManagedBattlePartiesController : EquipWeaponPartiesController
	{
		private CharacterDataWrapperBase m_SupportMember;

		public EquipWeaponManagedBattlePartiesController SetupEx(CharacterDataWrapperBase supportMember)
		{
			m_SupportMember = supportMember;
			// The party count is taken from user data at this call.
			int num = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas.Count;
			parties = new EquipWeaponPartyController[num];
			for (int i = 0; i < num; i++)
			{
				parties[i] = new EquipWeaponManagedBattlePartyController().SetupEx(i, supportMember);
			}
			return this;
		}

		public override int HowManyPartyMemberAll()
		{
			return EquipWeaponManagedBattlePartyController.SupportMemberToPartyMemberAllsNum(m_SupportMember);
		}

		public override int HowManyPartyMemberEnable()
		{
			return EquipWeaponManagedBattlePartyController.PARTYPANEL_CHARA_ENABLES;
		}
	}
}
