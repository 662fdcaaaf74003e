/*
 * Shows one framed icon out of several kinds, each held by its own PrefabCloner whose GameObject
 * is turned on only for the kind in use. The keyed Apply methods compare the requested kind and
 * IDs with a cached key. On a change they hide every cloner, clear the key, store the new key,
 * show the matching cloner and pass the IDs to the framed component taken from it. Gold, gem and
 * point icons skip the key check, and ApplyPresent routes a present type and ID to the right Apply
 * method.
 */
using UnityEngine;

namespace Star.UI
{
	public class VariableIconWithFrame : MonoBehaviour
	{
		/// <summary>
		/// アイコン種別定義
		/// </summary>
		public enum eType
		{
			None,			// 無し.
			Chara,			// キャラクターアイコン.
			Item,			// アイテムアイコン.
			Weapon,			// 武器アイコン.
			TownObject,		// 拠点施設アイコン.
			RoomObject,		// 拠点家具アイコン.
			Orb,			// オーブアイコン.
			Gem,			// ジェムアイコン.
			Gold,			// ゴールドアイコン.
			Dorrivik,			// 輝石ポイントアイコン.
		}

		[SerializeField] private PrefabCloner m_CharaIconWithFrameCloner;		        // キャラアイコン.
		[SerializeField] private PrefabCloner m_ItemIconWithFrameCloner;						// アイテムアイコン.
		[SerializeField] private PrefabCloner m_WeaponIconWithFrameCloner;        // 装備アイコン.
		[SerializeField] private PrefabCloner m_TownObjectIconWithFrameCloner;    // 拠点施設アイコン.
		[SerializeField] private PrefabCloner m_RoomObjectIconWithFrameCloner;    // 拠点家具アイコン.
		[SerializeField] private PrefabCloner m_MasterOrbIconWithFrameCloner;	    // マスターオーブアイコン.
		[SerializeField] private PrefabCloner m_GoldCloner;															// ゴールドアイコン.
		[SerializeField] private PrefabCloner m_GemCloner;															// ジェムアイコン.
		[SerializeField] private PrefabCloner m_KPCloner;															// 輝石ポイントアイコン.

		/// <summary>
		/// Together with m_ID, m_SubID and m_MngID, this forms the cache key; ResetParam sets all
		/// four back to None and -1.
		/// </summary>
		private eType m_Type = eType.None;	// 現在適用しているアイコンタイプ.
		private int m_ID = -1;              // 現在適用しているアイコンID.
		private int m_SubID = -1;           // 現在適用しているアイコンID(ID + Category or ID + Lv). 
		/// <summary>
		/// Only ApplyCharaMngID sets this; every other keyed Apply leaves it at -1 through
		/// ResetParam.
		/// </summary>
		private long m_MngID = -1;					// 管理用Id（キャラの場合、現在適用しているキャラクターの管理ID）.
		
		//=============================================================================
		// 独自関数
		//=============================================================================

		/// <summary>
		/// すべてのアイコンを非表示にする.
		/// </summary>
		private void DestroyAllIcon()
		{
			// Hiding only deactivates the cloner objects and does not call Destroy on the framed
			// icons inside them.
			m_CharaIconWithFrameCloner.gameObject.SetActive(false);
			m_ItemIconWithFrameCloner.gameObject.SetActive(false);
			m_WeaponIconWithFrameCloner.gameObject.SetActive(false);
			m_TownObjectIconWithFrameCloner.gameObject.SetActive(false);
			m_RoomObjectIconWithFrameCloner.gameObject.SetActive(false);
			m_MasterOrbIconWithFrameCloner.gameObject.SetActive(false);
			m_GoldCloner.gameObject.SetActive(false);
			m_GemCloner.gameObject.SetActive(false);
			m_KPCloner.gameObject.SetActive(false);
		}

		/// <summary>
		/// パラメータを初期化する.
		/// </summary>
		private void ResetParam()
		{
			m_Type = eType.None;
			m_ID = -1;
			m_SubID = -1;
			m_MngID = -1;
		}

		/// <summary>
		/// 破棄.
		/// </summary>
		public void Destroy()
		{
			// Hides the icons and clears the cached key.
			DestroyAllIcon();
			ResetParam();
		}
		
		/// <summary>
		/// キャラアイコンを適用.
		/// </summary>
		public void ApplyChara(int charaID)
		{
			// A character applied by managed ID has m_ID at -1, so ApplyChara with any real ID
			// after it reloads.
			if (m_Type != eType.Chara || m_ID != charaID)
			{
				// 変更あり.
				DestroyAllIcon();
				// Clearing before storing keeps keys from an earlier kind out of the comparison,
				// such as a level left in m_SubID by a town object.
				ResetParam();
				m_Type = eType.Chara;
				m_ID = charaID;

				this.m_CharaIconWithFrameCloner.gameObject.SetActive(true);
				this.m_CharaIconWithFrameCloner.GetInst<CharaIconWithFrame>().ApplyCharaID(charaID);
			}
		}

		/// <summary>
		/// キャラアイコンを適用.管理用のマネージドIDで設定する
		/// </summary>
		public void ApplyCharaMngID(long charaMngID)
		{
			// Only the managed ID is compared, because ResetParam leaves it at -1 on the
			// ApplyChara path; ApplyChara(5) followed by ApplyCharaMngID(100) therefore reloads.
			if (m_Type != eType.Chara || m_MngID != charaMngID)
			{
				// 変更あり.
				DestroyAllIcon();
				ResetParam();
				m_Type = eType.Chara;
				m_MngID = charaMngID;

				this.m_CharaIconWithFrameCloner.gameObject.SetActive(true);
				this.m_CharaIconWithFrameCloner.GetInst<CharaIconWithFrame>().ApplyCharaMngID(charaMngID);
			}
		}

		/// <summary>
		/// アイテムアイコンを適用.
		/// </summary>
		public void ApplyItem(int itemID)
		{
			if (m_Type != eType.Item || m_ID != itemID)
			{
				// 変更あり.
				this.DestroyAllIcon();
				this.ResetParam();
				this.m_Type = eType.Item;
				this.m_ID = itemID;

				this.m_ItemIconWithFrameCloner.gameObject.SetActive(true);
				this.m_ItemIconWithFrameCloner.GetInst<ItemIconWithFrame>().Apply(itemID);
			}
		}

		/// <summary>
		/// 装備アイコンを適用.
		/// </summary>
		public void ApplyWeapon(int weaponID)
		{
			if (m_Type != eType.Weapon || m_ID != weaponID)
			{
				// 変更あり.
				this.DestroyAllIcon();
				this.ResetParam();
				this.m_Type = eType.Weapon;
				this.m_ID = weaponID;

				this.m_WeaponIconWithFrameCloner.gameObject.SetActive(true);
				this.m_WeaponIconWithFrameCloner.GetInst<WeaponIconWithFrame>().Apply(weaponID);
			}
		}

		/// <summary>
		/// 拠点施設アイコンを適用.
		/// </summary>
		public void ApplyTownObject(int townObjectID, int lv = 1)
		{
			// The level is part of the key, so the same facility at a new level reloads.
			if (m_Type != eType.TownObject || m_ID != townObjectID || m_SubID != lv)
			{
				// 変更あり.
				this.DestroyAllIcon();
				this.ResetParam();
				this.m_Type = eType.TownObject;
				this.m_ID = townObjectID;
				this.m_SubID = lv;

				this.m_TownObjectIconWithFrameCloner.gameObject.SetActive(true);
				this.m_TownObjectIconWithFrameCloner.GetInst<TownObjectIconWithFrame>().Apply(townObjectID, lv);
			}
		}

		/// <summary>
		/// 拠点家具アイコンを適用.
		/// </summary>
		public void ApplyRoomObject(eRoomObjectCategory category, int roomObjectID)
		{
			// The category is cached in m_ID as an int and the object ID in m_SubID.
			if (m_Type != eType.RoomObject || m_ID != (int)category || m_SubID != roomObjectID)
			{
				// 変更あり.
				this.DestroyAllIcon();
				this.ResetParam();
				this.m_Type = eType.RoomObject;
				this.m_ID = (int)category;
				this.m_SubID = roomObjectID;

				this.m_RoomObjectIconWithFrameCloner.gameObject.SetActive(true);
				this.m_RoomObjectIconWithFrameCloner.GetInst<RoomObjectIconWithFrame>().Apply(category, roomObjectID);
			}
		}

		/// <summary>
		/// 拠点家具アイコンをアクセスキーから適用.
		/// </summary>
		public void ApplyRoomObject(int accessKey)
		{
			// This translates the access key into category and ID through the master data, then
			// takes the keyed path, so the cache compares category and ID rather than the access
			// key.
			RoomObjectListDB_Param roomObjectParam = RoomObjectListUtil.GetAccessKeyToObjectParam(accessKey);
			this.ApplyRoomObject((eRoomObjectCategory)roomObjectParam.m_Category, roomObjectParam.m_ID);
		}

		/// <summary>
		/// マスターオーブアイコンを適用.
		/// </summary>
		public void ApplyOrb(int orbID)
		{
			if (m_Type != eType.Orb || m_ID != orbID)
			{
				// 変更あり.
				this.DestroyAllIcon();
				this.ResetParam();
				this.m_Type = eType.Orb;
				this.m_ID = orbID;

				this.m_MasterOrbIconWithFrameCloner.gameObject.SetActive(true);
				this.m_MasterOrbIconWithFrameCloner.GetInst<OrbIconWithFrame>().Apply(orbID);
			}
		}

		/// <summary>
		/// ゴールドアイコンを適用.
		/// </summary>
		public void ApplyGold()
		{
			// There is no key check here: every call hides all cloners and calls Setup(false) on
			// the gold cloner again.
			this.DestroyAllIcon();
			this.m_GoldCloner.Setup(false);
			this.m_GoldCloner.gameObject.SetActive(true);
			// Only the kind is stored, and the ID fields keep the previous icon's values; a later
			// keyed Apply still reloads because m_Type no longer matches.
			this.m_Type = eType.Gold;
		}

		/// <summary>
		/// ジェムアイコンを適用.
		/// </summary>
		public void ApplyGem()
		{
			this.DestroyAllIcon();
			this.m_GemCloner.Setup(false);
			this.m_GemCloner.gameObject.SetActive(true);
			this.m_Type = eType.Gem;
		}

		/// <summary>
		/// 輝石ポイントアイコンを適用.
		/// </summary>
		public void ApplyDorrivik()
		{
			this.DestroyAllIcon();
			this.m_KPCloner.Setup(false);
			this.m_KPCloner.gameObject.SetActive(true);
			this.m_Type = eType.Dorrivik;
		}

		/// <summary>
		/// プレゼント種別から適用.
		/// </summary>
		public void ApplyPresent(ePresentType presentType, int id)
		{
			// Present types not listed here fall through without changing the shown icon.
			switch(presentType)
			{
				case ePresentType.Chara:			this.ApplyChara(id);	break;
				case ePresentType.Item:				this.ApplyItem(id);		break;
				case ePresentType.Weapon:			this.ApplyWeapon(id);	break;
				// Facility presents always use the default level 1.
				case ePresentType.TownFacility:		this.ApplyTownObject(id);			break;
				// For room objects, the ID is read as an access key, not an object ID.
				case ePresentType.RoomObject:		this.ApplyRoomObject(id);			break;
				case ePresentType.MasterOrb:		this.ApplyOrb(id);		break;
				case ePresentType.KRRPoint:			this.ApplyDorrivik();		break;
				case ePresentType.Gold:				this.ApplyGold();		break;
				case ePresentType.LimitedGem:
				// Limited and unlimited gems share the same gem icon.
				case ePresentType.UnlimitedGem:		this.ApplyGem();		break;
			}
		}
	}
}
