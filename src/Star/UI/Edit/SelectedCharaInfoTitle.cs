/*
 * Fills a character title panel whose parts are all optional inspector references. Constructor,
 * when used, must come before Setup: it drops parts that are turned off by nulling their
 * references, and Setup reads the rare star fields it may clear. Setup instantiates the rare star
 * and weapon icon from their PrefabCloners, gathers the parts' GameObjects and prepares the title
 * image. The Set methods then write to whichever parts are present; rarity and weapon setters need
 * Setup first, because those components only exist after it. Destroy tears down the title image
 * and weapon icon.
 */
using Galvitia;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	/// <summary>
	/// 選択したキャラクターの情報表示Title.
	/// 該当キャラクターのUnitCharacterDataの種別の表示に特化したもの.
	/// 基本となる情報のセットアップだけになっている.
	/// </summary>
	public class SelectedCharaInfoTitle : MonoBehaviour
	{
		// Inspectorからの設定項目
		[SerializeField, Tooltip("nullの場合は制御しない.")]
		private TitleImage m_TitleImage;

		[SerializeField, Tooltip("nullの場合は制御しない.")]
		private ClassIcon m_ClassIcon;

		[SerializeField, Tooltip("nullの場合は制御しない.")]
		private ElementIcon m_ElementIcon;

		[SerializeField, Tooltip("nullの場合は生成されない.")]
		private PrefabCloner m_RareStarCloner;

		[SerializeField, Tooltip("nullの場合は制御しない.")]
		private RareStar m_RareStar;

		[SerializeField]
		private RareIcon m_RareIcon;

		[SerializeField, Tooltip("nullの場合は制御しない.")]
		private Text m_NameText;

		[SerializeField, Tooltip("nullの場合は制御しない.")]
		private Text m_CostText;

		[SerializeField, Tooltip("nullの場合は制御しない.")]
		private PrefabCloner m_WeaponIconCloner;

		[SerializeField, Tooltip("nullの場合は制御しない.")]
		private Image m_BackGround;

		[SerializeField, Tooltip("nullの場合は制御しない.4分割されている背景.")]
		private Image[] m_BoxBackGround;

		[SerializeField, Tooltip("nullの場合は制御しない.")]
		private Image m_UnderLine;

		// オブジェクトアレイ.
		// Setup内でセットアップ時に子要素のGameObjectは全て取得し、それをアレイに保持する.
		private System.Collections.Generic.List<GameObject> m_ObjectsArray = null;

		// 主にRareStarの取り扱いで使用する.
		private RareStar m_RareStarComponent = null;

		// 武器マーク.
		private WeaponIconWithFrame m_WeaponIconComponent = null;

		// ========================================================================
		// 公開メソッド

		public void Constructor(
			bool activeClassIcon = true,
			bool activeElementIcon = true,
			bool activeRareStar = true,
			bool activeName = true,
			bool activeUnderLine = true,
			float rareStarClonePositionY = 12.0f)
		{
			// A part that is turned off only loses its reference, so its Set method and Setup skip
			// it; nothing here deactivates its GameObject.
			m_ClassIcon = activeClassIcon ? m_ClassIcon : null;
			m_ElementIcon = activeElementIcon ? m_ElementIcon : null;
			if (activeRareStar)
			{
				if (m_RareStarCloner != null)
				{
					// Only the Y of the cloner's local position changes; with the default, Y
					// becomes 12 and X and Z stay.
					Vector3 pos = m_RareStarCloner.transform.localPosition;
					pos.y = rareStarClonePositionY;
					m_RareStarCloner.transform.localPosition = pos;
				}
			}
			else
			{
				// With both cleared, Setup finds no rare star source, so SetCharacterRareStars
				// drives only m_RareIcon.
				m_RareStarCloner = null;
				m_RareStar = null;
			}
			m_NameText = activeName ? m_NameText : null;
			m_UnderLine = activeUnderLine ? m_UnderLine : null;
		}

		/// <summary>
		/// キャラマネジメントIDと紐づけられたキャラクター情報セットアップ
		/// </summary>
		public void Setup(int charaMngId)
		{
			Setup((UserCharacterData)null);
		}

		/// <summary>
		/// UnitCharacterDataと紐づけられたキャラクター情報セットアップ
		/// </summary>
		public void Setup(UserCharacterData data)
		{
			Setup();
		}

		/// <summary>
		/// 状態を指定しない通常のセットアップ.外部データは参照しない.
		/// </summary>
		public void Setup()
		{
			// レアリティ.
			if (m_RareStarCloner != null)
			{
				// The cloner takes priority: once a cloner is assigned, m_RareStar is ignored even
				// if the cloner has no prefab.
				if (m_RareStarCloner.IsExistPrefab())
				{
					m_RareStarCloner.Setup(false);
					m_RareStarComponent = m_RareStarCloner.GetInst<RareStar>();

					// The cloned stars are laid out with spacing 4 instead of the prefab's own
					// value.
					m_RareStarComponent.GetComponent<HorizontalOrVerticalLayoutGroup>().spacing = 4;
				}
			}
			else if (m_RareStar != null)
			{
				m_RareStarComponent = m_RareStar;
			}

			// 武器情報.
			if (m_WeaponIconCloner != null && m_WeaponIconCloner.IsExistPrefab())
			{
				m_WeaponIconCloner.Setup(false);
				// The weapon icon exists only after this point, so SetWeaponIcon before Setup does
				// nothing.
				m_WeaponIconComponent = m_WeaponIconCloner.GetInst<WeaponIconWithFrame>();
			}

			// 4分割された枠もあつかう
			// NULL対策.
			m_ObjectsArray = new System.Collections.Generic.List<GameObject>();
			// Missing parts are added as null rather than skipped, so the first nine entries keep
			// this order and count; one entry per box piece follows, and the underline is last.
			m_ObjectsArray.Add(m_TitleImage != null ? m_TitleImage.gameObject : null);
			m_ObjectsArray.Add(m_ClassIcon != null ? m_ClassIcon.gameObject : null);
			m_ObjectsArray.Add(m_ElementIcon != null ? m_ElementIcon.gameObject : null);
			m_ObjectsArray.Add(m_RareStarComponent != null ? m_RareStarComponent.gameObject : null);
			m_ObjectsArray.Add(m_RareIcon != null ? m_RareIcon.gameObject : null);
			m_ObjectsArray.Add(m_NameText != null ? m_NameText.gameObject : null);
			m_ObjectsArray.Add(m_CostText != null ? m_CostText.gameObject : null);
			m_ObjectsArray.Add(m_WeaponIconComponent != null ? m_WeaponIconComponent.gameObject : null);

			m_ObjectsArray.Add(m_BackGround != null ? m_BackGround.gameObject : null);
			if (m_BoxBackGround != null)
			{
				for (int i = 0, max = m_BoxBackGround.Length; i < max; i++)
				{
					m_ObjectsArray.Add(m_BoxBackGround[i] != null ? m_BoxBackGround[i].gameObject : null);
				}
			}
			m_ObjectsArray.Add(m_UnderLine != null ? m_UnderLine.gameObject : null);

			// The title image is prepared here and destroyed in Destroy, so the two calls pair up.
			if (m_TitleImage != null)
			{
				m_TitleImage.Setup();
			}

			// nullチェック.
			for (int i = 0; i < m_ObjectsArray.Count; i++)
			{
				if (m_ObjectsArray[i] == null)
				{
					continue;
				}
			}
		}

		/// <summary>
		/// Only the title image and the weapon icon are destroyed; the cloned rare star is left as
		/// it is.
		/// </summary>
		public void Destroy()
		{
			if (m_TitleImage != null)
			{
				m_TitleImage.Destroy();
			}

			if (m_WeaponIconComponent != null)
			{
				m_WeaponIconComponent.Destroy();
			}
		}

		// ------------------------------------------------------
		// そのままメソッド.

		public void SetTitleImage(eTitleType title)
		{
			if (m_TitleImage != null)
			{
				m_TitleImage.Prepare(title);
			}
		}

		public void SetClassIcon(eClassType classType)
		{
			if (m_ClassIcon != null)
			{
				m_ClassIcon.Apply(classType);
			}
		}

		public void SetElementIcon(eElementType elementType)
		{
			if (m_ElementIcon != null)
			{
				m_ElementIcon.Apply(elementType);
			}
		}

		/// <summary>
		/// Both rarity widgets receive the same rarity; the star component is null until Setup
		/// creates or assigns it.
		/// </summary>
		public void SetCharacterRareStars(eRare rare)
		{
			if (m_RareStarComponent != null)
			{
				m_RareStarComponent.Apply(rare);
			}

			if (m_RareIcon != null)
			{
				m_RareIcon.Apply(rare);
			}
		}

		public void SetName(string name)
		{
			if (m_NameText != null)
			{
				m_NameText.text = name;
			}
		}

		public void SetCostText(int cost)
		{
			if (m_CostText != null)
			{
				m_CostText.text = cost.ToString();
			}
		}

		/// <summary>
		/// Example: charaCost 12 and weaponCost 5 give " 12+ 5"; weaponCost 0 or less gives " 12".
		/// PadLeft only pads, so 1234 stays "1234".
		/// </summary>
		public void SetCostText(int charaCost, int weaponCost)
		{
			if (m_CostText != null)
			{
				var sb = new System.Text.StringBuilder();
				sb.Length = 0;

				// 初期
				sb.Append(charaCost.ToString().PadLeft(3));
				if (0 < weaponCost)
				{
					sb.Append("+");
					sb.Append(weaponCost.ToString().PadLeft(2));
				}

				m_CostText.text = sb.ToString();
			}
		}

		public void SetWeaponIcon(int weaponId)
		{
			if (m_WeaponIconComponent != null)
			{
				m_WeaponIconComponent.Apply(weaponId);
			}
		}

		public void SetWeaponIconRareStarActive(bool active)
		{
			if (m_WeaponIconComponent != null)
			{
				m_WeaponIconComponent.GetComponentInChildren<RareStar>().gameObject.SetActive(active);
			}
		}
		// ------------------------------------------------------

		public void SetBackGround(Sprite background)
		{
			if (m_BackGround != null)
			{
				m_BackGround.sprite = background;
			}
		}

		public void SetBoxBackGround(Sprite boxBackgroundSprite)
		{
			if (m_BoxBackGround != null)
			{
				// Every piece of the split box background receives the same sprite.
				for (int i = 0, max = m_BoxBackGround.Length; i < max; i++)
				{
					m_BoxBackGround[i].sprite = boxBackgroundSprite;
				}
			}
		}

		public void SetUnderLine(Sprite underLine)
		{
			if (m_UnderLine != null)
			{
				m_UnderLine.sprite = underLine;
			}
		}
	}
}
