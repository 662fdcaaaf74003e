/*
 * Runs the trade list screen as a per-frame step machine. The first update starts an additive load
 * of the child scene, and the following updates wait for it, activate it and set up the UI. The
 * state then idles in Main until the UI reports that its menu has ended. Setup fills the list from
 * the shop manager using the owner's IsLimitList flag, which the trade top state sets before
 * switching here. A trade button press goes out as a server request, and the reply either
 * refreshes the list or opens an error window.
 */
using System.Collections.Generic;
using UnityEngine;
using Star.UI;
using Star.UI.Shop;
using Star.UI.Global;

namespace Star
{
	// ショップ状態:交換リスト
	public class ShopState_TradeList : ShopState
	{
		/// <summary>
		/// Steps only move forward within one visit. OnStateEnter resets the step to First, and a
		/// finished visit parks at None, which matches no case.
		/// </summary>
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

		ShopTradeListUI m_UI = null;

		eStep m_Step = eStep.None;

		/// <summary>
		/// The same ID is used to load, activate, look up the UI in and unload the child scene, so
		/// all four calls must agree on it.
		/// </summary>
		SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.ShopTradeListUI;
		
		public ShopState_TradeList(ShopMain owner) : base(owner)
		{
		}

		public override int GetStateID()
		{
			return (int)eState.TradeList;
		}

		public override void OnStateEnter()
		{
			// Restarts the load sequence on every entry, so the child scene is loaded anew on each
			// visit.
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
		/// Returns -1 on every frame until the child scene has finished unloading, and then once
		/// returns the next state chosen in Main.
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
						// Setup fails while the UI component can't be found yet. The step then
						// stays PlayIn and tries again next frame, and the trade event is
						// subscribed only on the frame that succeeds.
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
							// A selected global shortcut takes priority over returning to the
							// trade top; in that case int.MaxValue - 1 is handed back as the next
							// state in place of a shop state ID.
							if( SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut == true ){
								m_NextState = int.MaxValue - 1;
							} else {
								m_NextState = (int)eState.TradeTop;
							}
							// The next state is returned only after this unload completes, which
							// UnloadChildSceneWait polls for.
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
			m_UI = UIUtility.GetMenuComponent<ShopTradeListUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
			if( m_UI == null ) {
				return false;
			}
			
			// IsLimitList picks which of the two trade lists is shown, and the same flag decides
			// the scene info and voice below.
			List<ShopManager.TradeData> list = SingletonMonoBehaviour<GameSystem>.Inst.ShopMng.GetTradeList(m_Owner.IsLimitList);
			m_UI.Setup(m_Owner.IsLimitList, list);
			m_UI.OnClickExecuteTradeButton += OnClickExecuteTradeButtonCallBack;
			
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);	// バックボタンを押した時の処理を差し替える.
			
			if(m_Owner.IsLimitList) {
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(
					GlobalSceneInfoWindow.eBackButtonIconType.Back,
					eSceneInfo.LimitTrade
				);
				SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request( eSoundCueSheetDB.Voice_Original_007, "voice_210",true); //闇市交換品リスト表示
				
			} else {
				SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(
					GlobalSceneInfoWindow.eBackButtonIconType.Back,
					eSceneInfo.NormalTrade
				);
				SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request( eSoundCueSheetDB.Voice_Original_007, "voice_208",true); //闇市交換表示
			}
			m_UI.PlayIn();

			return true;
		}
		
		/// <summary>
		/// バックボタンコールバック
		/// </summary>
		protected override void OnClickBackButton( bool isCallFromShortCut )
		{
			// The base handler runs first and then the UI plays out. Main then waits for IsMenuEnd
			// before it starts the unload.
			base.OnClickBackButton( isCallFromShortCut );

			GoToMenuEnd();
		}

		/// <summary>
		/// 戻るボタン
		/// </summary>
		private void OnClickButton()
		{
		}

		private void GoToMenuEnd()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();

			m_UI.PlayOut();
		}
		
		private void OnClickExecuteTradeButtonCallBack(int recipeID, int idx)
		{
			// recipeID and idx are passed on exactly as the UI event gives them, and the reply
			// arrives later in OnResponse_Trade.
			SingletonMonoBehaviour<GameSystem>.Inst.ShopMng.Request_Trade( recipeID, idx,OnResponse_Trade);
		}
		
		private void OnResponse_Trade( Galvitia.MeigewwwParam wwwParam, ItemTradeResponseTypes.Trade param )
		{
			// A null reply is dropped with no message, and the list is left as it is.
			if( param == null )
			{
				return;
			}
			
			WWWTypes.ResultCode result = param.GetResult();
			switch( result )
			{
				case WWWTypes.ResultCode.SUCCESS:
				{
					// リスト更新
					List<ShopManager.TradeData> list = SingletonMonoBehaviour<GameSystem>.Inst.ShopMng.GetTradeList(m_Owner.IsLimitList);
					// The list is read again from the shop manager with the same limit flag and
					// handed to the UI whole, rather than patched locally.
					m_UI.Refresh(list);
					
					SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request( eSoundCueSheetDB.Voice_Original_007, "voice_212",false); //交換の完了
					
					//交換完了メッセージ表示
					SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(
						Star.UI.CommonMessageWindow.eType.OK,
						SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.ShopTradeTitle),
						SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.ShopTradeResult)
					);
				}
				break;
					
				// 武器所持数制限
				case WWWTypes.ResultCode.WEAPON_LIMIT:
				{
					APIUtility.ShowErrorWindowOk( result.ToMessageString(), null);
				}
				break;

				// 交換終了
				case WWWTypes.ResultCode.BUY_OUT_OF_PERIOD:
				{
					// Marks the cached trade list as stale. For example, after this error the
					// player backs out to TradeTop, which sees the flag on entry, clears it and
					// requests the recipes again before loading its screen.
					m_Owner.IsTradeListReset = true;
					APIUtility.ShowErrorWindowOk( result.ToMessageString(), null);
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
