/*
 * Pairs a character portrait (CharaIcon) with a CharaIconFrame instance obtained from a
 * PrefabCloner, and passes each apply to both. Each Apply method clears the portrait on sentinel
 * input (-1 or null), uses this object's own CharaIcon component when the field is unset, sets the
 * portrait, and registers itself as the frame's owner so the frame scales to this object's width.
 * It then hands the data to the frame. Two sort helpers turn the saved sort setting of a list
 * screen into the stat shown on the frame.
 */
namespace Star.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	public class CharaIconWithFrame : MonoBehaviour {
		//-----------------------
		[SerializeField]
		private PrefabCloner m_CharaIconFrame = null;
		[SerializeField]
		private CharaIcon m_CharaIcon = null;

		//-----------------------

		public void ApplyCharaMngID(long charaMngID) {
			// Only the portrait is cleared; the frame keeps whatever it showed before.
			if (charaMngID == -1) {
				m_CharaIcon.Destroy();
				return;
			}

			if( m_CharaIcon == null ){
				m_CharaIcon = GetComponent<CharaIcon>();
			}

			// The frame repeats this lookup itself inside its own ApplyCharaMngID.
			UserCharacterData userCharaData 
				= SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(charaMngID);

			m_CharaIcon.Apply(userCharaData.Param.CharaID);

			// The owner is registered before applying, so the frame's Update has a width to scale
			// by.
			m_CharaIconFrame.GetInst<CharaIconFrame>().SetOwnerIcon(this);
			m_CharaIconFrame.GetInst<CharaIconFrame>().ApplyCharaMngID(charaMngID);
		}

		public void ApplyCharaID(int charaID) {
			if (charaID == -1) {
				m_CharaIcon.Destroy();
				return;
			}

			if( m_CharaIcon == null ){
				m_CharaIcon = GetComponent<CharaIcon>();
			}

			m_CharaIcon.Apply(charaID);

			m_CharaIconFrame.GetInst<CharaIconFrame>().SetOwnerIcon(this);
			// Called with the default showUserCharaParam = false, so the frame hides the level
			// line and the new marker.
			m_CharaIconFrame.GetInst<CharaIconFrame>().ApplyCharaID(charaID);
		}


		/// <summary>
		/// サポートキャラデータ限定
		/// </summary>
		/// <param name="supportData"></param>
		public void ApplySupport(UserSupportData supportData) {
			// A null support entry only clears the portrait, just as -1 does in the other Apply
			// methods.
			if (supportData == null) {
				m_CharaIcon.Destroy();
				return;
			}

			if (m_CharaIcon == null) {
				m_CharaIcon = GetComponent<CharaIcon>();
			}

			// キャラアイコンの表示切替
			m_CharaIcon.Apply(supportData.CharaID);

			m_CharaIconFrame.GetInst<CharaIconFrame>().SetOwnerIcon(this);
			// キャラメイン情報の表示切替
			m_CharaIconFrame.GetInst<CharaIconFrame>().ApplySupport(supportData);
		}

		public void SetLimitBreak(int lb) {
			m_CharaIconFrame.GetInst<CharaIconFrame>().SetLimitBreak(lb);
		}

		public void SetNew(bool flg) {
			m_CharaIconFrame.GetInst<CharaIconFrame>().SetNew(flg);
		}

		public void ChangeDetailText(CharaIconFrame.eDetailType detailType) {
			m_CharaIconFrame.GetInst<CharaIconFrame>().ChangeDetailText(detailType);
		}

		/// <summary>
		/// Reads the saved sort value for the character list. Each stat maps to the detail type of
		/// the same name, and any other sort key falls back to Lv. The Hp case calls the frame
		/// directly, which has the same effect as ChangeDetailText.
		/// </summary>
		public void ChangeDetailTextToCharaListSort() {

			UISettings.eSortValue_Chara param = (UISettings.eSortValue_Chara)SingletonMonoBehaviour<GameSystem>.Inst.UISettings.GetSortParamValue(UISettings.eUsingType_Sort.CharaListView);
			switch(param) {
				case UISettings.eSortValue_Chara.Hp:
					m_CharaIconFrame.GetInst<CharaIconFrame>().ChangeDetailText(CharaIconFrame.eDetailType.HP);
					break;

				case UISettings.eSortValue_Chara.Atk:
					ChangeDetailText(CharaIconFrame.eDetailType.Atk);
					break;

				case UISettings.eSortValue_Chara.Mgc:
					ChangeDetailText(CharaIconFrame.eDetailType.Mgc);
					break;

				case UISettings.eSortValue_Chara.Def:
					ChangeDetailText(CharaIconFrame.eDetailType.Def);
					break;

				case UISettings.eSortValue_Chara.MDef:
					ChangeDetailText(CharaIconFrame.eDetailType.MDef);
					break;

				case UISettings.eSortValue_Chara.Spd:
					ChangeDetailText(CharaIconFrame.eDetailType.Spd);
					break;

				case UISettings.eSortValue_Chara.Cost:
					ChangeDetailText(CharaIconFrame.eDetailType.Cost);
					break;

				default:
					ChangeDetailText(CharaIconFrame.eDetailType.Lv);
					break;
			}
		}

		/// <summary>
		/// Same mapping as the character-list version, but it reads the sort setting saved for
		/// support selection.
		/// </summary>
		public void ChangeDetailTextToSupportSelectSort() {

			UISettings.eSortValue_Support param = (UISettings.eSortValue_Support)SingletonMonoBehaviour<GameSystem>.Inst.UISettings.GetSortParamValue(UISettings.eUsingType_Sort.SupportSelect);
			switch(param) {
				case UISettings.eSortValue_Support.HP:
					ChangeDetailText(CharaIconFrame.eDetailType.HP);
					break;

				case UISettings.eSortValue_Support.Atk:
					ChangeDetailText(CharaIconFrame.eDetailType.Atk);
					break;

				case UISettings.eSortValue_Support.Mgc:
					ChangeDetailText(CharaIconFrame.eDetailType.Mgc);
					break;

				case UISettings.eSortValue_Support.Def:
					ChangeDetailText(CharaIconFrame.eDetailType.Def);
					break;

				case UISettings.eSortValue_Support.MDef:
					ChangeDetailText(CharaIconFrame.eDetailType.MDef);
					break;

				case UISettings.eSortValue_Support.Spd:
					ChangeDetailText(CharaIconFrame.eDetailType.Spd);
					break;

				case UISettings.eSortValue_Support.Cost:
					ChangeDetailText(CharaIconFrame.eDetailType.Cost);
					break;

				default:
					ChangeDetailText(CharaIconFrame.eDetailType.Lv);
					break;
			}
		}
		public CharaIconFrame GetCharaIconFrame() {
			return m_CharaIconFrame.GetInst<CharaIconFrame>();
		}

		/// <summary>
		/// Clears the portrait only; the frame instance is left untouched.
		/// </summary>
		public void Destroy() {
			if ( m_CharaIcon != null) {
				m_CharaIcon.Destroy();
			}
		}
	}
}
