/*
 * Runs the trade menu top, where the player picks the normal trade list, the limited trade list or
 * item sale. On entry it first makes sure trade recipes are cached: if the shop manager holds
 * none, or the owner's reset flag is set, it asks the server and waits for the reply before
 * loading the child scene. Once the UI is up, the button pressed decides the next state and the
 * owner's IsLimitList flag, which the trade list state reads during setup. Backing out plays the
 * leaving voice, plays the NPC out and returns to the shop top.
 */
using UnityEngine;
using Star.UI;
using Star.UI.Shop;
using Star.UI.Global;

namespace Star
{
	// ショップ状態:交換トップ
	public class ShopState_TradeTop : ShopState
	{
		/// <summary>
		/// Request_Wait holds the state until OnResponse_GetRecipe moves it to LoadStart; a reply
		/// with an error code moves it there as well.
		/// </summary>
		private enum eStep
		{
			None = -1,

			First = 0,
			Request_Wait,
			LoadStart,
			LoadWait,
			PlayIn,
			Main,
			UnloadChildSceneWait,
		}

		ShopTradeTopUI m_UI = null;

		eStep m_Step = eStep.None;
		SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.ShopTradeTopUI;
		
		public ShopState_TradeTop(ShopMain owner) : base(owner)
		{
		}

		public override int GetStateID()
		{
			return (int)eState.TradeTop;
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

		public override int OnStateUpdate()
		{
			switch(m_Step)
			{
				case eStep.First:
				{
					int numTradeList = SingletonMonoBehaviour<GameSystem>.Inst.ShopMng.GetTradeListNum();
					// For example, a first visit finds 0 recipes and requests them. A later visit
					// with recipes cached and the reset flag clear goes straight to LoadStart
					// without a request.
					if( numTradeList == 0 || m_Owner.IsTradeListReset == true ){
						SingletonMonoBehaviour<GameSystem>.Inst.ShopMng.Request_GetTradeRecipe( OnResponse_GetRecipe);
						// The flag is cleared as soon as the request is sent, so one reset causes
						// one fetch.
						m_Owner.IsTradeListReset = false;
						m_Step = eStep.Request_Wait;
					} else {
						m_Step = eStep.LoadStart;
					}
				}
				break;
				
				case eStep.Request_Wait:
				{
				}
				break;

				case eStep.LoadStart:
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
								m_NextState = int.MaxValue - 1;
							} else {
								// The selection is read from the UI only after the menu has ended.
								// Trade and Limit both lead to the trade list and differ only in
								// the IsLimitList value left on the owner.
								switch(m_UI.SelectButton) {
									case ShopTradeTopUI.eMainButton.Trade:
									{
										m_NextState = (int)eState.TradeList;
										m_Owner.IsLimitList = false;
									}
									break;

									case ShopTradeTopUI.eMainButton.Limit:
									{
										m_NextState = (int)eState.TradeList;
										m_Owner.IsLimitList = true;
									}
									break;

									case ShopTradeTopUI.eMainButton.Sale:
									{
										m_NextState = (int)eState.TradeSale;
									}
									break;

									// Any other value of SelectButton returns to the shop top.
									default:
									{
										m_NextState = (int)eState.Top;
									}
									break;
								}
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
			m_UI = UIUtility.GetMenuComponent<ShopTradeTopUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
			if( m_UI == null ) {
				return false;
			}
			// The limited option depends on whether the limited trade list has entries; for
			// example, a count of 0 passes false to Setup.
			bool isLimit = SingletonMonoBehaviour<GameSystem>.Inst.ShopMng.GetTradeList(true).Count > 0;
			m_UI.Setup(isLimit);
			m_UI.OnClickMainButton += OnClickButtonCallBack;

			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);	// バックボタンを押した時の処理を差し替える.

			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(
				GlobalSceneInfoWindow.eBackButtonIconType.Back,
				eSceneInfo.ShopTrade
			);
			
			m_UI.PlayIn();

			// The NPC entry voice plays once and the owner's flag is then cleared, so later setups
			// skip it until the flag is set again.
			if( m_Owner.IsRequestVocie == true ){
				m_Owner.m_NpcUI.PlayInVoice(eSoundVoiceControllListDB.Cork_in);
				m_Owner.IsRequestVocie = false;
			}
			m_Owner.m_NpcUI.PlayInNpc(NpcIllust.eNpc.Trade);

			return true;
		}

		
		/// <summary>
		/// バックボタンコールバック
		/// </summary>
		protected override void OnClickBackButton( bool isCallFromShortCut )
		{
			base.OnClickBackButton( isCallFromShortCut );

			// Only the back button plays this voice and plays the NPC out; a main button press
			// goes through OnClickButtonCallBack, which just ends the menu.
			SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request( eSoundCueSheetDB.Voice_Original_007, "voice_213" ,true); //闇市からでる
			m_Owner.m_NpcUI.PlayOut();
			GoToMenuEnd();
		}

		/// <summary>
		/// 戻るボタン
		/// </summary>
		private void OnClickButtonCallBack()
		{
			// The pressed button is not read here. Main reads m_UI.SelectButton once the menu has
			// ended.
			GoToMenuEnd();
		}

		private void GoToMenuEnd()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();

			m_UI.PlayOut();
		}
		private void OnResponse_GetRecipe( Galvitia.MeigewwwParam wwwParam, ItemTradeResponseTypes.Getrecipe param )
		{
			if( param == null )
			{
				return;
			}
			
			WWWTypes.ResultCode result = param.GetResult();
			switch( result )
			{
				case WWWTypes.ResultCode.SUCCESS:
				{
					// Loading starts once the recipes were fetched.
					m_Step = eStep.LoadStart;
				}
				break;
					
				default:
				{
					// After an error the screen still loads so that it can be left.
					APIUtility.ShowErrorWindowOk( result.ToMessageString(), null);
					m_Step = eStep.LoadStart;
				}
				break;
			}
		}
	}
}
