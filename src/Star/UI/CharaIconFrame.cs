/*
 * Fills the overlay frame of a character icon: a rarity frame sprite, element and class icons,
 * limit-break pips, a "new" marker and one status line made of a title sprite and a value text.
 * ApplyCharaID uses master data only, ApplyCharaMngID looks up an owned character, and
 * ApplySupport shows a support character. The fields m_CharaMngID and m_SupportData decide where
 * ChangeDetailText reads its values. m_DetailType remembers the chosen stat so that a later apply
 * shows the same stat again. Update scales the frame to the owner icon's width, so SetOwnerIcon
 * has to be called before the first Update.
 */
namespace Star.UI
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Text;


	public class CharaIconFrame : MonoBehaviour {
		/// <summary>
		/// Selects which stat the detail line shows; None hides the status object instead of
		/// showing a value.
		/// </summary>
		public enum eDetailType{
			None,
			Lv,
			HP,
			Atk,
			Mgc,
			Def,
			MDef,
			Spd,
			Cost,
		}

		//-----------------------
		[SerializeField]
		Image m_FrameImage = null;
		[SerializeField]
		private Sprite[] m_FrameSprites = null;

		[SerializeField]
		private ElementIcon m_ElementIcon = null;
		[SerializeField]
		private ClassIcon m_ClassIcon = null;
		[SerializeField]
		private LimitBreakIcon m_LBIcon = null;

		[SerializeField]
		private GameObject m_StatusObj = null;
		[SerializeField]
		private IconStatusTitle m_StatusTitle = null;
		[SerializeField]
		private Text m_DetailText = null;
		/// <summary>
		/// Set by SetLimitBreak when the value is positive; while it is true, ApplyCharaID without
		/// user parameters leaves the limit-break icon visible.
		/// </summary>
		private bool forceActive = false;
		/// <summary>
		/// The last detail type passed to ChangeDetailText; ApplyCharaMngID and ApplySupport apply
		/// it again.
		/// </summary>
		private eDetailType m_DetailType = eDetailType.None;

		/// <summary>
		/// -1 means no owned character; ChangeDetailText looks up user data only when this is not
		/// -1.
		/// </summary>
		private long m_CharaMngID = -1;

		[SerializeField]
		GameObject m_NewObj;
		/// <summary>
		/// When non-null, ChangeDetailText takes the support branch; ApplyCharaID and
		/// ApplyCharaMngID clear it.
		/// </summary>
		UserSupportData m_SupportData;

		RectTransform m_RectTransform = null;
		RectTransform m_OwnerRect = null;
		//-----------------------

		private void Update() {
			if (m_RectTransform == null) {
				m_RectTransform = GetComponent<RectTransform>();
			}
			// Example: an owner 96 wide gives a scale of 96 / 128 = 0.75.
			float ownerWidth = m_OwnerRect.rect.width;
			// 幅情報が反映されるまで辛抱たまらんモードだとだめなので、情報を誰も持ってない時は放置する
			if (ownerWidth > 0.0f) {
				// 枠は128.0fなので
				m_RectTransform.localScale = Vector3.one * (ownerWidth/128.0f);
			}
		}

		/// <summary>
		/// Stores the owner's RectTransform, whose width Update reads every frame.
		/// </summary>
		public void SetOwnerIcon(CharaIconWithFrame owner) {
			m_OwnerRect = owner.GetComponent<RectTransform>();
		}

		/// <summary>
		/// The entry's m_Rare is used directly as an index into m_FrameSprites, so the array needs
		/// one sprite for every rarity value that occurs.
		/// </summary>
		private void ApplyCharaParam(int charaID) {
			CharacterListDB_Param entry = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(charaID);
			m_FrameImage.sprite = m_FrameSprites[entry.m_Rare];
			m_ElementIcon.Apply((eElementType)entry.m_Element);
			m_ClassIcon.Apply((eClassType)entry.m_Class);
		}

		/// <summary>
		/// Without user parameters, this hides the limit-break icon (unless forceActive), the
		/// status line and the new marker. With them, it shows zero pips and a fixed "Lv 1",
		/// because no user data exists here.
		/// </summary>
		public void ApplyCharaID(int charaID, bool showUserCharaParam = false) {
			m_SupportData = null;

			ApplyCharaParam(charaID);

			// Lvの情報は常にあるわけではないので
			if (showUserCharaParam == false) {
				// forceActive keeps the icon shown when an earlier SetLimitBreak gave it a
				// positive value.
				if(m_LBIcon.GameObject.activeSelf && (forceActive == false)) {
					m_LBIcon.GameObject.SetActive(false);
				}

				ChangeDetailText(eDetailType.None);

				SetNew(false);
			} else {
				if(m_LBIcon.GameObject.activeSelf == false) {
					m_LBIcon.GameObject.SetActive(true);
				}

				// With 0, every pip turns off, since no index is below 0.
				m_LBIcon.SetValue(0);

				if(!m_StatusObj.activeSelf){
					m_StatusObj.SetActive(true);
				}
				m_StatusTitle.Apply(IconStatusTitle.eType.Lv);
				m_DetailText.text = 1.ToString();

				SetNew(false);
			}
		}

		public void ApplyCharaMngID(long charaMngID) {
			m_SupportData = null;

			// Stored before ChangeDetailText runs, because that method reads m_CharaMngID to find
			// the user data.
			m_CharaMngID = charaMngID;
			UserCharacterData userCharaData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(charaMngID);

			// パラメータ周りの反映
			CharacterParam param = userCharaData.Param;

			int charaID = param.CharaID;
			ApplyCharaParam(charaID);

			if (m_LBIcon.GameObject.activeSelf == false) {
				m_LBIcon.GameObject.SetActive(true);
			}

			// ユーザーキャラデータ情報反映
			if(!m_StatusObj.activeSelf){
				m_StatusObj.SetActive(true);
			}

			// A limit break of 0 hides the icon again, even though it was activated just above.
			SetLimitBreak(param.LimitBreak);

			// Shows the stat chosen earlier; if that was None, the status object just activated is
			// hidden again.
			ChangeDetailText(m_DetailType);

			SetNew(userCharaData.IsNew);
		}

		/// <summary>
		/// Clears the owned-character ID so ChangeDetailText cannot fall into the owned-data path.
		/// </summary>
		public void ApplySupport(UserSupportData supportData) {
			m_CharaMngID = -1;

			int charaID = supportData.CharaID;
			// Captured before ApplyCharaID, because that call runs ChangeDetailText(None) and
			// overwrites m_DetailType.
			eDetailType detailType = m_DetailType;

			// 表示を基本データで更新
			ApplyCharaID(charaID);

			// Set after ApplyCharaID, which nulls it; from here on, ChangeDetailText uses the
			// support branch.
			m_SupportData = supportData;

			if (m_LBIcon.GameObject.activeSelf == false) {
				m_LBIcon.GameObject.SetActive(true);
			}

			// ユーザーキャラデータ情報反映
			if (!m_StatusObj.activeSelf) {
				m_StatusObj.SetActive(true);
			}

			SetLimitBreak(m_SupportData.LimitBreak);

			ChangeDetailText(detailType);

			SetNew(false);
		}

		/// <summary>
		/// A value of 0 or less hides the icon and clears forceActive. A positive value shows it
		/// and lights that many pips; for example, 2 turns on the first two.
		/// </summary>
		public void SetLimitBreak(int lb) {
			if(lb <= 0){
				if(m_LBIcon.GameObject.activeSelf){
					m_LBIcon.GameObject.SetActive(false);
				}
				forceActive = false;
			}
			else{
				if(m_LBIcon.GameObject.activeSelf == false){
					m_LBIcon.GameObject.SetActive(true);
				}
				m_LBIcon.SetValue(lb);
				forceActive = true;
			}
		}

		public void SetNew(bool flg) {
			m_NewObj.SetActive(flg);
		}

		/// <summary>
		/// The owned/master branch reads stats from the user character's CharacterParam. The
		/// support branch computes them with EditUtility.CalcCharaParam. Both store detailType in
		/// m_DetailType.
		/// </summary>
		public void ChangeDetailText(eDetailType detailType) {

			if (m_SupportData == null) {
				UserCharacterData userCharaData = null;
				CharacterParam param = null;
				if (m_CharaMngID != -1) {
					userCharaData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(m_CharaMngID);

					// ユーザーキャラデータ情報反映
					param = userCharaData.Param;
				}

				// Toggles the status object only when its state differs from what is needed.
				if (detailType == eDetailType.None) {
					if (m_StatusObj.activeSelf) {
						m_StatusObj.SetActive(false);
					}
				} else if (m_StatusObj.activeSelf == false) {
					m_StatusObj.SetActive(true);
				}

				m_DetailType = detailType;

				StringBuilder sb = new StringBuilder();
				sb.Length = 0;

				switch (detailType) {
					case eDetailType.None:
						break;

					case eDetailType.Lv:
						m_StatusTitle.Apply(IconStatusTitle.eType.Lv);
						m_DetailText.text = param.Lv.ToString();
						break;

					case eDetailType.HP:
						m_StatusTitle.Apply(IconStatusTitle.eType.Hp);
						m_DetailText.text = param.Hp.ToString();
						break;

					case eDetailType.Atk:
						m_StatusTitle.Apply(IconStatusTitle.eType.Atk);
						m_DetailText.text = param.Atk.ToString();
						break;

					case eDetailType.Mgc:
						m_StatusTitle.Apply(IconStatusTitle.eType.Mgc);
						m_DetailText.text = param.Mgc.ToString();
						break;

					case eDetailType.Def:
						m_StatusTitle.Apply(IconStatusTitle.eType.Def);
						m_DetailText.text = param.Def.ToString();
						break;

					case eDetailType.MDef:
						m_StatusTitle.Apply(IconStatusTitle.eType.MDef);
						m_DetailText.text = param.MDef.ToString();
						break;

					case eDetailType.Spd:
						m_StatusTitle.Apply(IconStatusTitle.eType.Spd);
						m_DetailText.text = param.Spd.ToString();
						break;

					case eDetailType.Cost:
						m_StatusTitle.Apply(IconStatusTitle.eType.Cost);
						m_DetailText.text = param.Cost.ToString();
						break;

				}


			}
			// サポートキャラのパラメータ表示
			else {
				// Stats are computed from the support data. Level comes from the support data
				// itself, and cost from the master character list.
				EditUtility.OutputCharaParam param = EditUtility.CalcCharaParam(m_SupportData);

				// Unlike the other branch, this sets the active state even when it is already
				// correct.
				if (detailType == eDetailType.None) {
					m_StatusObj.SetActive(false);
				} else {
					m_StatusObj.SetActive(true);
				}

				m_DetailType = detailType;

				StringBuilder sb = new StringBuilder();
				sb.Length = 0;

				switch (detailType) {
					case eDetailType.None:
						break;

					case eDetailType.Lv:
						m_StatusTitle.Apply(IconStatusTitle.eType.Lv);
						m_DetailText.text = m_SupportData.Lv.ToString();
						break;

					case eDetailType.HP:
						m_StatusTitle.Apply(IconStatusTitle.eType.Hp);
						m_DetailText.text = param.Hp.ToString();
						break;

					case eDetailType.Atk:
						m_StatusTitle.Apply(IconStatusTitle.eType.Atk);
						m_DetailText.text = param.Atk.ToString();
						break;

					case eDetailType.Mgc:
						m_StatusTitle.Apply(IconStatusTitle.eType.Mgc);
						m_DetailText.text = param.Mgc.ToString();
						break;

					case eDetailType.Def:
						m_StatusTitle.Apply(IconStatusTitle.eType.Def);
						m_DetailText.text = param.Def.ToString();
						break;

					case eDetailType.MDef:
						m_StatusTitle.Apply(IconStatusTitle.eType.MDef);
						m_DetailText.text = param.MDef.ToString();
						break;

					case eDetailType.Spd:
						m_StatusTitle.Apply(IconStatusTitle.eType.Spd);
						m_DetailText.text = param.Spd.ToString();
						break;

					case eDetailType.Cost:
						m_StatusTitle.Apply(IconStatusTitle.eType.Cost);
						m_DetailText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(m_SupportData.CharaID).m_Cost.ToString();
						break;
				}


			}
		}

		/// <summary>
		/// Overwrites only the value text; the title sprite and m_DetailType stay, and the next
		/// ChangeDetailText replaces this text.
		/// </summary>
		public void SetDetailText(string text) {
			m_DetailText.text = text;
		}

		public void Destroy() {

		}

	}
}
