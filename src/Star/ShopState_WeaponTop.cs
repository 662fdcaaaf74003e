/*
 * Runs the shop's weapon top screen, where the Create, Upgrade and Sale screens are chosen and the
 * weapon holding limit can be extended. OnStateUpdate loads the child scene, then polls until the
 * ShopWeaponTopUI component exists and sets it up with the NPC display. In Main it maps the
 * selected button to m_NextState before unloading. LimitExtend never leaves the screen: it opens a
 * message window, and a Yes answer sends an add-limit request whose response only reports errors.
 */
using UnityEngine;

using Star.UI.Shop;
using Star.UI;
using Star.UI.Global;

namespace Star
{
	public class ShopState_WeaponTop : ShopState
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

		ShopWeaponTopUI m_UI;

		private eStep m_Step = eStep.None;
		private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.ShopWeaponTopUI;


		public ShopState_WeaponTop(ShopMain owner)
			: base(owner)
		{
		}

		public override int GetStateID()
		{
			return (int)eState.Weapon_Top;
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
						// The shortcut flag outranks the button. Otherwise Create, Upgrade and
						// Sale map to their screens, and any other value, including the one left
						// by the back button, falls back to Top.
						switch( m_UI.SelectButton )
						{
						case ShopWeaponTopUI.eMainButton.Create:
							this.m_NextState = (int)eState.Weapon_Create;
							break;

						case ShopWeaponTopUI.eMainButton.Upgrade:
							this.m_NextState = (int)eState.Weapon_Upgrade_List;
							break;

						case ShopWeaponTopUI.eMainButton.Sale:
							this.m_NextState = (int)eState.Weapon_Sale_List;
							break;

						default:
							this.m_NextState = (int)eState.Top;
							break;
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
			m_UI = UIUtility.GetMenuComponent<ShopWeaponTopUI>( SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName );
			if( m_UI == null )
			{
				// 準備できてないので次のフレームへ。
				return false;
			}

			// 初期化.
			this.m_UI.Setup();
			this.m_UI.OnClickMainButton += this.OnClickButtonCallBack;

			// バックボタン(Android端末のボタンなど)押下時の挙動を設定.
			GameSystem.Inst.GlobalUI.SetBackButtonCallBack( OnClickBackButton );
			GameSystem.Inst.GlobalUI.SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.ShopWeapon);

			this.m_UI.PlayIn();

            // Npc出力
            if (m_Owner.IsRequestVocie)
            {
                // The voice plays only while the owner flag is set. Clearing it keeps later
                // entries into this screen from playing it again until the flag is set once more.
                m_Owner.m_NpcUI.PlayInVoice(eSoundVoiceControllListDB.Poruka_in);
                m_Owner.IsRequestVocie = false;
            }

            m_Owner.m_NpcUI.PlayInNpc(NpcIllust.eNpc.Weapon);

			return true;
		}
		
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			base.OnClickBackButton(isCallFromShortCut);

            // NPCの表示終了.
            m_Owner.m_NpcUI.PlayOut();

			GoToMenuEnd();
		}

		/// <summary>
		/// ボタンが押された際のコールバック
		/// </summary>
		private void OnClickButtonCallBack()
		{
			// LimitExtend is handled in place and returns without GoToMenuEnd, so the screen stays
			// open. Every other button starts play-out, and Main then picks the next state.
			if( m_UI.SelectButton == ShopWeaponTopUI.eMainButton.LimitExtend )
			{
				// 所持限界数拡張処理.
				LimitExtend();
				return;
			}

			GoToMenuEnd();
		}

		private void LimitExtend()
		{
			// Extension is allowed only while WeaponLimitCount plus one stays within the value at
			// index 15. With a count of 4 and a value of 5, 5 <= 5 passes; a count of 5 gives 6
			// and shows the error window below.
			if( GameSystem.Inst.UserDataMng.UserData.WeaponLimitCount + 1 <= (int)GameSystem.Inst.DbMng.StarDefineDB.m_Params[15].m_Value )
			{
				// 増加に必要な金額
				int needGem				= (int)GameSystem.Inst.DbMng.StarDefineDB.m_Params[ 14 ].m_Value;
				int addLimitNum			= (int)GameSystem.Inst.DbMng.StarDefineDB.m_Params[ 13 ].m_Value;

				// 必要な金額が足りていないなら
				if( GameSystem.Inst.UserDataMng.UserData.IsShortOfGem( needGem ) == true )
				{
					// When gems are short, an OK-only window opens with no callback, so no request
					// is sent.
					GameSystem.Inst.CmnMsgWindow.Open(
						CommonMessageWindow.eType.OK,
						GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponLimitExtendTitle),
						GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponLimitExtendGemIsShort, needGem),
						null,
						null );
				}
				else
				{
					int weaponLimit = GameSystem.Inst.UserDataMng.UserData.WeaponLimit;
					// limitUp repeats the addLimitNum sum for the message. A limit of 100 with 10
					// to add shows 100 before and 110 after, beside the gem balance before and
					// after paying needGem.
					int limitUp = GameSystem.Inst.UserDataMng.UserData.WeaponLimit + (int)GameSystem.Inst.DbMng.StarDefineDB.m_Params[13].m_Value;

					// Only this YES_NO window passes a callback, so OnConfirmLimitAdd is the one
					// path to the request.
					GameSystem.Inst.CmnMsgWindow.Open(
						CommonMessageWindow.eType.YES_NO,
						GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponLimitExtendTitle),
						GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponLimitExtend, UIUtility.GemValueToString(needGem, true), addLimitNum ),
						GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponLimitExtendSub, weaponLimit, limitUp, UIUtility.GemValueToString(GameSystem.Inst.UserDataMng.UserData.Gem, true), UIUtility.GemValueToString(GameSystem.Inst.UserDataMng.UserData.Gem - needGem, true)),
						OnConfirmLimitAdd );
				}
			}
			else
			{
				GameSystem.Inst.CmnMsgWindow.Open(
					CommonMessageWindow.eType.OK,
					GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponLimitExtendTitle),
					GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponLimitExtendErr),
					null,
					null );
			}
		}

		private void OnConfirmLimitAdd( int btn )
		{
			// Index 0 is the Yes button; any other answer sends nothing.
			if( btn == 0 )
			{
				// Yes
				GameSystem.Inst.ShopMng.Request_WeaponLimitAdd( OnResponseLimitAdd );
			}
		}

		private void OnResponseLimitAdd( Galvitia.MeigewwwParam wwwParam, PlayerResponseTypes.Weaponlimitadd param )
		{
			// finally時には解放されているので通信破棄時はnull
			if( param == null )
			{
				return;
			}

			// SUCCESS needs no action here. Every other result code shows its message in an OK
			// error window.
			WWWTypes.ResultCode apiRess = param.GetResult();
			switch( apiRess )
			{
				case WWWTypes.ResultCode.SUCCESS:
					break;

				default:
					APIUtility.ShowErrorWindowOk( apiRess.ToMessageString(), null );
					break;
			}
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
