/*
 * Shows a global header with the current scene's title image and one of several back-button icons.
 * A change of icon or scene reopens the group with Hide and then Open, and Open selects the active
 * back button again. The title sprite loads asynchronously, and Update shows it once the handle is
 * available. m_IsChange marks a close made only to reopen, so changes made in the meantime are
 * applied when OnFinishFinalize opens the group again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Global {
	public class GlobalSceneInfoWindow : UIGroup {
		//----------------------------------------------------
		// 列挙子.

		/// <summary>
		/// 戻るボタンのアイコン種類.
		/// </summary>
		public enum eBackButtonIconType{
			Back = 0,	//戻る.
			Home,		//ホーム.
			Town,		//街.
		}
		//-----------------------------------------------------
		// SerializeField.
		[SerializeField]
		private GameObject[] m_BackButtonObjs;
		[SerializeField]
		private Image m_SceneTitle;

		//----------------------------------------------------.
		// メンバ変数.

		private eBackButtonIconType m_BackButtonIconType;
		private eSceneInfo m_CurrentSceneInfo = eSceneInfo.None;
		private bool m_IsChange = false;
		private SpriteHandler m_Handler;

		//----------------------------------------------------.
		// プロパティ.
		public bool IsChange {
			get {
				return this.m_IsChange;
			}
		}

		//----------------------------------------------------
		/// <summary>
		/// バックボタンの種類を変更.
		/// </summary>
		public void SetBackButtonIconType(eBackButtonIconType iconType) {
			if (this.m_BackButtonIconType == iconType) {
				return;
			}
			this.m_BackButtonIconType = iconType;
			// While a reopen is pending, the Open in OnFinishFinalize picks up the new icon, so no
			// extra Hide and Open is needed.
			if (m_IsChange) {
				//変更中なら変更処理に巻き込んでしまう.
				return;
			}
			this.Hide();
			this.Open();
		}

		/// <summary>
		/// シーン情報を変更.
		/// </summary>
		public void SetInfo(eSceneInfo sceneInfo) {
			if(this.m_CurrentSceneInfo == sceneInfo) {
				this.Open();
				return;
			}
			this.m_CurrentSceneInfo = sceneInfo;
			this.m_SceneTitle.sprite = null;
			this.m_SceneTitle.enabled = false;
			// The previous title sprite is released before a new one is requested, so this window
			// holds at most one handle.
			if(this.m_Handler != null) {
				GameSystem.Inst.SpriteMng.Unload(this.m_Handler);
				this.m_Handler = null;
			}
			// With None the title stays hidden and the group is not reopened.
			if(sceneInfo == eSceneInfo.None) {
				//シーンがない.
				return;
			}

			this.m_Handler = GameSystem.Inst.SpriteMng.LoadAsyncSceneTitle(GameSystem.Inst.DbMng.SceneInfoListDB.GetParam(sceneInfo).m_ResourceName);

			if (m_IsChange) {
				//変更中なら変更処理に巻き込んでしまう.
				return;
			}
			this.Hide();
			this.Open();
		}
		/// <summary>
		/// ボタン操作可能.
		/// </summary>
		public void SetInteractable(bool flg) {
			this.CustomButtonGroup.Interactable = flg;
		}

		/// <summary>
		/// 情報を変更する.
		/// </summary>
		private void ChangeInfo() {
			// Only the object whose index equals the icon's enum value is activated; for example,
			// Town (2) turns on element 2 and turns off the rest.
			for(int i = 0; i < this.m_BackButtonObjs.Length; i++) {
				if(i == (int)this.m_BackButtonIconType) {
					this.m_BackButtonObjs[(int)this.m_BackButtonIconType].SetActive(true);
				} else {
					this.m_BackButtonObjs[i].SetActive(false);
				}
			}
		}

		public override void Open() {
			this.ChangeInfo();
			base.Open();
		}

		public override void Close() {
			base.Close();
			m_IsChange = false;
		}

		public override void Hide() {
			base.Hide();
			m_IsChange = false;
		}

		/// <summary>
		/// 変更のために終わる.
		/// </summary>
		private void CloseChange() {
			base.Close();
			m_IsChange = true;
		}

		public override void OnFinishFinalize() {
			base.OnFinishFinalize();
			if (m_IsChange) {
				m_IsChange = false;
				this.Open();
			}
		}

		public override void Update() {
			base.Update();

			if(this.m_SceneTitle.enabled == false && this.m_Handler != null && this.m_Handler.IsAvailable()) {
				this.m_SceneTitle.sprite = this.m_Handler.Obj;
				this.m_SceneTitle.enabled = true;
			}
		}

	}
}
