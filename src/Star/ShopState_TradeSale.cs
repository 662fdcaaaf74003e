/*
 * Runs the item sale screen with the same load, set up, wait and unload step machine as the other
 * shop states, using a single child scene. The sale UI raises an event with an item ID and amount,
 * which is sent to the shop manager as a sale request. A successful reply refreshes the UI, closes
 * its confirm panel and plays the sell sound. Any other result opens an error window and leaves
 * the confirm panel open. Leaving returns to the trade top unless a global shortcut was chosen.
 */
using UnityEngine;
using Star.UI;
using Star.UI.Shop;
using Star.UI.Global;

namespace Star
{
	// ショップ状態:アイテム売却
	public class ShopState_TradeSale : ShopState
	{
		private enum eStep
		{
			None = -1,

			First = 0,
			LoadStart,
			LoadWait,
			PlayIn,
			Main,
			UnloadChildSceneWait,
		}

		ShopTradeSaleListUI m_UI = null;

		eStep m_Step = eStep.None;
		SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.ShopTradeSaleListUI;
		
		public ShopState_TradeSale(ShopMain owner) : base(owner)
		{
		}

		public override int GetStateID()
		{
			return (int)eState.TradeSale;
		}

		public override void OnStateEnter()
		{
			m_Step = eStep.First;
		}

		public override void OnStateExit()
		{
		}

		public override void OnDispose()
		{
			m_UI = null;
		}

		/// <summary>
		/// Returns -1 on each frame until the child scene has unloaded, and then the next state
		/// chosen when the menu ended.
		/// </summary>
		public override int OnStateUpdate()
		{
			switch(m_Step)
			{
				case eStep.First:
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync( m_ChildSceneID, true);
						m_Step = eStep.LoadWait;
					}
					break;

				case eStep.LoadWait:
					{
						if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID))
						{
							SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene( m_ChildSceneID );

							m_Step = eStep.PlayIn;
						}
					}
					break;

				case eStep.PlayIn:
					{
						// Retried on each frame while the UI component isn't found; the sale event
						// is subscribed only on the frame where setup succeeds.
						bool isSetup = SetupAndPlayUI();
						if(isSetup == false)
						{
							break;
						}

						m_Step = eStep.Main;
					}
					break;

				case eStep.Main:
					{
						if(m_UI.IsMenuEnd() == true)
						{
							if( SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut == true ){
								// When a global shortcut was selected, int.MaxValue - 1 is
								// returned as the next state in place of the trade top.
								m_NextState = int.MaxValue - 1;
							} else {
								m_NextState = (int)eState.TradeTop;
							}
							SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
							
							m_Step = eStep.UnloadChildSceneWait;
						}
					}
					break;

				case eStep.UnloadChildSceneWait:
					{
						if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID) == true)
						{
							m_Step = eStep.None;

							return m_NextState;
						}
					}
					break;

			}

			return -1;
		}

		/// <summary>
		/// UIのセットアップと再生
		/// </summary>
		bool SetupAndPlayUI()
		{
			m_UI = UIUtility.GetMenuComponent<ShopTradeSaleListUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
			if( m_UI == null ) {
				return false;
			}
			
			m_UI.Setup();
			m_UI.OnClickExecuteSaleButton += OnClickSaleButtonCallBack;
			
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);	// バックボタンを押した時の処理を差し替える.
			
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(
				GlobalSceneInfoWindow.eBackButtonIconType.Back,
				eSceneInfo.ItemSale
			);
			m_UI.PlayIn();

			return true;
		}
		
		/// <summary>
		/// バックボタンコールバック
		/// </summary>
		protected override void OnClickBackButton( bool isCallFromShortCut )
		{
			base.OnClickBackButton( isCallFromShortCut );

			// After the base handler, the UI plays out. Main then waits for IsMenuEnd and starts
			// the unload.
			GoToMenuEnd();
		}

		private void GoToMenuEnd()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();

			m_UI.PlayOut();
		}
		
		private void OnClickSaleButtonCallBack(int itemID, int amount)
		{
			// The request is asynchronous, and OnResponse_ItemSale handles its result.
			SingletonMonoBehaviour<GameSystem>.Inst.ShopMng.Request_ItemSale(itemID, amount, OnResponse_ItemSale);
		}
		
		private void OnResponse_ItemSale( Galvitia.MeigewwwParam wwwParam, PlayerResponseTypes.Itemsale param )
		{
			if( param == null )
			{
				// A null reply is dropped, and nothing in the UI changes.
				return;
			}
			
			WWWTypes.ResultCode result = param.GetResult();
			switch( result )
			{
				case WWWTypes.ResultCode.SUCCESS:
				{
					// リスト更新
					m_UI.Refresh();
					// On success the list is refreshed first and the confirm panel is closed after
					// it; on an error the panel stays open.
					m_UI.CloseConfirm();
					
					SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.SYS_SELL, 1.0f);	//売却成功SE
				}
				break;
					
				default:
				{
					APIUtility.ShowErrorWindowOk( result.ToMessageString(), null);
				}
				break;
			}
		}
	}
}
