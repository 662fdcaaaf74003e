/*
 * Holds per-weapon state shared by WeaponScroll and its items: management ID, the user weapon
 * looked up once at construction, sort index, sale selection and enable flags.
 */
namespace Star.UI.WeaponList
{
	public class WeaponScrollItemData : ScrollItemData
	{
		public enum eStatus
		{
			None,
			EnableEquip,
			DisableEquip,
			Upgrade,
			LevelMax,
			Sale,
			SaleSelected,
			Equiped,
		}

		public long m_WeaponMngID;
		public UserWeaponData m_WeaponData;
		public int m_SortedIdx;
		/// <summary>
		/// -1 means not selected for sale.
		/// </summary>
		public int m_SaleSelectIdx = -1;
		public bool m_IsEquieped = false;
		public bool m_Enable = true;

		public eStatus m_Status = eStatus.None;

		public WeaponScrollItemData( long mngID, eStatus status )
		{
			this.m_WeaponMngID	= mngID;
			this.m_Status		= status;

			this.m_WeaponData	= SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData( mngID );
		}
	}
}
