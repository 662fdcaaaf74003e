/*
 * Builds one support party controller per user support party. The slot total is fixed, while the
 * usable count is read from the user's SupportLimit on every call.
 */
namespace Star
{
	/// <summary>
	/// ユーザーのサポートパーティ全部.
	/// </summary>
	public class EquipWeaponManagedSupportPartiesController : EquipWeaponPartiesController
	{
		public EquipWeaponManagedSupportPartiesController Setup()
		{
			int num = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserSupportPartyDatas.Count;
			parties = new EquipWeaponPartyController[num];
			for (int i = 0; i < num; i++)
			{
				parties[i] = new EquipWeaponManagedSupportPartyController().SetupEx(i);
			}
			return this;
		}

		public override int HowManyPartyMemberAll()
		{
			return EquipWeaponManagedSupportPartyController.PARTYPANEL_CHARA_ALL;
		}

		public override int HowManyPartyMemberEnable()
		{
			// Not cached, so a changed limit shows at once.
			return SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.SupportLimit;
		}
	}
}
