/*
 * The shop scene's state owner. Start queues the Init state, and each requested state ID is turned
 * into a new state object that gets this owner. The properties hold values the shop states share
 * across transitions: the voice request, the limited-list and list-reset switches, and the target
 * weapon ID. Destroy closes the low background, drops the NPC display and starts unloading its
 * child scene. IsCompleteDestroy then reports when that unload has finished, so teardown is a
 * start call followed by polling.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// ショップシーン本体
	/// </summary>
	public class ShopMain : GameStateMain
	{
		/// <summary>
		/// 店員表示. ShopState_Initで取得し, 各ステートで声と立ち絵に使う.
		/// </summary>
		public Star.UI.NPCCharaDisplayUI m_NpcUI;

		/// <summary>
		/// 次の店に入った時に店員の入店ボイスを鳴らすか
		/// </summary>
		public bool IsRequestVocie { get; set; }

		/// <summary>
		/// 交換リストを期間限定で開くか
		/// </summary>
		public bool IsLimitList { get; set; }

		/// <summary>
		/// 交換トップで交換リストを取り直すか
		/// </summary>
		public bool IsTradeListReset { get; set; }

		/// <summary>
		/// 強化対象の武器管理ID
		/// </summary>
		public long TargetWeaponMngID { get; set; }

		private void Start()
		{
			// The first state is queued here, so the scene always begins in ShopState_Init.
			SetNextState((int)ShopState.eMainState.Init);
		}

		/// <summary>
		/// Update only defers to the base class loop.
		/// </summary>
		protected override void Update()
		{
			base.Update();
		}

		public override GameStateBase ChangeState(int stateID)
		{
			// The switch reads m_NextStateID, not the stateID argument. GoToMenu has the same
			// value as Top, so it builds ShopState_Top.
			switch ((ShopState.eMainState)m_NextStateID)
			{
				case ShopState.eMainState.Init:				return new ShopState_Init(this);
				case ShopState.eMainState.Top:				return new ShopState_Top(this);
				case ShopState.eMainState.Trade:			return new ShopState_TradeTop(this);
				case ShopState.eMainState.TradeList:		return new ShopState_TradeList(this);
				case ShopState.eMainState.TradeSale:		return new ShopState_TradeSale(this);
				case ShopState.eMainState.WeaponTop:		return new ShopState_WeaponTop(this);
				case ShopState.eMainState.WeaponCreate:		return new ShopState_WeaponCreate(this);
				case ShopState.eMainState.WeaponUpgradeList:	return new ShopState_WeaponUpgradeList(this);
				case ShopState.eMainState.WeaponUpgrade:	return new ShopState_WeaponUpgrade(this);
				// 武器トップとリストの「売却」はどちらもWeapon_Sale_Listへ進む. 売却画面(一覧と確認)はShopState_WeaponSaleが持つ
				case ShopState.eMainState.WeaponSaleList:	return new ShopState_WeaponSale(this);
				case ShopState.eMainState.WeaponSale:		return new ShopState_WeaponSale(this);
				case ShopState.eMainState.BuildTop:			return new ShopState_BuildTop(this);
				case ShopState.eMainState.BuildShopSale:	return new ShopState_BuildSale(this);
				case ShopState.eMainState.BuildShopBuy:		return new ShopState_BuildBuy(this);
				// GoToCommon takes eCommonState.Final's value, so leaving the shop goes through
				// the common final state.
				case ShopState.eMainState.GoToCommon:		return new CommonState_Final(this);
			}
			// Any ID without a case, including ones that are out of range, produces null.
			return null;
		}

		/// <summary>
		/// 店員の子シーンと背景を破棄する
		/// </summary>
		public override void Destroy()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Close(Star.UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low);
			// The reference is cleared before its child scene is unloaded, so nothing keeps
			// pointing at an object that is going away.
			m_NpcUI = null;
			SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(SceneDefine.eChildSceneID.NPCCharaDisplayUI);
		}

		public override bool IsCompleteDestroy()
		{
			// Teardown counts as done only when the NPC display child scene has finished
			// unloading.
			return SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(SceneDefine.eChildSceneID.NPCCharaDisplayUI);
		}
	}
}
