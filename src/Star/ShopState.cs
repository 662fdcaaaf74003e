/*
 * The base class for shop states, holding the owner ShopMain and a pending next-state value. It
 * also defines the state ID values and the alias names that child states use. Every override here
 * does nothing and returns -1, which leaves subclasses to supply behaviour and IDs.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// ショップシーンのステート基底
	/// </summary>
	public class ShopState : GameStateBase
	{
		/// <summary>
		/// ShopMainのステートID. GoToMenuはショップトップへ, GoToCommonは終了ステートへ.
		/// </summary>
		public enum eMainState
		{
			/// <summary>
			/// Init is 0 and each later member counts up by one, so Top is 1 and BuildShopSale is
			/// 13.
			/// </summary>
			Init = 0,
			Top,
			Trade,
			TradeList,
			TradeSale,
			WeaponTop,
			WeaponCreate,
			WeaponUpgradeList,
			WeaponUpgrade,
			WeaponSaleList,
			WeaponSale,
			BuildTop,
			BuildShopBuy,
			BuildShopSale,
			/// <summary>
			/// GoToMenu is an alias and has no state of its own.
			/// </summary>
			GoToMenu = Top,
			/// <summary>
			/// This borrows eCommonState.Final's value, so it must not equal any of 0 to 13.
			/// </summary>
			GoToCommon = eCommonState.Final,
		}

		/// <summary>
		/// 子ステートから使う別名 (値はeMainStateと共通)
		/// </summary>
		public enum eState
		{
			/// <summary>
			/// Each value is copied from eMainState, so an int cast of either enum gives the same
			/// state.
			/// </summary>
			Top = eMainState.Top,
			TradeTop = eMainState.Trade,
			TradeList = eMainState.TradeList,
			TradeSale = eMainState.TradeSale,
			WeaponTop = eMainState.WeaponTop,
			/// <summary>
			/// Both spellings have one value, so either name leads to the same state.
			/// </summary>
			Weapon_Top = eMainState.WeaponTop,
			WeaponCreate = eMainState.WeaponCreate,
			Weapon_Create = eMainState.WeaponCreate,
			Weapon_Upgrade_List = eMainState.WeaponUpgradeList,
			Weapon_Upgrade = eMainState.WeaponUpgrade,
			Weapon_Sale_List = eMainState.WeaponSaleList,
			WeaponSale = eMainState.WeaponSale,
			/// <summary>
			/// Same value as eMainState.GoToCommon, so a shortcut exit ends in the common final
			/// state.
			/// </summary>
			ShortCutExit = eCommonState.Final,
		}

		protected ShopMain m_Owner = null;

		/// <summary>
		/// -1で遷移無し
		/// </summary>
		protected int m_NextState = -1;

		public ShopState(ShopMain owner)
		{
			m_Owner = owner;
		}

		public override int GetStateID()
		{
			return -1;
		}

		public override void OnStateEnter()
		{
		}

		public override void OnStateExit()
		{
		}

		public override void OnDispose()
		{
		}

		public override int OnStateUpdate()
		{
			return -1;
		}

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
		}
	}
}
