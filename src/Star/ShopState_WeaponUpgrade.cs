/*
 * Runs the weapon upgrade screen for the weapon whose id the owner holds in TargetWeaponMngID.
 * OnStateUpdate loads the ShopWeaponUpgradeUI child scene, polls until the component exists, sets
 * it up for that weapon, shows the first-upgrade tip and waits in Main. The execute button sends
 * the upgrade request, and the response either starts the upgrade effect or shows an error.
 * Leaving destroys the UI, then returns to the upgrade list or exits by shortcut.
 */
using UnityEngine;
using System.Collections.Generic;

using Star.UI.Shop;
using Star.UI.Global;

namespace Star
{
	public class ShopState_WeaponUpgrade : ShopState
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

		ShopWeaponUpgradeUI m_UI;

		private eStep m_Step = eStep.None;
		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.ShopWeaponUpgradeUI;

		public ShopState_WeaponUpgrade( ShopMain owner )
		: base(owner)
		{
		}

		public override int GetStateID()
		{
			return (int)eState.Weapon_Upgrade;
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
			m_UI = null;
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
				bool isSetup = SetupAndPlayUI();
				if( isSetup == false )
				{
					break;
				}

				// チュートリアル確認 武器強化
				GameSystem.Inst.TutorialMng.OpenTipsWindowIfNotOccurred( eTutorialTipsListDB.FIRST_WPN_UPGRADE, null, null );

				this.m_Step = eStep.Main;
			}
			break;
			
			case eStep.Main:
				if( m_UI.IsMenuEnd() == true )
				{
					// The UI is destroyed before the unload starts, and both exits, shortcut or
					// not, take this path.
					m_UI.Destroy();

					if( GameSystem.Inst.GlobalUI.IsSelectedShortCut )
					{
						m_NextState = (int)eState.ShortCutExit;
					}
					else
					{
						// Without a shortcut, every end of this screen goes back to
						// Weapon_Upgrade_List.
						m_NextState = (int)eState.Weapon_Upgrade_List;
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
			this.m_UI = UIUtility.GetMenuComponent<ShopWeaponUpgradeUI>( SceneDefine.CHILD_SCENE_INFOS[ this.m_ChildSceneID ].m_SceneName );
			if( this.m_UI == null )
			{
				// 準備できてないので次のフレームへ。
				return false;
			}

			// 初期化.
			this.m_UI.Setup( m_Owner.TargetWeaponMngID );
			// Setup reads the weapon id that the upgrade list stored in the owner, so
			// TargetWeaponMngID must be set before this state is entered.
			this.m_UI.OnClickExecuteButton += this.OnClickExecuteButton;

			// バックボタン(Android端末のボタンなど)押下時の挙動を設定.
			GameSystem.Inst.GlobalUI.SetBackButtonCallBack( this.OnClickBackButton );
			GameSystem.Inst.GlobalUI.SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.WeaponUpgradeConfirm);

			this.m_UI.PlayIn();

			return true;
		}

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton( isCallFromShortCut );
			GoToMenuEnd();
		}

		/// <summary>
		/// 演出終了ルーチンの実行
		/// </summary>
		private void GoToMenuEnd()
		{
			GameSystem.Inst.GlobalUI.CloseSceneInfo();
			this.m_UI.PlayOut();
		}

		/// <summary>
		/// 強化実行ボタン押下
		/// </summary>
		private void OnClickExecuteButton( long weaponMngID, List<int> itemIDs, List<int> amounts )
		{
			// The weapon id and the item id and amount lists are passed on as the UI gave them.
			// The result arrives later through OnResponse_WeaponUpgrade.
			SingletonMonoBehaviour<GameSystem>.Inst.ShopMng.Request_WeaponUpgrade( weaponMngID, itemIDs, amounts, OnResponse_WeaponUpgrade );
		}

		private void OnResponse_WeaponUpgrade( Galvitia.MeigewwwParam wwwParam, PlayerResponseTypes.Weaponupgrade param )
		{
			// finally時には解放されているので通信破棄時はnull
			if (param == null)
			{
				return;
			}

			WWWTypes.ResultCode apiRess = param.GetResult();

			// SUCCESS hands successType to the UI's upgrade effect. The three named shortage and
			// limit codes and every other code all show the code's message in the same OK error
			// window.
			switch( apiRess )
			{
				case WWWTypes.ResultCode.SUCCESS:
					// EX成功・スーパーEX成功なら演出も乗せる
					m_UI.StartUpgradeEffect( param.successType );
					break;
				case WWWTypes.ResultCode.GOLD_IS_SHORT:	// ゴールド不足
				case WWWTypes.ResultCode.ITEM_IS_SHORT:	// アイテム不足
				case WWWTypes.ResultCode.WEAPON_UPGRADE_LIMIT: // 武器強化限界超えてる
					APIUtility.ShowErrorWindowOk( apiRess.ToMessageString(), null );
					break;
				default:
					APIUtility.ShowErrorWindowOk( apiRess.ToMessageString(), null );
					break;
			}
		}
	}
}
