/*
 * Runs the weapon-sale list screen as one state of the shop. Each OnStateUpdate call moves m_Step
 * through loading the WeaponListUI child scene, waiting until its component can be found, playing
 * it in, waiting in Main, and unloading the scene. The button and back callbacks only start the
 * UI's play-out. Main sees IsMenuEnd, picks m_NextState from the shortcut flag or the selected
 * button, and starts the unload. The next state id is returned only on the frame the unload
 * completes, and -1 on every other frame.
 */
using UnityEngine;

using Star.UI.WeaponList;
using Star.UI.Global;

namespace Star
{
	public class ShopState_WeaponSaleList : ShopState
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

		public ShopState_WeaponSaleList(ShopMain owner)
		: base(owner)
		{
		}

		public override int GetStateID()
		{
			return (int)eState.Weapon_Sale_List;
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
				// The load is started once. LoadWait then polls every frame and activates the
				// scene only after the additive load reports complete.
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
				// SetupAndPlayUI returns false until the child scene's component exists, so this
				// step repeats each frame until then.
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
						// A Sale selection stores the chosen weapon in the owner and sets
						// Weapon_Sale_List as the next state. Any other end, such as the back
						// button, goes to Weapon_Top.
						if( m_UI.SelectButton == WeaponListUI.eButton.Sale )
						{
							m_Owner.TargetWeaponMngID = m_UI.SelectedWeaponMngID;
							this.m_NextState = (int)eState.Weapon_Sale_List;
						}
						else
						{
							m_NextState = (int)eState.Weapon_Top;
						}
					}
					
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
			this.m_UI.SetupSale();
			this.m_UI.OnClickButton += OnClickButtonCallBack;
			
			// バックボタン(Android端末のボタンなど)押下時の挙動を設定.
			GameSystem.Inst.GlobalUI.SetBackButtonCallBack( OnClickBackButton );
			GameSystem.Inst.GlobalUI.SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.WeaponSale);
			
			this.m_UI.PlayIn();
			
			return true;
		}
		
		protected void OnClickButtonCallBack()
		{
			// Only the Sale button ends the menu here; other buttons leave the screen open.
			if( m_UI.SelectButton == WeaponListUI.eButton.Sale )
			{
				GoToMenuEnd();
			}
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
