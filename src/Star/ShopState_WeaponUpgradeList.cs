/*
 * Runs the weapon list used to pick a weapon for upgrading, on the WeaponListUI child scene set up
 * by SetupUpgrade. OnStateUpdate loads and activates the scene, polls until the component exists,
 * then waits in Main until the UI reports its menu ended. Any button callback or the back button
 * starts the play-out. Main then stores the chosen weapon in the owner for the upgrade screen or
 * goes back to the weapon top, and returns the next state once the unload finishes.
 */
using UnityEngine;

using Star.UI.WeaponList;
using Star.UI.Global;

namespace Star
{
	public class ShopState_WeaponUpgradeList : ShopState
	{
		private enum eStep
		{
			None = -1,
			First,
			LoadStart,
			LoadWait,
			PlayIn,
			Main,
			UnloadChildSceneWait,
		}
		
		WeaponListUI m_UI;
		
		private eStep m_Step = eStep.None;
		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.WeaponListUI;

		public ShopState_WeaponUpgradeList(ShopMain owner)
		: base(owner)
		{
		}

		public override int GetStateID()
		{
			return (int)eState.Weapon_Upgrade_List;
		}

		public override void OnStateEnter()
		{
			this.m_Step = eStep.First;
		}

		public override void OnStateExit()
		{
		}

		public override void OnDispose()
		{
			this.m_UI = null;
		}
		
		public override int OnStateUpdate()
		{
			switch( this.m_Step )
			{
			case eStep.First:
				SceneLoader.Inst.AdditiveChildSceneAsync( m_ChildSceneID, true );
				this.m_Step = eStep.LoadWait;
				break;
			case eStep.LoadWait:
				if( SceneLoader.Inst.IsCompleteAdditiveChildScene( m_ChildSceneID ) == true )
				{
					SceneLoader.Inst.ActivationChildScene( m_ChildSceneID );
					this.m_Step = eStep.PlayIn;
				}
				break;
			case eStep.PlayIn:
			{
				// This step is retried each frame while the component is missing. The voice
				// request and PlayIn happen only on the frame that succeeds.
				bool isSetup = SetupAndPlayUI();
				if( isSetup == false )
				{
					break;
				}
				this.m_Step = eStep.Main;
			}
			break;
			
			case eStep.Main:
				if( this.m_UI.IsMenuEnd() == true )
				{
					if( GameSystem.Inst.GlobalUI.IsSelectedShortCut )
					{
						m_NextState = (int)eState.ShortCutExit;
					}
					else
					{
                        // Only Weapon (a weapon tapped) moves on to the upgrade screen, carrying the selected
                        // weapon through the owner; any other end goes back to the weapon top.
                        if (m_UI.SelectButton == WeaponListUI.eButton.Weapon)
						{
							m_Owner.TargetWeaponMngID = m_UI.SelectedWeaponMngID;
							this.m_NextState = (int)eState.Weapon_Upgrade;
						}
						else
						{
							m_NextState = (int)eState.Weapon_Top;
						}
					}
					
					// The unload starts in the same frame the next state is chosen, and
					// m_NextState is held until the unload reports complete.
					SceneLoader.Inst.UnloadChildSceneAsync( m_ChildSceneID );
					this.m_Step = eStep.UnloadChildSceneWait;
				}
				break;

			case eStep.UnloadChildSceneWait:
				if( SceneLoader.Inst.IsCompleteUnloadChildScene( m_ChildSceneID ) == true )
				{
					this.m_Step = eStep.None;
					return m_NextState;
				}
				break;
			}
			
			return -1;
		}
		
		private bool SetupAndPlayUI()
		{
			// 子シーンに配置しているUIオブジェクトのコンポーネントを取得できるまでリトライ.
			m_UI = UIUtility.GetMenuComponent<WeaponListUI>( SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName );
			if( m_UI == null )
			{
				// 準備できてないので次のフレームへ。
				return false;
			}
			
			// 初期化.
			this.m_UI.SetupUpgrade();
			this.m_UI.OnClickButton += OnClickButtonCallBack;
			
			// バックボタン(Android端末のボタンなど)押下時の挙動を設定.
			GameSystem.Inst.GlobalUI.SetBackButtonCallBack( OnClickBackButton );
			GameSystem.Inst.GlobalUI.SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.WeaponUpgrade);

            // Voice
            GameSystem.Inst.VoiceCtrl.Request(eSoundCueSheetDB.Voice_Original_005, "voice_210",true);
			
			this.m_UI.PlayIn();
			
			return true;
		}
		
		protected void OnClickButtonCallBack()
		{
			// Every button ends the menu here, unlike the sale list. Which button it was is read
			// later in Main.
			GoToMenuEnd();
		}
		
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton(isCallFromShortCut);

			GoToMenuEnd();
		}

		/// <summary>
		/// 演出終了ルーチンの実行
		/// </summary>
		private void GoToMenuEnd()
		{
			GameSystem.Inst.GlobalUI.CloseSceneInfo();
			m_UI.PlayOut();
		}
	}
}
