/*
 * Runs the gem shop as a step machine polled in Update. Open blocks input and loads the child
 * scene additively, and Update activates that scene. Update then takes the scene's GemShopUI,
 * subscribes to its age and purchase events, and shows either the age dialog or requests the
 * store's products. Store callbacks move the step forward to Main outside of Update. Once the UI
 * reports that its menu has ended, the scene is unloaded, the stored end callback runs, and the
 * step returns to Hide so that Open can run again.
 */
using UnityEngine;

namespace Star.UI {
	/// <summary>
	/// ジェム購入シーンの制御.
	/// </summary>
	public class GemShopPlayer : SingletonMonoBehaviour<GemShopPlayer> {
		/// <summary>
		/// 常駐Scene管理.
		/// </summary>
		private const SceneDefine.eChildSceneID SCENE_ID = SceneDefine.eChildSceneID.GemShopUI;

		/// <summary>
		/// シーンの進行.
		/// </summary>
		private enum eStep {
			Hide = 0,
			LoadWait,
			SetupAndPlayIn,
			SetAge,
			SetAge_Wait,
			InitProducts,
			InitProducts_Wait,
			Main,
			UnloadWait,
		}

		/// <summary>
		/// 現在の進行ステップ.
		/// </summary>
		private eStep m_Step = eStep.Hide;

		/// <summary>
		/// Set once the loaded scene exposes its GemShopUI and cleared before unloading; the steps
		/// from SetAge onward use it without a null check.
		/// </summary>
		private GemShopUI m_UI = null;

		private System.Action m_OnEndCallBack = null;

		//----------------------------------------------------------------------
		// 関数.
		//----------------------------------------------------------------------
		/// <summary>
		/// Awake.
		/// </summary>
		protected override void Awake() {
			base.Awake();
		}

		/// <summary>
		/// 遷移中かどうかを判定を返す.
		/// </summary>
		public bool IsOpen() {
			return m_Step != eStep.Hide;
		}

		/// <summary>
		/// 開始.
		/// </summary>
		public void Open(int type, System.Action OnEnd) {
			// Calls are ignored while any step other than Hide is running, so a second Open
			// neither reloads the scene nor replaces the end callback.
			if (m_Step != eStep.Hide) {
				return;
			}

			// 入力ブロック.
			GameSystem gameSystem = GameSystem.Inst;
			gameSystem.InputBlock.SetBlockObj(this.gameObject, true);

			// シーンを読み込む.
			SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(SCENE_ID, true);

			// コールバックを保持.
			this.m_OnEndCallBack = OnEnd;

			// シーンの読み込み完了待ちへ.
			this.m_Step = eStep.LoadWait;
		}

		/// <summary>
		/// 終了.
		/// </summary>
		public void Close() {
			// Acts only after the products are shown; Update's Main step unloads the scene once
			// IsMenuEnd turns true after PlayOut.
			if (m_Step != eStep.Main) {
				return;
			}

			if(m_UI != null) {
				m_UI.PlayOut();
			}
		}

		/// <summary>
		/// 強制Hide.
		/// </summary>
		public void ForceHide() {
			this.m_Step = eStep.Hide;
		}

		//=========================================================================.
		// Unity.
		//=========================================================================.
		private void Update() {
			switch (this.m_Step) {
				case eStep.Hide:
					break;

				case eStep.LoadWait:
					// メニューシーン読み込み完了待ち.
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(SCENE_ID)) {
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(SCENE_ID);
						this.m_Step = eStep.SetupAndPlayIn;
					}
					break;

				case eStep.SetupAndPlayIn:
					// UIの制御を取得.
					this.m_UI = UIUtility.GetMenuComponent<GemShopUI>(SceneDefine.CHILD_SCENE_INFOS[SCENE_ID].m_SceneName);
					// If the component is not found yet, the step does not change and the lookup
					// is retried on the next frame.
					if(this.m_UI == null) {
						break;
					}

					this.m_UI.GetComponent<Canvas>().planeDistance = 95f;

					this.m_UI.Setup();
					this.m_UI.OnConfirmAge += OnRequestSetAgeCallBack;
					this.m_UI.OnRequestPurchase += OnRequestPurchaseCallBack;



					// 年齢確認が必要かどうかで分岐.
					GameSystem gameSystem = GameSystem.Inst;
					if (gameSystem.StoreMng.IsNeedCheckAge()) {
						this.m_Step = eStep.SetAge;
					} else {
						this.m_Step = eStep.InitProducts;
					}
					break;

				case eStep.SetAge:
					// The step advances before the dialog opens so that this branch runs once;
					// input is released because the user must answer the dialog.
					this.m_Step = eStep.SetAge_Wait;
					// 入力ブロック解除.
					GameSystem.Inst.InputBlock.SetBlockObj(this.gameObject, false);
					this.m_UI.PlayInAgeConfirm();
					break;

				case eStep.SetAge_Wait:
					// Reached when the UI plays out while the age dialog is showing; a confirmed
					// age leaves this step through OnCloseAgeConfirm instead.
					if(this.m_UI.IsMenuEnd()) {
						this.m_UI = null;
						// シーンを破棄する.
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(SCENE_ID);
						this.m_Step = eStep.UnloadWait;
					}
					break;

				case eStep.InitProducts:
					this.m_Step = eStep.InitProducts_Wait;
					// The wait step is set before the request, so a callback that sets Main during
					// the call is not overwritten afterwards.
					GameSystem.Inst.StoreMng.Request_InitializeProducts(OnCompleteInitProducts);
					break;

				case eStep.InitProducts_Wait:
					// 中で待つ.
					break;

				case eStep.Main:
					if (this.m_UI.IsMenuEnd()) {
						this.m_UI = null;
						// シーンを破棄する.
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(SCENE_ID);
						this.m_Step = eStep.UnloadWait;
					}
					break;

				case eStep.UnloadWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(SCENE_ID)) {
						Action_Ext.Call(this.m_OnEndCallBack);
						this.m_Step = eStep.Hide;
					}
					break;
			}
		}

		/// <summary>
		/// An age choice goes to the store; its completion closes the dialog, and the close
		/// callback sets InitProducts.
		/// </summary>
		private void OnRequestSetAgeCallBack(eAgeType ageType) {
			GameSystem.Inst.StoreMng.Request_SetAge(ageType, OnCompleteSetAge);
		}

		private void OnCompleteSetAge() {
			this.m_UI.CloseAgeConfirm(OnCloseAgeConfirm);
		}

		private void OnCloseAgeConfirm() {
			// Storeを初期化する.
			this.m_Step = eStep.InitProducts;
		}

		/// <summary>
		/// The list is rebuilt before PlayIn, and on the path that skipped the age dialog, input is
		/// first unblocked here.
		/// </summary>
		private void OnCompleteInitProducts() {
			this.m_UI.Refresh();
			this.m_UI.PlayIn();
			// 入力ブロック解除.
			GameSystem.Inst.InputBlock.SetBlockObj(this.gameObject, false);
			this.m_Step = eStep.Main;
		}

		private void OnRequestPurchaseCallBack(int id) {
			GameSystem.Inst.StoreMng.Purchase(id, OnCompletePurchase);
		}

		/// <summary>
		/// Refreshes the rows and the gem count, then shows an OK message filled with the product's
		/// name.
		/// </summary>
		private void OnCompletePurchase(StoreManager.Product product) {
			Debug.Log("GemShopPlayer.OnCompletePurchase()");

			this.m_UI.Refresh();
			GameSystem gameSystem = GameSystem.Inst;

			string title = gameSystem.DbMng.GetTextMessage(eText_MessageDB.IAPCompleteTitle);
			string message = gameSystem.DbMng.GetTextMessage(eText_MessageDB.IAPComplete, product.m_Name);
			gameSystem.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, title, message);
		}
	}
}
