/*
 * Controls the gem shop screen. Refresh rebuilds the scroll list from the store's products and
 * shows the user's gem count. Button handlers raise OnRequestPurchase and OnConfirmAge so that the
 * owning controller can answer them. Opening and closing go through the steps Hide, In, Idle, Out
 * and End, and Update waits for the AnimUIPlayers and the main group to finish before it moves on.
 * The owner polls IsMenuEnd, which is true in End, to decide when it may unload the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI {
	/// <summary>
	/// ジェムショップ画面制御.
	/// </summary>
	public class GemShopUI : MenuUIBase {
		//---------------------------------------------------------------------.
		/// <summary>
		/// アニメーションの種類.
		/// </summary>
		private enum eStep : int {
			Hide = 0,
			In,				// インアニメ.
			Idle,
			Out,				// アウトアニメ.
			End,				// 終了.
		}

		//---------------------------------------------------------------------.
		// メンバ変数.
		//---------------------------------------------------------------------.
		private eStep m_Step = eStep.Hide;

		[SerializeField]
		private AnimUIPlayer[] m_AnimUIPlayerArray = null;

		[SerializeField]
		private UIGroup m_MainGroup;
		[SerializeField]
		private UIGroup m_AgeConfirmGroup;

		[SerializeField]
		private ScrollViewBase m_Scroll;

		[SerializeField]
		private Text m_HaveNumText;

		//---------------------------------------------------------------------.
		// 関数.
		//---------------------------------------------------------------------.
		public event System.Action<int> OnRequestPurchase;
		public event System.Action<eAgeType> OnConfirmAge;

		/// <summary>
		/// If GameSystem is missing or unavailable, the method logs and returns, so the scroll is
		/// not set up and the age group's end event is not subscribed.
		/// </summary>
		public void Setup() {
			// GameSystemが起動してなければ作動しない
			if (GameSystem.Inst == null || !GameSystem.Inst.IsAvailable()) {
				Debug.LogError("GameSystem is failed.");
				return;
			}
			this.m_Scroll.Setup();
			this.m_AgeConfirmGroup.OnEnd += OnCloseAgeConfirmGroup;
		}

		public void Refresh() {
			this.m_Scroll.RemoveAll();
			// Each product becomes one row, with the product's price as its amount and its click
			// sent to OnClickRecipeButtonCallBack; a second call removes the old rows first.
			for (int i = 0; i < GameSystem.Inst.StoreMng.GetProducts().Count; i++) {
				StoreManager.Product product = GameSystem.Inst.StoreMng.GetProducts()[i];
				this.m_Scroll.AddItem(new GemShopRecipeItemData(product.m_ID, product.m_Name, product.m_Desc, product.m_Price, product.m_uiType, OnClickRecipeButtonCallBack));
			}
			this.m_HaveNumText.text = UIUtility.GemValueToString(GameSystem.Inst.UserDataMng.UserData.Gem, true);
		}

		public void CloseAgeConfirm(System.Action onClose) {
			this.m_OnCloseAgeConfirm = onClose;
			this.m_AgeConfirmGroup.Close();
		}

		/// <summary>
		/// Set by CloseAgeConfirm and cleared after one call, so each close request runs its
		/// callback at most once.
		/// </summary>
		System.Action m_OnCloseAgeConfirm = null;

		private void OnCloseAgeConfirmGroup() {
			Action_Ext.Call(this.m_OnCloseAgeConfirm);
			this.m_OnCloseAgeConfirm = null;
		}

		void Update() {
			switch (this.m_Step) {
				case eStep.Hide:
					break;
				case eStep.In:
					// The In step ends only when no AnimUIPlayer is still in STATE_IN and the main
					// group reports that its open has finished; an empty player array counts as
					// finished.
					bool isAnimEnd = true;
					for(int iAnimUI = 0; iAnimUI < this.m_AnimUIPlayerArray.Length; iAnimUI++) {
						if(this.m_AnimUIPlayerArray[iAnimUI].State == AnimUIPlayer.STATE_IN) {
							isAnimEnd = false;
							break;
						}
					}

					if(this.m_MainGroup.IsDonePlayIn == false) {
						isAnimEnd = false;
					}

					if(isAnimEnd == true) {
						this.ChangeStep(eStep.Idle);
					}
					break;

				case eStep.Idle:
					break;

				case eStep.Out:
					bool isAnimOutEnd = true;
					for(int iAnimUI = 0; iAnimUI < this.m_AnimUIPlayerArray.Length; iAnimUI++) {
						if(this.m_AnimUIPlayerArray[iAnimUI].State == AnimUIPlayer.STATE_OUT) {
							isAnimOutEnd = false;
							break;
						}
					}
					if(this.m_MainGroup.IsDonePlayOut == false) {
						isAnimOutEnd = false;
					}
					if(isAnimOutEnd == true) {
						this.ChangeStep(eStep.End);
					}
					break;

				case eStep.End:
					break;
			}
		}

		/// <summary>
		/// Every step activates the object and enables input; the Idle step also enables input on
		/// the main group.
		/// </summary>
		private void ChangeStep(eStep step) {
			this.m_Step = step;

			switch (this.m_Step) {
				case eStep.Hide:
					SetEnableInput(true);
					this.gameObject.SetActive(true);
					break;

				case eStep.In:
					this.gameObject.SetActive(true);
					SetEnableInput(true);
					break;

				case eStep.Idle:
					this.m_MainGroup.SetEnableInput(true);
					this.gameObject.SetActive(true);
					SetEnableInput(true);
					break;

				case eStep.Out:
					this.gameObject.SetActive(true);
					SetEnableInput(true);
					break;

				case eStep.End:
					SetEnableInput(true);
					this.gameObject.SetActive(true);
					break;
			}
		}

		//----------------------------------------------------.
		/// <summary>
		/// メニューを開く.
		/// </summary>
		public override void PlayIn() {
			this.ChangeStep(eStep.In);

			for(int iAnimUI = 0; iAnimUI < this.m_AnimUIPlayerArray.Length; iAnimUI++) {
				this.m_AnimUIPlayerArray[iAnimUI].PlayIn();
			}
			this.m_MainGroup.Open();
		}

		/// <summary>
		/// Uses the same In step as PlayIn but opens the age group instead of the main group.
		/// </summary>
		public void PlayInAgeConfirm() {
			this.ChangeStep(eStep.In);

			for (int iAnimUI = 0; iAnimUI < this.m_AnimUIPlayerArray.Length; iAnimUI++) {
				this.m_AnimUIPlayerArray[iAnimUI].PlayIn();
			}
			this.m_AgeConfirmGroup.Open();
		}

		/// <summary>
		/// メニューを閉じる.
		/// </summary>
		public override void PlayOut() {
			this.ChangeStep(eStep.Out);

			for(int iAnimUI = 0; iAnimUI < this.m_AnimUIPlayerArray.Length; iAnimUI++) {
				this.m_AnimUIPlayerArray[iAnimUI].PlayOut();
			}
			// Both groups are closed, so playing out works whether the product list or the age
			// dialog is showing.
			this.m_MainGroup.Close();
			this.m_AgeConfirmGroup.Close();

		}

		/// <summary>
		/// メニューが閉じ切ったか判定.
		/// </summary>
		/// <returns>メニューが閉じ切ったらtrueが返ってくる.</returns>
		public override bool IsMenuEnd() {
			return this.m_Step == eStep.End;
		}

		//===================================================================================
		// UI からのCallback.
		//===================================================================================
		/// <summary>
		/// 閉じるボタンを押した時の処理.
		/// </summary>
		public void OnCloseButtonCallBack() {
			// シーンを閉じる.
			this.PlayOut();
		}
		public void OnClickRecipeButtonCallBack(int id) {
			Action_Ext.Call(this.OnRequestPurchase, id);
		}

		/// <summary>
		/// Only idx 0 and 1 open a web view, each with its own title text and an address looked up
		/// by id; any other value does nothing.
		/// </summary>
		public void OnClickURLButton(int idx) {
			if (idx == 0) {
				GameSystem.Inst.WebView.Open(GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.WVGem0Title), WebDataListUtil.GetIDToAdress(1005));
			}
			if (idx == 1) {
				GameSystem.Inst.WebView.Open(GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.WVGem1Title), WebDataListUtil.GetIDToAdress(1003));
			}
		}

		public void OnClickAgeButton(int idx) {
			// The index is shifted by one before the cast, so idx 0 sends the eAgeType whose value
			// is 1.
			Action_Ext.Call(this.OnConfirmAge, (eAgeType)(idx+1));
		}
	}
}
