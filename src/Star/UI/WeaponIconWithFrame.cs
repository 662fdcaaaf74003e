/*
 * Shows a weapon icon inside a frame with rarity stars, a background chosen by mode and by whether
 * a weapon is present, and an optional detail stat. Each Apply overload turns its input into a
 * weapon ID and, for the data overloads, copies stats into a shared WeaponDetailStatus, then calls
 * ApplyWeaponID, which picks the empty or filled layout, and ApplyDetailText, which prints one
 * stat. SetMode only stores the mode, so it must be called before Apply to affect the result; the
 * sprite getters all read that same mode.
 */
namespace Star.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	public class WeaponIconWithFrame : MonoBehaviour
	{
		/// <summary>
		/// Add, Disable and NakedBGOnly treat the default weapon as an empty slot and keep the
		/// frame object active when empty; Normal and IgnoreNaked deactivate it instead.
		/// </summary>
		public enum eMode
		{
			Normal,							// 通常.
			Add,							// 加算.
			Disable,						// Disable.
			IgnoreNaked,					// デフォルト武器の扱いを変更.加算用.
			NakedBGOnly,					// デフォルト時ロード減衰モード.
		}
		/// <summary>
		/// Last stats copied by an Apply overload; an empty input leaves the previous values in
		/// place.
		/// </summary>
		public class WeaponDetailStatus
		{
			public int m_Lv;
			public int m_Cost;
			public int m_Atk;
			public int m_Mgc;
			public int m_Def;
			public int m_MDef;
		}

		[SerializeField] private WeaponIcon m_WeaponIcon;
		[SerializeField][Tooltip("Frame内BG.")] private Image m_Background;
		[SerializeField][Tooltip("WeaponIconの親のボタンが押されているときに表示するFrame内BG.指定がなければSwap用処理を行わない.")]
		private Image m_SwapBackground;

		[SerializeField][Tooltip("通常状態で武器を表示中に表示するBG.指定がない場合は何も表示しない.")]
		private Sprite m_ExistBackground;

		[SerializeField][Tooltip("通常状態で武器を表示中に表示するBG.指定がなければSwap時も通常時と同じ画像になる.")]
		private Sprite m_ExistSwapBackground;

		[SerializeField][Tooltip("通常状態で武器を表示していない時に表示するBG.指定がない場合は何も表示しない.現状旧実装モード時は親オブジェクトのステートが切り替わるので表示されない.")]
		private Sprite m_NoExistBackground;

		[SerializeField][Tooltip("通常状態で武器を表示していない時に表示するBG.指定がなければSwap時も通常時と同じ画像になる.現状旧実装モード時は親オブジェクトのステートが切り替わるので表示されない.")]
		private Sprite m_NoExistSwapBackground;

		[SerializeField][Tooltip("AddModeで武器を表示していない時に表示するBG.指定がない場合は何も表示しない.元の実装に対して関数コールで追加機能を制御できるようにするための実装なので,基本的にはこちらは変更せずNormal用画像を差し替えて対応する.")]
		private Sprite m_NoExistAddModeBackground;

		[SerializeField][Tooltip("AddModeで武器を表示していない時に表示するBG.指定がなければSwap時も通常時と同じ画像になる.元の実装に対して関数コールで追加機能を制御できるようにするための実装なので,基本的にはこちらは変更せずNormal用画像を差し替えて対応する.")]
		private Sprite m_NoExistAddModeSwapBackground;

		[SerializeField][Tooltip("AddModeで武器を表示していない時に表示するBG.指定がない場合は何も表示しない.元の実装に対して関数コールで追加機能を制御できるようにするための実装なので,基本的にはこちらは変更せずNormal用画像を差し替えて対応する.")]
		private Sprite m_NoExistNakedSkipLoadModeBackground;

		[SerializeField][Tooltip("AddModeで武器を表示していない時に表示するBG.指定がなければSwap時も通常時と同じ画像になる.元の実装に対して関数コールで追加機能を制御できるようにするための実装なので,基本的にはこちらは変更せずNormal用画像を差し替えて対応する.")]
		private Sprite m_NoExistNakedSkipLoadModeSwapBackground;

		[SerializeField][Tooltip("AddModeとDisableModeで武器を表示していない時に非表示にする画像.現状共通なので定義を統合中.現状表示している場合に全てActiveにするので,場合によっては処理順や例外対応等を行う事.")]
		private GameObject[] m_NoExistDisableModeHideImages;
		[SerializeField] private RareStar m_RareStar;
		[SerializeField] private GameObject m_DetailObj;
		[SerializeField] private IconStatusTitle m_DetailStatusTitle;
		[SerializeField] private Text m_DetailText;

		private eMode m_Mode;
		private UISettings.eSortValue_Weapon m_CurrentDetail;
		private WeaponDetailStatus m_DetailStatus = new WeaponDetailStatus();

		private GameObject m_GameObject;
		/// <summary>
		/// Caches gameObject on first access and is used for every active-state check and toggle in
		/// ApplyWeaponID.
		/// </summary>
		private GameObject GameObject
		{
			get
			{
				if (m_GameObject == null) {
					m_GameObject = gameObject;
				}
				return m_GameObject;
			}
		}

		public void Apply(int weaponID)
		{
			// The ID-only overload carries no stats, so the detail object is hidden and the detail
			// text is not refreshed.
			if (m_DetailObj.activeSelf) {
				m_DetailObj.SetActive(false);
			}
			ApplyWeaponID(weaponID);
		}

		public void Apply(UserWeaponData wpnData)
		{
			int weaponID = -1;
			int weaponLv = -1;

			// A null record becomes ID -1, the empty layout.
			if (wpnData != null) {
                weaponID = wpnData.Param.WeaponID;
                weaponLv = wpnData.Param.Lv;

				m_DetailStatus.m_Lv = wpnData.Param.Lv;
				m_DetailStatus.m_Cost = wpnData.Param.Cost;
				m_DetailStatus.m_Atk = wpnData.Param.Atk;
				m_DetailStatus.m_Mgc = wpnData.Param.Mgc;
				m_DetailStatus.m_Def = wpnData.Param.Def;
				m_DetailStatus.m_MDef = wpnData.Param.MDef;
            }

			ApplyWeaponID(weaponID);
			ApplyDetailText(m_CurrentDetail);
		}

		public void Apply(EquipWeaponCharacterDataController cdc)
		{
			int weaponID = -1;

			// Stats and the detail text are shown only when both the naked weapon ID and the level
			// are known; otherwise the detail is hidden, but a non-null controller still supplies
			// its weapon ID.
			if(cdc != null && cdc.GetWeaponIdNaked() != -1 && cdc.GetWeaponLv() != -1){
                weaponID = cdc.GetWeaponId();
                SetEnableRenderDetailText(true);
                m_DetailStatus.m_Lv = cdc.GetWeaponLv();
                m_DetailStatus.m_Cost = cdc.GetWeaponCost();
                m_DetailStatus.m_Atk = cdc.GetWeaponParam().Atk;
                m_DetailStatus.m_Mgc = cdc.GetWeaponParam().Mgc;
                m_DetailStatus.m_Def = cdc.GetWeaponParam().Def;
                m_DetailStatus.m_MDef = cdc.GetWeaponParam().MDef;
            }else{
				SetEnableRenderDetailText(false);
				if(cdc != null){
					weaponID = cdc.GetWeaponId();
				}
			}

			ApplyWeaponID(weaponID);
			ApplyDetailText(m_CurrentDetail);
		}

		private void ApplyWeaponID(int weaponID)
		{
			// In these three modes the default weapon counts as no weapon, so it takes the empty
			// layout below.
			if(m_Mode == eMode.Add || m_Mode == eMode.Disable || m_Mode == eMode.NakedBGOnly){
				if(EditUtility.CheckDefaultWeaponNaked(weaponID)){
					weaponID = -1;
				}
			}

            if (weaponID == -1)
            {
				m_WeaponIcon.Destroy();
				m_RareStar.Apply(eRare.None);
				m_Background.sprite = GetNoExistBackgroundSprite();
				m_SwapBackground.sprite = GetNoExistSwapBackgroundSprite();
				// Normal and IgnoreNaked hide the whole frame when empty, so the no-exist sprites
				// set above are not seen in these modes.
				if(m_Mode == eMode.Normal || m_Mode == WeaponIconWithFrame.eMode.IgnoreNaked){
					if(GameObject.activeSelf){
						GameObject.SetActive(false);
					}
				}else{
					SetNoExistDisableModeHideImagesActive(false);
					//--- do_not_render_duplicated_frame
					if(m_Mode == eMode.Disable){
						m_Background.enabled = false;
						m_SwapBackground.enabled = false;
					}else{
						m_Background.enabled = true;
						m_SwapBackground.enabled = true;
					}
				}
				return;
            }

			if(!GameObject.activeSelf){
				GameObject.SetActive(true);
			}
			// Re-enables backgrounds that an earlier empty apply in Disable mode may have turned
			// off.
			m_Background.enabled = true;
			m_SwapBackground.enabled = true;

			int showWeaponId = weaponID;
			// IgnoreNaked shows no icon art for the default weapon, but the rarity below still
			// reads the real weapon ID.
			if(EditUtility.CheckDefaultWeaponNaked(showWeaponId) && m_Mode == eMode.IgnoreNaked){
				showWeaponId = -1;
			}
			m_WeaponIcon.Apply(showWeaponId);
            var weaponParam = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam(weaponID);
            m_RareStar.Apply((eRare)weaponParam.m_Rare);

			// So in IgnoreNaked a default weapon keeps the empty backgrounds while still showing
			// its rarity.
			if(EditUtility.CheckDefaultWeaponNaked(weaponID) && m_Mode == eMode.IgnoreNaked){
				m_Background.sprite = GetNoExistBackgroundSprite();
				m_SwapBackground.sprite = GetNoExistSwapBackgroundSprite();
			}else{
				m_Background.sprite = GetExistBackgroundSprite();
				m_SwapBackground.sprite = GetExistSwapBackgroundSprite();
			}
			if(m_Mode == eMode.Add || m_Mode == eMode.Disable || m_Mode == eMode.NakedBGOnly){
				// Restores the images hidden by the empty path; every non-null entry is set
				// active.
				SetNoExistDisableModeHideImagesActive(true);
			}
        }

		public void SetEnableRenderDetailText(bool flg)
        {
			if(m_DetailObj.activeSelf != flg){
				m_DetailObj.SetActive(flg);
			}
        }

		public void ApplyDetailText(UISettings.eSortValue_Weapon sortValue)
		{
			// Any sort value other than the five listed, including the default, shows the level.
			switch(sortValue){
				case UISettings.eSortValue_Weapon.Atk:
					m_DetailText.text = m_DetailStatus.m_Atk.ToString();
					m_DetailStatusTitle.Apply(IconStatusTitle.eType.Atk);
					break;
				case UISettings.eSortValue_Weapon.Mgc:
					m_DetailText.text = m_DetailStatus.m_Mgc.ToString();
					m_DetailStatusTitle.Apply(IconStatusTitle.eType.Mgc);
					break;
				case UISettings.eSortValue_Weapon.Def:
					m_DetailText.text = m_DetailStatus.m_Def.ToString();
					m_DetailStatusTitle.Apply(IconStatusTitle.eType.Def);
					break;
				case UISettings.eSortValue_Weapon.MDef:
					m_DetailText.text = m_DetailStatus.m_MDef.ToString();
					m_DetailStatusTitle.Apply(IconStatusTitle.eType.MDef);
					break;
				case UISettings.eSortValue_Weapon.Cost:
					m_DetailText.text = m_DetailStatus.m_Cost.ToString();
					m_DetailStatusTitle.Apply(IconStatusTitle.eType.Cost);
					break;
				default:
					m_DetailText.text = m_DetailStatus.m_Lv.ToString();
					m_DetailStatusTitle.Apply(IconStatusTitle.eType.Lv);
					break;
			}
		}

		private void ChangeEmptyState()
		{

		}

		public void Destroy()
		{
			if (m_WeaponIcon != null) {
				m_WeaponIcon.Destroy();
			}
		}

		/// <summary>
		/// Takes effect only on the next Apply; the current visuals are not redrawn.
		/// </summary>
		public void SetMode(eMode mode)
		{
			m_Mode = mode;
		}

		private Sprite GetExistBackgroundSprite(){
			// Every mode returns the same exist sprite.
			switch(m_Mode){
				case eMode.Normal:
				case eMode.IgnoreNaked:
					return m_ExistBackground;
				default:
					return m_ExistBackground;
			}
		}

		private Sprite GetExistSwapBackgroundSprite(){
			// A missing swap sprite falls back to the normal one; outside Normal and IgnoreNaked
			// the naked getter returns null, so the swap image matches m_ExistBackground.
			var sprite = GetExistSwapBackgroundSpriteNaked();
			if(sprite == null){
				return GetExistBackgroundSprite();
			}else{
				return sprite;
			}
		}

		private Sprite GetExistSwapBackgroundSpriteNaked(){
			switch(m_Mode){
				case eMode.Normal:
				case eMode.IgnoreNaked:
					return m_ExistSwapBackground;
				default:
					return null;
			}
		}
		
		private Sprite GetNoExistBackgroundSprite(){
			switch(m_Mode){
				case eMode.Normal:
				case eMode.IgnoreNaked:
					return m_NoExistBackground;
				case eMode.Add:
					return m_NoExistAddModeBackground;
				case eMode.NakedBGOnly:
					return m_NoExistNakedSkipLoadModeBackground;
				// Disable has no empty background; ApplyWeaponID disables both images in that
				// case.
				case eMode.Disable:
					return null;
				default:
					return null;
			}
		}

		private Sprite GetNoExistSwapBackgroundSprite(){
			// Same fallback as the exist pair: a null swap sprite yields the mode's normal
			// no-exist sprite, which is still null in Disable.
			var sprite = GetNoExistSwapBackgroundSpriteNaked();
			if(sprite == null){
				return GetNoExistBackgroundSprite();
			}else{
				return sprite;
			}
		}

		private Sprite GetNoExistSwapBackgroundSpriteNaked(){
			switch(m_Mode){
				case eMode.Normal:
				case eMode.IgnoreNaked:
					return m_NoExistSwapBackground;
				case eMode.Add:
					return m_NoExistAddModeSwapBackground;
				case eMode.NakedBGOnly:
					return m_NoExistNakedSkipLoadModeSwapBackground;
				case eMode.Disable:
					return null;
				default:
					return null;
			}
		}

		private void SetNoExistDisableModeHideImagesActive(bool active){
			// Null entries are skipped, so slots left empty in the inspector are allowed.
			for(int i = 0; i < m_NoExistDisableModeHideImages.Length; i++){
				if(m_NoExistDisableModeHideImages[i] != null){
					m_NoExistDisableModeHideImages[i].SetActive(active);
				}
			}
		}
	}
}
