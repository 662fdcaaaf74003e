/*
 * Builds a scrollable grid of the user's weapons for viewing, equipping, upgrading or selling, on
 * top of ScrollViewBase. OpenUserWeaponList, which Setup runs, wraps each owned weapon except
 * default ones in a WeaponScrollItemData. ApplyMode then sets per-mode flags, the list is sorted
 * by the current UISettings sort, and finally it is filtered by class and rarity into the
 * displayed list. The raw list holds every wrapped weapon and keeps the flags; the filtered list
 * is a subset of the same objects and is what gets added as scroll items. In Equip and Sale modes
 * ApplyMode reads the equipped ID list, so SetEquipData must come before either mode is applied.
 * An optional remove icon takes the first grid cell.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Star.UI.WeaponList
{
	/// <summary>
	/// 武器スクロールビュー
	/// </summary>
	public class WeaponScroll : ScrollViewBase
	{
		public enum eMode
		{
			View,
			Equip,
			Upgrade,
			Sale,
		}

		/// <summary>
		/// Counts every wrapped weapon, including ones the current filter hides; FilteredNum counts
		/// only the displayed ones.
		/// </summary>
		public int WeaponNum{ get{ return m_RawItemDataList.Count; } }
		public int FilteredNum{ get{ return m_FilteredItemDataList.Count; } }
		public eMode Mode{ get{ return m_Mode; } }

		[SerializeField]
		private Text m_NumText = null;
		[SerializeField]
		private WeaponRemoveItem m_RemoveIconPrefab = null;

		/// <summary>
		/// None turns off class filtering in SetupFilteredItemList; SetEquipData replaces it with
		/// the character's class.
		/// </summary>
		private eClassType m_ClassType = eClassType.None;
		/// <summary>
		/// -1 means no character; in Equip mode it is passed as is to EditUtility.CanEquipWeapon.
		/// </summary>
		private long m_CharaMngID = -1;
		/// <summary>
		/// Held by reference from SetEquipData, not copied; ApplyMode iterates it in Equip and Sale
		/// modes, so it must be set before either mode is applied.
		/// </summary>
		private List<long> m_EquippedWeaponMngIDList;
		private eMode m_Mode;
		/// <summary>
		/// Created once by AddRemoveIcon and reused after that; it is kept apart from the base
		/// display pool and placed by hand in UpdateItemPosition.
		/// </summary>
		private ScrollViewBase.DispItem m_RemoveIconViewItem;
		private bool m_EnableRemoveIcon;

		private List<WeaponScrollItemData> m_RawItemDataList;
		/// <summary>
		/// Holds references to objects from m_RawItemDataList, so a flag changed through either
		/// list shows in both.
		/// </summary>
		private List<WeaponScrollItemData> m_FilteredItemDataList;

		public event System.Action<WeaponScrollItemData> OnClickWeapon;
		public event System.Action<WeaponScrollItemData> OnHoldWeapon;
		public event System.Action OnClickRemove;


		public bool IsEquipMode()
		{
			return this.m_Mode == eMode.Equip;
		}

		/// <summary>
		/// 装備者セット ( 武器装備モードに入る前に必ず呼ぶこと)
		/// </summary>
		public void SetEquipData( long charaMngID, List<long> equippedWeapon )
		{
			this.m_CharaMngID = charaMngID;
			// With -1 the class type keeps its previous value, which is None unless an earlier
			// call set a class.
			if( charaMngID != -1 ) {
				this.m_ClassType			= SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData( this.m_CharaMngID ).Param.ClassType;
			}
			this.m_EquippedWeaponMngIDList	= equippedWeapon;
		}

		/// <summary>
		/// Before OpenUserWeaponList has built the raw list, ApplyMode does nothing, so the mode
		/// only takes effect on the next build.
		/// </summary>
		public void SetMode( eMode mode )
		{
			this.m_Mode = mode;
			this.ApplyMode();
		}

		public void SetEnableSaleSelect( bool flg )
		{
			// False leaves only weapons already selected for sale enabled (sale index not -1);
			// true enables every weapon not marked equipped. For example, with A selected, B
			// equipped and C free, false enables only A and true enables A and C.
			if( flg == false )
			{
				for( int i=0 ; i<m_RawItemDataList.Count ; i++ )
				{
					m_RawItemDataList[i].m_Enable = (m_RawItemDataList[i].m_SaleSelectIdx != -1 );
				}
			}
			else
			{
				for( int i=0 ; i<m_RawItemDataList.Count ; i++ )
				{
					m_RawItemDataList[i].m_Enable = (m_RawItemDataList[i].m_IsEquieped == false );
				}
			}

			// Redraws the existing items with the new flags without rebuilding the lists.
			this.ForceApply();
		}

		public override void Setup()
		{
			base.Setup();

			this.OpenUserWeaponList();
		}

		public void OpenUserWeaponList()
		{
			// Entering Equip mode always turns the remove icon on; other modes keep whatever
			// SetEnbaleRemoveIcon last set.
			switch( this.m_Mode )
			{
			case eMode.View:
				break;
			case eMode.Equip:
				this.SetEnbaleRemoveIcon( true );
				break;
			}

			this.RemoveAll();
			// Reset here before AddRemoveIcon raises it to 1, so weapon items start after the
			// reserved first cell.
			m_ViewItemStartIdx = 0;

			if( this.m_EnableRemoveIcon )
			{
				this.AddRemoveIcon();
			}
			else
			{
				if( m_RemoveIconViewItem != null )
				{
					m_RemoveIconViewItem.m_ItemIconObject.gameObject.SetActive( false );
				}
			}

			// Fresh lists are created on each open, so lists returned earlier by GetRawDataList or
			// GetFilteredDataList are no longer updated.
			this.m_RawItemDataList = new List<WeaponScrollItemData>();
			this.m_FilteredItemDataList = new List<WeaponScrollItemData>();

			// SetupRawItemDataList already filters once through ApplyMode; filtering runs again
			// after sorting so the displayed order follows the sort.
			this.SetupRawItemDataList();
			this.SortRawItemList();
			this.SetupFilteredItemList();

			// Scrolls to the top, hides the vertical bar and routes its value changes to
			// OnVerticalScrollBarValueChanged.
			this.SetScrollNormalizedPosition( 1.0f );
			if( this.m_VerticalBar != null )
			{
				this.m_VerticalBar.gameObject.SetActive( false );
				this.m_VerticalBar.onValueChanged.AddListener( this.OnVerticalScrollBarValueChanged );
			}
		}

		private void ApplyMode()
		{
			// Does nothing until OpenUserWeaponList has created the raw list.
			if( this.m_RawItemDataList != null )
			{
				for( int i=0 ; i<this.m_RawItemDataList.Count ; i++ )
				{
					switch( this.m_Mode )
					{
					case eMode.View:
						break;
					case eMode.Equip:
						// Cleared first so a weapon no longer in the equipped list loses its mark
						// when the mode is applied again.
						this.m_RawItemDataList[i].m_IsEquieped = false;
						for( int j=0 ; j<this.m_EquippedWeaponMngIDList.Count ; j++ )
						{
							if( this.m_EquippedWeaponMngIDList[j] == this.m_RawItemDataList[i].m_WeaponMngID )
							{
								this.m_RawItemDataList[i].m_IsEquieped = true;
							}
						}
						break;
					case eMode.Sale:
						// Sale clears any earlier selection and enables every weapon except those
						// in the equipped list, which are marked equipped and disabled.
						this.m_RawItemDataList[i].m_SaleSelectIdx = -1;
						this.m_RawItemDataList[i].m_IsEquieped = false;
						this.m_RawItemDataList[i].m_Enable = true;
						for( int j=0 ; j<this.m_EquippedWeaponMngIDList.Count ; j++ )
						{
							if( this.m_EquippedWeaponMngIDList[j] == this.m_RawItemDataList[i].m_WeaponMngID )
							{
								this.m_RawItemDataList[i].m_IsEquieped = true;
								this.m_RawItemDataList[i].m_Enable = false;
							}
						}
						break;
					case eMode.Upgrade:
						// Only disables weapons at or above their max level and never re-enables
						// any, so an item disabled earlier stays disabled.
						var param = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData( this.m_RawItemDataList[i].m_WeaponMngID ).Param;
						if( param.Lv >= param.MaxLv )
						{
							this.m_RawItemDataList[i].m_Enable = false;
						}
						break;
					}
				}
				// After the flags change, the filtered list and scroll items are rebuilt and the
				// view jumps back to the top.
				this.SetupFilteredItemList();
				this.RebuildScroll();
				this.Refresh();
				this.m_ScrollRect.verticalNormalizedPosition = 1.0f;
				this.UpdateItemPosition();
			}
		}

		public void SetEnbaleRemoveIcon( bool flg )
		{
			this.m_EnableRemoveIcon = flg;
			this.ApplyMode();
		}

		public void AddRemoveIcon()
		{
			// Reserves grid cell 0 for the icon so weapon items are laid out from the next cell.
			this.m_ViewItemStartIdx++;

			if( m_RemoveIconViewItem == null )
			{
				var item	= new DispItem();
				item.m_Idx	= 0;
				item.m_Visible	= false;
				item.m_PositionX	= 0;
				item.m_PositionY	= 0;

				var itemIcon = GameObject.Instantiate( m_RemoveIconPrefab, m_Content );
				itemIcon.Scroll	= this;

				itemIcon.RectTransform.pivot		= new Vector2( 0.0f, 1.0f );
				itemIcon.RectTransform.anchorMin	= new Vector2( 0.0f, 1.0f );
				itemIcon.RectTransform.anchorMax	= new Vector2( 0.0f, 1.0f );
				// The zero multipliers put the icon in column 0, row 0: x is m_MarginX and y is
				// minus m_MarginY from the top-left anchor.
				itemIcon.RectTransform.anchoredPosition = new Vector3(
					0 * ( this.m_ItemWidth + this.m_SpaceX ) + this.m_MarginX,
					- 0 * ( this.m_ItemHeight + this.m_SpaceY ) - this.m_MarginY,
					0.0f
				);
				itemIcon.RectTransform.localScale	= Vector3.one;

				// Clicks raise OnClickRemove; holds reuse the weapon hold handler.
				itemIcon.OnClickIcon	+= this.OnClickRemoveIconCallBack;
				itemIcon.OnHoldIcon		+= this.OnHoldIconCallBack;

				itemIcon.gameObject.SetActive( true );

				item.m_ItemIconObject	= itemIcon;
				this.m_RemoveIconViewItem	= item;
			}
			else
			{
				this.m_RemoveIconViewItem.m_ItemIconObject.gameObject.SetActive( true );
			}

			this.m_IsDirty = true;
		}

		private void SetupRawItemDataList()
		{
			var weaponList = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserWeaponDatas;

			this.m_RawItemDataList.Clear();

			for( int i=0 ; i<weaponList.Count ; i++ )
			{
				var userWeaponData = weaponList[i];
				// Default weapons are never listed, so WeaponNum excludes them.
				if( EditUtility.CheckDefaultWeapon( userWeaponData.MngID ) ) continue;

				// Status depends on the mode: equipability in Equip, upgradability in Upgrade;
				// View keeps None.
				var itemData = new WeaponScrollItemData( userWeaponData.MngID, WeaponScrollItemData.eStatus.None );
				if( this.m_Mode == eMode.Equip )
				{
					if( EditUtility.CanEquipWeapon( userWeaponData.MngID, this.m_CharaMngID ) )
					{
						itemData.m_Status = WeaponScrollItemData.eStatus.EnableEquip;
					}
					else
					{
						itemData.m_Status = WeaponScrollItemData.eStatus.DisableEquip;
					}
				}
				else if( this.m_Mode == eMode.Upgrade )
				{
					if( !EditUtility.IsMaxLevelWeapon( itemData.m_WeaponMngID ) )
					{
						itemData.m_Status = WeaponScrollItemData.eStatus.Upgrade;
					}
					else
					{
						itemData.m_Status = WeaponScrollItemData.eStatus.LevelMax;
					}
				}
				else if( this.m_Mode == eMode.Sale )
				{
					itemData.m_Status = WeaponScrollItemData.eStatus.Equiped;
				}
				this.m_RawItemDataList.Add( itemData );
			}

			// Applies the mode's flags to the new items, which also builds the filtered list and
			// the scroll items.
			this.ApplyMode();
		}

		public List<WeaponScrollItemData> GetRawDataList()
		{
			// Returns the live list, not a copy; callers see and can change the same item objects
			// the scroll uses.
			return this.m_RawItemDataList;
		}

		public List<WeaponScrollItemData> GetFilteredDataList()
		{
			return this.m_FilteredItemDataList;
		}

		private void SetupFilteredItemList()
		{
			this.m_FilteredItemDataList.Clear();

			for( int i=0 ; i<this.m_RawItemDataList.Count ; i++ )
			{
				// Each raw item looks up its master weapon ID and weapon list entry, whose class
				// and rarity feed the checks below; a set m_ClassType drops weapons of other
				// classes before any UI filter runs.
				int weaponID = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData( this.m_RawItemDataList[i].m_WeaponMngID ).Param.WeaponID;
				WeaponListDB_Param weaponListParam = WeaponListDB_Ext.GetParam( SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB, weaponID );

				//自分の表示するクラスと違うならスキップ
				if( this.m_ClassType != eClassType.None && (int)this.m_ClassType != weaponListParam.m_ClassType ) continue;

				// Equip mode filters by rarity only, using the WeaponEquip settings; other modes
				// apply both the class and rarity filters of the WeaponList settings.
				if( this.m_Mode == eMode.Equip )
				{
					if( !SingletonMonoBehaviour<GameSystem>.Inst.UISettings.GetFilterFlagWithAll( UISettings.eUsingType_Filter.WeaponEquip, UISettings.eFilterCategory.Rare, weaponListParam.m_Rare ) )
					{
						continue;
					}
				}
				else
				{
					//クラスフィルター
					if( !SingletonMonoBehaviour<GameSystem>.Inst.UISettings.GetFilterFlagWithAll( UISettings.eUsingType_Filter.WeaponList, UISettings.eFilterCategory.Class, weaponListParam.m_ClassType ) )
					{
						continue;
					}

					//レアリティフィルター
					if( !SingletonMonoBehaviour<GameSystem>.Inst.UISettings.GetFilterFlagWithAll( UISettings.eUsingType_Filter.WeaponList, UISettings.eFilterCategory.Rare, weaponListParam.m_Rare ) )
					{
						continue;
					}
				}

				this.m_FilteredItemDataList.Add( this.m_RawItemDataList[i] );
			}

			// Scroll items are rebuilt from the filtered list in its order, which is the raw
			// list's sorted order.
			this.RemoveAll();
			for( int i=0 ; i<this.m_FilteredItemDataList.Count ; i++ )
			{
				this.AddItem( this.m_FilteredItemDataList[i] );
			}

			//文字更新
			if( m_NumText != null )
			{
				// Shows the filtered count over the user's weapon limit, e.g. 12 shown with a
				// limit of 100 gives 12/100.
				m_NumText.text = this.m_FilteredItemDataList.Count.ToString() + "/" + SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.WeaponLimit;
			}
		}

		protected override void OnClickIconCallBack( ScrollItemIcon itemIcon )
		{
			// The cast expects every weapon item to carry a WeaponScrollItemData.
			var itemData = (WeaponScrollItemData)itemIcon.GetItemData();

			this.OnClickWeapon.Call( itemData );
		}

		protected override void OnHoldIconCallBack( ScrollItemIcon itemIcon )
		{
			var itemData = (WeaponScrollItemData)itemIcon.GetItemData();
			this.OnHoldWeapon.Call( itemData );
		}

		protected void OnClickRemoveIconCallBack( ScrollItemIcon itemIcon )
		{
			this.OnClickRemove.Call();
		}

		public void DoSort()
		{
			this.SortRawItemList();
			this.SetupFilteredItemList();

			// Every display slot is hidden and returned to the empty pool so UpdateItemPosition
			// assigns slots to the newly ordered items; unlike DoFilter, the scroll position is
			// kept.
			this.m_EmptyDispItemList.Clear();

			for( int i=0 ; i<this.m_DispItemList.Count ; i++ )
			{
				//表示狀態を解除
				this.m_DispItemList[i].m_Visible = false;
				this.m_DispItemList[i].m_ItemIconObject.gameObject.SetActive( false );

				//空きリストに追加しなおし
				this.m_EmptyDispItemList.Add( this.m_DispItemList[i] );
			}

			this.UpdateItemPosition();
		}

		private void SortRawItemList()
		{
			// List.Sort is not stable, so SortCompare breaks ties itself.
			this.m_RawItemDataList.Sort( this.SortCompare );

			//ソート後のidx保存
			for ( int i = 0; i < this.m_RawItemDataList.Count; i++ )
			{
				// The stored index is a tie-breaker after the key and WeaponID, so equal items
				// keep their order from the previous sort.
				this.m_RawItemDataList[i].m_SortedIdx = i;
			}
		}

		private int SortCompare( WeaponScrollItemData r, WeaponScrollItemData l )
		{
			// orderFactor -1 sorts ascending and 1 (order type 1) sorts descending. Example: with
			// order type 0, Level keys 5 and 3 hit 5 > 3 and return 1, so the level 3 weapon goes
			// first.
			int orderFactor = -1;
			if ( SingletonMonoBehaviour<GameSystem>.Inst.UISettings.GetSortParamOrderType( UISettings.eUsingType_Sort.WeaponList ) == 1 ) { orderFactor = 1; }

			if ( this.GetSortKey( r.m_WeaponMngID ) < this.GetSortKey( l.m_WeaponMngID ) ) { return orderFactor; }
			if ( this.GetSortKey( r.m_WeaponMngID ) > this.GetSortKey( l.m_WeaponMngID ) ) { return -orderFactor; }

			if ( r.m_WeaponData.Param.WeaponID < l.m_WeaponData.Param.WeaponID ) { return orderFactor; }
			if ( r.m_WeaponData.Param.WeaponID > l.m_WeaponData.Param.WeaponID ) { return -orderFactor; }

			// These tie-breakers ignore the order setting: earlier sorted index first, then lower
			// management ID. On the first sort every m_SortedIdx is 0, so ties fall to the
			// management ID.
			if ( r.m_SortedIdx < l.m_SortedIdx ) { return -1; }
			if ( r.m_SortedIdx > l.m_SortedIdx ) { return 1; }

			if ( r.m_WeaponMngID < l.m_WeaponMngID ) { return -1; }
			if ( r.m_WeaponMngID > l.m_WeaponMngID ) { return 1; }

			return 0;
		}

		private long GetSortKey( long mngID )
		{
			// The key is looked up again on every comparison, reading the current sort setting and
			// weapon data each time.
			switch ( (UISettings.eSortValue_Weapon)SingletonMonoBehaviour<GameSystem>.Inst.UISettings.GetSortParamValue( UISettings.eUsingType_Sort.WeaponList ) )
			{
				case UISettings.eSortValue_Weapon.Level: return SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData( mngID ).Param.Lv;
				case UISettings.eSortValue_Weapon.Cost: return SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData( mngID ).Param.Cost;
				case UISettings.eSortValue_Weapon.Atk: return SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData( mngID ).Param.Atk;
				case UISettings.eSortValue_Weapon.Mgc: return SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData( mngID ).Param.Mgc;
				case UISettings.eSortValue_Weapon.Def: return SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData( mngID ).Param.Def;
				case UISettings.eSortValue_Weapon.MDef: return SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData( mngID ).Param.MDef;
				case UISettings.eSortValue_Weapon.Rare: {
					int weaponID = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData( mngID ).Param.WeaponID;
					return WeaponListDB_Ext.GetParam( SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB, weaponID ).m_Rare;
				}
				// HaveNum ranks a weapon by EditUtility.CalcWeaponNum for its master weapon ID.
				case UISettings.eSortValue_Weapon.HaveNum: {
					int weaponID = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserWpnData( mngID ).Param.WeaponID;
					return EditUtility.CalcWeaponNum( weaponID );
				}
				// Get and any unknown value sort by management ID.
				case UISettings.eSortValue_Weapon.Get: return mngID;
				default: return mngID;
			}
		}

		public void DoFilter()
		{
			this.SetupFilteredItemList();

			this.m_EmptyDispItemList.Clear();

			for( int i=0 ; i<this.m_DispItemList.Count ; i++ )
			{
				//表示狀態を解除
				this.m_DispItemList[i].m_Visible = false;
				this.m_DispItemList[i].m_ItemIconObject.gameObject.SetActive( false );

				//空きリストに追加しなおし
				this.m_EmptyDispItemList.Add( this.m_DispItemList[i] );
			}

			// A new filter result can be shorter, so the view jumps to the top before slots are
			// reassigned.
			this.m_ScrollRect.verticalNormalizedPosition = 1.0f;
			this.UpdateItemPosition();
		}

		protected override void UpdateItemPosition()
		{
			base.UpdateItemPosition();

			if( this.m_RemoveIconViewItem != null )
			{
				// The remove icon is pinned back to the top-left cell after each base layout pass.
				this.m_RemoveIconViewItem.m_ItemIconObject.RectTransform.anchoredPosition = new Vector3(
					0 * ( this.m_ItemWidth + this.m_SpaceX ) + this.m_MarginX,
					- 0 * ( this.m_ItemHeight + this.m_SpaceY ) - this.m_MarginY,
					0.0f
				);
			}
		}
	}
}
