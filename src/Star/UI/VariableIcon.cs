/*
 * Shows one of several icon kinds on a single Image, which must carry CharaIcon, ItemIcon,
 * WeaponIcon, TownObjectIcon, RoomObjectIcon and OrbIcon components. Prepare caches these
 * components on first use. Each Apply method then compares the requested kind and IDs with the
 * cached key, and on a change releases and disables every component before enabling the one it
 * needs and passing the IDs on. Gold, gem and point icons skip the components and put a serialized
 * sprite on the Image directly.
 */
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 汎用アイコン 外枠なし(キャラ、アイテム、装備、施設、拠点家具)
	/// </summary>
	public class VariableIcon : MonoBehaviour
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

		[SerializeField] private Sprite m_GoldSprite;	// 仮置き用ゴールドアイコンスプライト.
		[SerializeField] private Sprite m_GemSprite;	// 仮置き用ジェムアイコンスプライト.
		[SerializeField] private Sprite m_KPSprite;		// 仮置き用輝石ポイントスプライト.
        [SerializeField] private UnityEngine.UI.Image m_IconImage;	// アイコン.

		/// <summary>
		/// This defaults to None, the first enum member, so the first Apply of any kind always
		/// counts as a change.
		/// </summary>
		private eType m_Type;						// 現在適用しているアイコンタイプ.
		private int m_ID = -1;						// 現在適用しているアイコンID.
		/// <summary>
		/// This holds the level for town objects and the object ID for room objects; the other
		/// kinds leave it as it was.
		/// </summary>
		private int m_SubID = -1;					// 現在適用しているアイコンID(ID+Lv or ID+Category). 
		private CharaIcon m_CharaIcon;				// キャラアイコン.
		private ItemIcon m_ItemIcon;				// アイテムアイコン.
		private WeaponIcon m_WeaponIcon;			// 装備アイコン.
		private TownObjectIcon m_TownObjectIcon;	// 拠点施設アイコン.
		private RoomObjectIcon m_RoomObjectIcon;	// 拠点家具アイコン.
		private OrbIcon m_OrbIcon;					// マスターオーブアイコン.
		private bool m_IsDonePrepare = false;		// 準備完了フラグ.

		//=============================================================================
		// 準備処理
		//=============================================================================
		/// <summary>
		/// 準備.
		/// </summary>
		private void Prepare()
		{
			// This runs once per instance, and every public Apply calls it first, so callers never
			// prepare explicitly.
			if(!m_IsDonePrepare)
			{
				m_CharaIcon = m_IconImage.GetComponent<CharaIcon>();
				m_ItemIcon = m_IconImage.GetComponent<ItemIcon>();
				m_WeaponIcon = m_IconImage.GetComponent<WeaponIcon>();
				m_TownObjectIcon = m_IconImage.GetComponent<TownObjectIcon>();
				m_RoomObjectIcon = m_IconImage.GetComponent<RoomObjectIcon>();
				m_OrbIcon = m_IconImage.GetComponent<OrbIcon>();

				// This is called while m_IsDonePrepare is still false, so the first pass only
				// disables the components without calling Destroy on them.
				DestroyAllIcon();

				m_IsDonePrepare = true;
			}
		}

		/// <summary>
		/// すべてのアイコンを破棄して無効化する.
		/// </summary>
		private void DestroyAllIcon()
		{
			// Destroy on the components runs only after preparation, while the disabling below
			// runs every time and needs all six components present.
			if(m_IsDonePrepare)
			{
				// アイコン破棄.
				m_CharaIcon.Destroy();
				m_ItemIcon.Destroy();
				m_WeaponIcon.Destroy();
				m_TownObjectIcon.Destroy();
				m_RoomObjectIcon.Destroy();
				m_OrbIcon.Destroy();
			}

			// すべて無効化.
			m_CharaIcon.enabled = false;
			m_ItemIcon.enabled = false;
			m_WeaponIcon.enabled = false;
			m_TownObjectIcon.enabled = false;
			m_RoomObjectIcon.enabled = false;
			m_OrbIcon.enabled = false;
		}

		//=============================================================================
		// アイコンリソースの適用処理
		//=============================================================================
		/// <summary>
		/// キャラアイコンを適用.
		/// </summary>
		public void ApplyChara(int charaID)
		{
			Prepare();

			if(m_Type != eType.Chara || m_ID != charaID)
			{
				// 変更あり.
				DestroyAllIcon();

				m_Type = eType.Chara;
				m_ID = charaID;

				m_CharaIcon.enabled = true;
				m_CharaIcon.Apply(charaID);
			}
		}

		/// <summary>
		/// アイテムアイコンを適用.
		/// </summary>
		public void ApplyItem(int itemID)
		{
			Prepare();

			if(m_Type != eType.Item || m_ID != itemID)
			{
				// 変更あり.
				DestroyAllIcon();

				m_Type = eType.Item;
				m_ID = itemID;

				m_ItemIcon.enabled = true;
				m_ItemIcon.Apply(itemID);
			}
		}

		/// <summary>
		/// 装備アイコンを適用.
		/// </summary>
		public void ApplyWeapon(int weaponID)
		{
			Prepare();

			if(m_Type != eType.Weapon || m_ID != weaponID)
			{
				// 変更あり.
				DestroyAllIcon();

				m_Type = eType.Weapon;
				m_ID = weaponID;

				m_WeaponIcon.enabled = true;
				m_WeaponIcon.Apply(weaponID);
			}
		}

		/// <summary>
		/// 拠点施設アイコンを適用.
		/// </summary>
		public void ApplyTownObject(int townObjectID, int lv = 1)
		{
			Prepare();

			if(m_Type != eType.TownObject || m_ID != townObjectID || m_SubID != lv)
			{
				// 変更あり.
				DestroyAllIcon();

				m_Type = eType.TownObject;
				m_ID = townObjectID;
				m_SubID = lv;

				m_TownObjectIcon.enabled = true;
				m_TownObjectIcon.Apply(townObjectID, lv);
			}
		}

		/// <summary>
		/// 拠点家具アイコンを適用.
		/// </summary>
		public void ApplyRoomObject(eRoomObjectCategory category, int roomObjectID)
		{
			Prepare();

			// m_ID holds the category cast to int and m_SubID holds the object ID, so changing
			// either part reloads the icon.
			if(m_Type != eType.RoomObject || m_ID != (int)category || m_SubID != roomObjectID)
			{
				// 変更あり.
				DestroyAllIcon();

				m_Type = eType.RoomObject;
				m_ID = (int)category;
				m_SubID = roomObjectID;

				m_RoomObjectIcon.enabled = true;
				m_RoomObjectIcon.Apply(category, roomObjectID);
			}
		}

		/// <summary>
		/// マスターオーブアイコンを適用.
		/// </summary>
		public void ApplyOrb(int orbID)
		{
			Prepare();

			if(m_Type != eType.Orb || m_ID != orbID)
			{
				// 変更あり.
				DestroyAllIcon();

				m_Type = eType.Orb;
				m_ID = orbID;

				m_OrbIcon.enabled = true;
				m_OrbIcon.Apply(orbID);
			}
		}
		
		/// <summary>
		/// ゴールドアイコンを適用.
		/// </summary>
		public void ApplyGold()
		{
			Prepare();

			// Only the kind is compared, and m_ID and m_SubID keep the previous icon's values;
			// switching back to that icon still reloads because m_Type differs.
			if(m_Type != eType.Gold)
			{
				// 変更あり.
				DestroyAllIcon();

				m_Type = eType.Gold;
				m_IconImage.sprite = m_GoldSprite;
				m_IconImage.enabled = true;
			}
		}

		/// <summary>
		/// ジェムアイコンを適用.
		/// </summary>
		public void ApplyGem()
		{
			Prepare();

			if(m_Type != eType.Gem)
			{
				// 変更あり.
				DestroyAllIcon();

				m_Type = eType.Gem;
				m_IconImage.sprite = m_GemSprite;
				m_IconImage.enabled = true;
			}
		}

		/// <summary>
		/// 輝石ポイントアイコンを適用.
		/// </summary>
		public void ApplyDorrivik()
		{
			Prepare();

			if(m_Type != eType.Dorrivik)
			{
				// 変更あり.
				DestroyAllIcon();

				m_Type = eType.Dorrivik;
				m_IconImage.sprite = m_KPSprite;
				m_IconImage.enabled = true;
			}
		}

		//=============================================================================
		// 破棄
		//=============================================================================
		public void Destroy()
		{
			// Before Prepare the components are not cached yet, so there is nothing to release and
			// the call does nothing.
			if(m_IsDonePrepare)
			{
				DestroyAllIcon();
				// Clearing the key makes the next Apply of any kind reload, even with the same
				// IDs.
				m_Type = eType.None;
				m_ID = -1;
				m_SubID = -1;
			}
		}
	}
}
