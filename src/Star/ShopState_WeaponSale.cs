/*
 * Runs the weapon sale screen from two child scenes. The sale panel scene is loaded and activated
 * first, then the weapon list scene, and both are unloaded together once the list UI reports that
 * its menu has ended. The list UI drives the screen: its Sale button opens the sale panel with the
 * selected weapons, and the panel's execute event sends their management IDs to the shop manager.
 * A successful reply plays the sell sound, refreshes the list and hides the panel. Leaving returns
 * to the weapon top unless a global shortcut was chosen.
 */
using System.Collections.Generic;
using UnityEngine;
using Star.UI;
using Star.UI.WeaponList;
using Star.UI.Shop;
using Star.UI.Global;

namespace Star
{
	// ショップ状態:武器売却
	public class ShopState_WeaponSale : ShopState
	{
		/// <summary>
		/// The weapon list drives this screen; m_UI is only the sale panel opened from it.
		/// </summary>
		Star.UI.WeaponList.WeaponListUI m_ListUI;
		ShopWeaponSaleUI m_UI = null;

		private enum eStep
		{
			None = -1,

			First = 0,
			LoadWait,
			LoadStartList,
			LoadWaitList,
			PlayIn,
			List,
			Main,
			UnloadChildSceneWait,
		}

		eStep m_Step = eStep.None;
		SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.ShopWeaponSaleUI;
		/// <summary>
		/// This scene is loaded after m_ChildSceneID, and both must finish unloading before the
		/// state ends.
		/// </summary>
		SceneDefine.eChildSceneID m_ListSceneID = SceneDefine.eChildSceneID.WeaponListUI;
		
		public ShopState_WeaponSale(ShopMain owner) : base(owner)
		{
		}

		public override int GetStateID()
		{
			return (int)eState.WeaponSale;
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
			m_ListUI = null;
			m_UI = null;
		}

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

							// The list scene load starts only after the sale panel scene is
							// active, so the two loads run one after the other.
							m_Step = eStep.LoadStartList;
						}
					}
					break;
					
				case eStep.LoadStartList:
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync( m_ListSceneID, true);
						m_Step = eStep.LoadWaitList;
					}
					break;

				case eStep.LoadWaitList:
					{
						if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ListSceneID))
						{
							SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene( m_ListSceneID );

							m_Step = eStep.PlayIn;
						}
					}
					break;

				case eStep.PlayIn:
					{
						// Setup looks up the list UI and then the sale panel. If either is missing
						// it returns false before any event is subscribed, and the next frame
						// tries both again.
						bool isSetup = SetupAndPlayUI();
						if(isSetup == false)
						{
							break;
						}

						m_Step = eStep.Main;
					}
					break;

				case eStep.List:
					{
					}
					break;

				case eStep.Main:
					{
						// Only the list UI's menu end is checked here; the sale panel doesn't end
						// the screen.
						if(m_ListUI.IsMenuEnd() == true)
						{
							if( SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut == true ){
								m_NextState = int.MaxValue - 1;
							} else {
								m_NextState = (int)eState.WeaponTop;
							}
							SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
							SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ListSceneID);
							
							m_Step = eStep.UnloadChildSceneWait;
						}
					}
					break;

				case eStep.UnloadChildSceneWait:
					{
						// Both unloads must be complete. For example, if the list scene finishes
						// first, the state keeps returning -1 until the panel scene is done too.
						if(SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID) == true
						&& SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ListSceneID) == true)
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
			m_ListUI = UIUtility.GetMenuComponent<WeaponListUI>(SceneDefine.CHILD_SCENE_INFOS[m_ListSceneID].m_SceneName);
			if( m_ListUI == null ) {
				return false;
			}
			m_UI = UIUtility.GetMenuComponent<ShopWeaponSaleUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
			if( m_UI == null ) {
				return false;
			}
			
			m_ListUI.SetupSale();
			m_ListUI.OnClickButton += OnClickButtonCallBack;
			
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);	// バックボタンを押した時の処理を差し替える.
			
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(
				GlobalSceneInfoWindow.eBackButtonIconType.Back,
				eSceneInfo.WeaponSale
			);
			m_ListUI.PlayIn();

			// The list plays in straight away, while the sale panel is only set up here; it plays
			// in later, when Sale is pressed.
			m_UI.Setup();
			m_UI.OnClickExecuteButton += OnClickExecuteButton;
			
			return true;
		}
		
		/// <summary>
		/// バックボタンコールバック
		/// </summary>
		protected override void OnClickBackButton( bool isCallFromShortCut )
		{
			base.OnClickBackButton( isCallFromShortCut );

			GoToMenuEnd();
		}
		
		/// <summary>
		/// 選択ボタン
		/// </summary>
		protected void OnClickButtonCallBack()
		{
			switch(m_ListUI.SelectButton) {
			case Star.UI.WeaponList.WeaponListUI.eButton.Sale:
				{
					// The panel opens with the list's current selection.
					m_UI.PlayIn(m_ListUI.SelectedWeaponList);
				}
				break;

			// None and a weapon tap (in the sale list it only changes the selection) do nothing, and
			// every other button ends the screen.
			case Star.UI.WeaponList.WeaponListUI.eButton.None:
			case Star.UI.WeaponList.WeaponListUI.eButton.Weapon:
				{
				}
				break;
				
			default:
				{
					GoToMenuEnd();
				}
				break;
			}
		}
		
		/// <summary>
		/// 終了
		/// </summary>
		private void GoToMenuEnd()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();

			// Both UIs play out, but Main watches only the list UI before it starts the unload.
			m_ListUI.PlayOut();
			m_UI.PlayOut();
		}

		private void OnClickExecuteButton(List<long> weaponMngIDs)
		{
			// The IDs are passed on as the panel gives them, and the reply arrives in
			// OnResponse_WeaponSale.
			SingletonMonoBehaviour<GameSystem>.Inst.ShopMng.Request_WeaponSale( weaponMngIDs, OnResponse_WeaponSale);
		}
		
		private void OnResponse_WeaponSale( Galvitia.MeigewwwParam wwwParam, PlayerResponseTypes.Weaponsale param )
		{
			// A null reply is dropped, and both UIs are left as they are.
			if( param == null )
			{
				return;
			}
			
			WWWTypes.ResultCode result = param.GetResult();
			switch( result )
			{
				case WWWTypes.ResultCode.SUCCESS:
				{
					SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.SYS_SELL, 1.0f);	//売却成功SE

					//リフレッシュ
					m_ListUI.Refresh();
					// The panel is hidden only on success; after an error it stays open.
					m_UI.PlayOut();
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
