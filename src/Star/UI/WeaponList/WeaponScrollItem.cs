/*
 * Draws one weapon cell of WeaponScroll. ApplyData looks up the weapon from its
 * WeaponScrollItemData and fills the cloned icon with the weapon and with detail text matching the
 * current sort value. It then shows the equipped and sale-selected badges, and darkens the cell
 * and disables its button when the item is not enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.WeaponList
{
	public class WeaponScrollItem : ScrollItemIcon
	{
		[SerializeField]
		private PrefabCloner m_IconCloner = null;

		[SerializeField]
		private GameObject m_Equip = null;
		[SerializeField]
		private GameObject m_Sale = null;

		protected WeaponScroll m_WeaponScroll;
		protected WeaponScrollItemData m_WeaponData;

		protected override void ApplyData()
		{
			m_WeaponScroll = this.m_Scroll as WeaponScroll;
			m_WeaponData = this.m_Data as WeaponScrollItemData;

			var userWeaponData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData( m_WeaponData.m_WeaponMngID );
			int weaponId = userWeaponData.Param.WeaponID;

			if( m_IconCloner )
			{
				m_IconCloner.GetInst<WeaponIconWithFrame>().Apply( userWeaponData );
				m_IconCloner.GetInst<WeaponIconWithFrame>().ApplyDetailText( (UISettings.eSortValue_Weapon)SingletonMonoBehaviour<GameSystem>.Inst.UISettings.GetSortParamValue(UISettings.eUsingType_Sort.WeaponList) );

				// SetActive runs only when the state differs; the badges are updated only when an
				// icon cloner is assigned.
				if( this.m_Equip.activeSelf != this.m_WeaponData.m_IsEquieped )
				{
					this.m_Equip.SetActive( this.m_WeaponData.m_IsEquieped );
				}

				if( this.m_Sale.activeSelf != ( this.m_WeaponData.m_SaleSelectIdx != -1 ) )
				{
					this.m_Sale.SetActive( this.m_WeaponData.m_SaleSelectIdx != -1 );
				}
			}

			this.m_IsDark = false;
			//クリックできないならDark化
			if( !this.m_WeaponData.m_Enable )
			{
				this.m_IsDark = true;
			}

			//非アクティブ化
			if( this.m_IsDark )
			{
				this.GetComponent<CustomButton>().Interactable = false;
			}
			else
			{
				this.GetComponent<CustomButton>().Interactable = true;
			}
		}
	}
}
