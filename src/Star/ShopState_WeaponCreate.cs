/*
 * Runs the weapon creation screen. It loads its child scene, sets up the UI, shows a first-visit
 * tips window and then waits for the menu to end. A create button press sends the recipe ID to the
 * shop manager. A successful reply starts the UI's creation effect, and each failure result opens
 * an error window with that code's message. When the menu ends, the UI is destroyed and the child
 * scene unloaded, and the state returns to the weapon top unless a global shortcut was chosen.
 */
using UnityEngine;
using Star.UI;
using Star.UI.Shop;
using Star.UI.Global;

namespace Star
{
	// ショップ状態:武器作成
	public class ShopState_WeaponCreate : ShopState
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

		ShopWeaponCreateUI m_UI = null;

		eStep m_Step = eStep.None;
		SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.ShopWeaponCreateUI;
		
		public ShopState_WeaponCreate(ShopMain owner) : base(owner)
		{
		}

		public override int GetStateID()
		{
			return (int)eState.WeaponCreate;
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
		/// Returns -1 on each frame until unloading is complete, and then the next state set in
		/// Main.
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
						// While the UI component isn't found, the step stays PlayIn, and the tips
						// window isn't requested yet.
						bool isSetup = SetupAndPlayUI();
						if(isSetup == false)
						{
							break;
						}
						
						SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.OpenTipsWindowIfNotOccurred( eTutorialTipsListDB.FIRST_WPN_CREATE,null,null );	// マスタデータ指定なので四つボタンのコールバック不要.

						m_Step = eStep.Main;
					}
					break;

				case eStep.Main:
					{
						if(m_UI.IsMenuEnd() == true)
						{
							// The UI is destroyed before the unload of its scene is requested.
							m_UI.Destroy();
							if( SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut == true ){
								// int.MaxValue - 1 is returned as the next state when a global
								// shortcut was selected.
								m_NextState = int.MaxValue - 1;
							} else {
								m_NextState = (int)eState.WeaponTop;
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
			m_UI = UIUtility.GetMenuComponent<ShopWeaponCreateUI>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
			if( m_UI == null ) {
				return false;
			}
			
			m_UI.Setup();
			m_UI.OnClickExecuteButton += OnClickExecuteButton;
			
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);	// バックボタンを押した時の処理を差し替える.
			
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(
				GlobalSceneInfoWindow.eBackButtonIconType.Back,
				eSceneInfo.WeaponCreate
			);
			
			SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request( eSoundCueSheetDB.Voice_Original_005, "voice_208" ,true); //武器生成

			m_UI.PlayIn();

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
		/// 戻るボタン
		/// </summary>
		private void GoToMenuEnd()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();

			m_UI.PlayOut();
		}
		
		private void OnClickExecuteButton(int recipeID)
		{
			// Sends the recipe ID as the UI gives it, and the result arrives in
			// OnResponse_WeaponMake.
			SingletonMonoBehaviour<GameSystem>.Inst.ShopMng.Request_WeaponMake( recipeID, OnResponse_WeaponMake );
		}
		
		private void OnResponse_WeaponMake( Galvitia.MeigewwwParam wwwParam, PlayerResponseTypes.Weaponmake param )
		{
			if( param == null )
			{
				// A null reply is dropped without a message.
				return;
			}
			
			WWWTypes.ResultCode result = param.GetResult();
			switch( result )
			{
				// Only success starts the creation effect. Every other code, listed or not, opens
				// an OK error window with the message for that code.
				case WWWTypes.ResultCode.SUCCESS:
				{
					//生成演出を再生
					m_UI.StartCreateEffect();
				}
				break;
					
				// 武器所持数制限
				case WWWTypes.ResultCode.WEAPON_LIMIT:
				{
					APIUtility.ShowErrorWindowOk( result.ToMessageString(), null);
				}
				break;
					
				// ゴールドが足りない
				// アイテムが足りない
				case WWWTypes.ResultCode.GOLD_IS_SHORT:
				case WWWTypes.ResultCode.ITEM_IS_SHORT:
				{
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
