/*
 * Runs the weapon-equip screen for one slot of a battle party or a support party as a child scene,
 * from loading through unloading. Each Open overload stores the party and slot, then takes over
 * the shared back button, scene info and background. Update then walks steps that load the scene,
 * wait for backgrounds, set up WeaponListUI and play it in. WeaponListUI reports choices through
 * OnClickButton; the choice is applied to the party and Close starts the play-out. Update then
 * unloads the scene and hands the back button back.
 */
using UnityEngine;


namespace Star.UI.WeaponList
{
	/// <summary>
	/// 武器一覧（強化・売却）シーン連携
	/// </summary>
	public class WeaponListPlayer : SingletonMonoBehaviour<WeaponListPlayer>
	{
		/// <summary>
		/// Child scene used by every load, activate and unload call in Update, and whose scene name
		/// is used to find the WeaponListUI component.
		/// </summary>
		const SceneDefine.eChildSceneID SCENE_ID = SceneDefine.eChildSceneID.WeaponListUI;

		//遷移ステップ
		enum eStep
		{
			/// <summary>
			/// Steps of Update in order. Hide means closed and is the only step Open accepts.
			/// </summary>
			Hide = 0,
			LoadUI,
			LoadWait,
			WaitBG,
			SetupAndPlayIn,
			Main,
			UnloadWait
		}

		private eStep m_Step;
		/// <summary>
		/// Set by Close so that further Close calls while the UI plays out are rejected; Open
		/// clears it.
		/// </summary>
		private bool m_IsClosing;

		private WeaponListUI m_UI;		//メニューシーン.UI.

		/// <summary>
		/// Each Open overload sets one of this and m_SupportPartyData and nulls the other; the
		/// non-null one decides which SetupEquip overload and which EditUtility calls are used.
		/// </summary>
		private UserBattlePartyData	m_PartyData; // 編成しているパーティの中身があるならこっち
		private UserSupportPartyData m_SupportPartyData; // 編成しているパーティの中身があるならこっち
		/// <summary>
		/// Slot being edited; index into the party's WeaponMngIDs and CharaMngIDs.
		/// </summary>
		private int m_SlotIdx;
		/// <summary>
		/// Raised from Close. Open clears all subscribers, so handlers must be added after Open.
		/// </summary>
		public event System.Action OnClose;
		/// <summary>
		/// 外部キャンセル用に前Loopを保持しておく.
		/// </summary>
		private System.Action< bool > m_SavedBackButtonCallBack;

		/// <summary>
		/// Pushed in Open and removed in Close.
		/// </summary>
		private Global.GlobalUI.SceneInfoStack m_SceneInfoStack;

		//--------------------------------------------------------------------------------
		// 以下、関数.
		//--------------------------------------------------------------------------------

		protected override void Awake()
		{
			base.Awake();
		}

		public bool IsOpen()
		{
			return ( m_Step != eStep.Hide );
		}

		/// <summary>
		/// Rejected with a warning unless the step is Hide, so a second Open while loading or shown
		/// keeps the first party and slot.
		/// </summary>
		public void Open( UserBattlePartyData partyData , int slotIdx )
		{
			if( m_Step != eStep.Hide ) 
			{
				Debug.LogWarningFormat("WeaponListPlayer.Open() is failed. step:{0}" , m_Step.ToString()) ;
				return ;

			}
			m_PartyData = partyData;
			m_SupportPartyData = null;
			m_SlotIdx = slotIdx;
			Open();
		}
		/// <summary>
		/// Same as the battle-party overload but for a support party; clearing m_PartyData sends
		/// SetupAndPlayIn and the click handlers down the support-party branches.
		/// </summary>
		public void Open( UserSupportPartyData supportPartyData , int slotIdx )
		{
			if( m_Step != eStep.Hide ) 
			{
				Debug.LogWarningFormat("WeaponListPlayer.Open() is failed. step:{0}" , m_Step.ToString()) ;
				return ;

			}
			m_PartyData = null;
			m_SupportPartyData = supportPartyData;
			m_SlotIdx = slotIdx;
			Open();
		}

		/// <summary>
		/// Shared start for both overloads. It saves and replaces the back button callback, then
		/// shows the scene info and common background. It blocks input on this object until
		/// SetupAndPlayIn and sets LoadUI so the next Update starts loading.
		/// </summary>
		void Open()
		{
			m_SavedBackButtonCallBack = GameSystem.Inst.GlobalUI.GetBackButtonCallBack();
			GameSystem.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);

			this.m_SceneInfoStack = GameSystem.Inst.GlobalUI.AddSceneInfoStack(
				Global.GlobalSceneInfoWindow.eBackButtonIconType.Back,
				eSceneInfo.WeaponEquip
			);

			// 背景生成.
			GameSystem.Inst.BackGroundManager.Open(
				BackGround.UIBackGroundManager.eBackGroundOrderID.OverlayUI2,
				BackGround.UIBackGroundManager.eBackGroundID.Common,
				true
			);

			GameSystem.Inst.InputBlock.SetBlockObj(this.gameObject,true) ;
			// Drops handlers left from an earlier opening.
			OnClose = null;
			m_IsClosing = false;
			m_Step = eStep.LoadUI;
		}

		/// <summary>
		/// Valid only in Main and once per opening. It starts the UI play-out and drops the scene
		/// info and background at once. The scene is unloaded later by Update when the UI reports
		/// IsMenuEnd, and the back button is restored only after that.
		/// </summary>
		public void Close()
		{	
			if( m_Step != eStep.Main || m_IsClosing ) 
			{
				Debug.LogWarningFormat("WeaponListPlayer.Close() is failed. step:{0}" , m_Step.ToString()) ;
				return ;

			}
			m_IsClosing = true;
			if (m_UI != null)
			{
				m_UI.PlayOut();
			}
			GameSystem.Inst.GlobalUI.RemoveSceneInfoStack( this.m_SceneInfoStack );
			GameSystem.Inst.BackGroundManager.Close(BackGround.UIBackGroundManager.eBackGroundOrderID.OverlayUI2) ;
			this.OnClose.Call();

		}

		/// <summary>
		/// Only resets the step. It does not unload the child scene, restore the back button,
		/// remove the scene info or unblock input, as the Close and UnloadWait path does.
		/// </summary>
		public void ForceHide()
		{
			m_Step = eStep.Hide;
		}
		void Update()
		{
			
			switch( m_Step )
			{
			case eStep.Hide:
				break;
				
			case eStep.LoadUI:
				// Called once: the step moves on at once so the load is not restarted every frame.
				SceneLoader.Inst.AdditiveChildSceneAsync( SCENE_ID , true ) ;
				m_Step = eStep.LoadWait ;
				break ;
				
			case eStep.LoadWait:
				if( SceneLoader.Inst.IsCompleteAdditiveChildScene( SCENE_ID ) == true ) 
				{
					SceneLoader.Inst.ActivationChildScene( SCENE_ID ) ;
					m_Step = eStep.WaitBG ;
				}
				break ;
					
			// Waits until no background is loading, including the one opened in Open.
			case eStep.WaitBG :
				if(GameSystem.Inst.BackGroundManager.IsLoadingAny() == false)
				{
					m_Step = eStep.SetupAndPlayIn ;
				}
				break ;
					
			case eStep.SetupAndPlayIn:
				m_UI = UIUtility.GetMenuComponent<WeaponListUI>( SceneDefine.CHILD_SCENE_INFOS[ SCENE_ID ].m_SceneName );
				// If the component is not found yet, the step stays so the lookup is retried next
				// frame.
				if (m_UI == null)
				{
					break;
				}
				if (m_PartyData != null)
				{
					m_UI.SetupEquip(m_PartyData, m_SlotIdx);
				}
				else if (m_SupportPartyData != null)
				{
					m_UI.SetupEquip(m_SupportPartyData, m_SlotIdx);
				}
				// Subscribed after setup so that choices made in the UI reach OnClickButton.
				m_UI.OnClickButton += OnClickButton;
				m_UI.PlayIn();

				GameSystem.Inst.InputBlock.SetBlockObj(this.gameObject,false) ;
				m_Step = eStep.Main ;
				break;
					
			case eStep.Main:
				// IsMenuEnd turns true once the play-out started by Close has finished.
				if( m_UI.IsMenuEnd() == true ) 
				{
					// Reference dropped before the unload, since the component goes away with the
					// scene.
					m_UI = null;
					SceneLoader.Inst.UnloadChildSceneAsync( SCENE_ID );
					m_Step = eStep.UnloadWait ;
				}
				break ;
					
			case eStep.UnloadWait:
				if( SceneLoader.Inst.IsCompleteUnloadChildScene( SCENE_ID ) == true ) 
				{
					GameSystem.Inst.GlobalUI.SetBackButtonCallBack( this.m_SavedBackButtonCallBack ) ;
					// When a shortcut was selected, the restored callback is also run with true so
					// the previous handler reacts to the shortcut.
					if (GameSystem.Inst.GlobalUI.IsSelectedShortCut == true) 
					{
						this.m_SavedBackButtonCallBack(true) ;
						
					}
					
					m_Step = eStep.Hide ;
				}
				break ;
			}
		}
		
		// 画面上部の戻るボタン
		private void OnClickBackButton(bool isCallFromShortCut)
		{
			this.OnExit();
				
		}

		/// <summary>
		/// Handles only the Weapon choice; a Sale choice does nothing here.
		/// </summary>
		void OnClickButton()
		{
			switch (m_UI.SelectButton)
			{
				case WeaponListUI.eButton.Weapon:
					if (m_PartyData != null)
					{
						bool bPopUp = false;
						// Looks for the chosen weapon in another slot; -1 (removal) never matches.
						// E.g. with WeaponMngIDs {10, -1, 20}, slot 1 and chosen 20, slot 2
						// matches. A yes/no window then asks to move the weapon from slot 2's
						// character (name1) to slot 1's (name2).
						for (int i = 0; i < m_PartyData.WeaponMngIDs.Length; ++i)
						{
							if (m_UI.SelectedWeaponMngID != -1 && m_PartyData.WeaponMngIDs[i] == m_UI.SelectedWeaponMngID && i != m_SlotIdx)
							{
								int charaID = GameSystem.Inst.UserDataMng.GetUserCharaData(m_PartyData.CharaMngIDs[i]).Param.CharaID;
								string name1 = GameSystem.Inst.DbMng.CharaListDB.GetParam(charaID).m_Name;
								int charaID2 = GameSystem.Inst.UserDataMng.GetUserCharaData(m_PartyData.CharaMngIDs[this.m_SlotIdx]).Param.CharaID;
								string name2 = GameSystem.Inst.DbMng.CharaListDB.GetParam(charaID2).m_Name;

								GameSystem.Inst.CmnMsgWindow.Open(
									CommonMessageWindow.eType.YES_NO,
									"装備の変更",
									GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponExchange, null, name2, name1),
									string.Empty,
									OnConfirmExchange
								);

								bPopUp = true;
								break;
							}
						}
						// No other slot holds the weapon, or it is a removal: apply and close at
						// once.
						if (!bPopUp)
						{
							this.ChangeWeapon();
							GoToMenuEnd();
						}
					}
					else if (m_SupportPartyData != null)
					{
						bool bPopUp = false;
						// Same check for the support party, whose WeaponMngIDs is indexed with
						// Count.
						for (int i = 0; i < m_SupportPartyData.WeaponMngIDs.Count; ++i)
						{
							if (m_UI.SelectedWeaponMngID != -1 && m_SupportPartyData.WeaponMngIDs[i] == m_UI.SelectedWeaponMngID && i != m_SlotIdx)
							{
								int charaID = GameSystem.Inst.UserDataMng.GetUserCharaData(m_SupportPartyData.CharaMngIDs[i]).Param.CharaID;
								string name1 = GameSystem.Inst.DbMng.CharaListDB.GetParam(charaID).m_Name;
								int charaID2 = GameSystem.Inst.UserDataMng.GetUserCharaData(m_SupportPartyData.CharaMngIDs[this.m_SlotIdx]).Param.CharaID;
								string name2 = GameSystem.Inst.DbMng.CharaListDB.GetParam(charaID2).m_Name;

								GameSystem.Inst.CmnMsgWindow.Open(
									CommonMessageWindow.eType.YES_NO,
									"ぶき装備",
									GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponExchange, null, name2, name1),
									null,
									OnConfirmExchange
								);

								bPopUp = true;
								break;
							}
						}
						if (!bPopUp)
						{
							this.ChangeWeapon();
							GoToMenuEnd();
						}
					}
					break;
			}
		}

		private void OnExit()
		{
			GoToMenuEnd();
		}

		/// <summary>
		/// Only OK applies the exchange and closes; any other button leaves the list open for
		/// another choice.
		/// </summary>
		void OnConfirmExchange(int btn)
		{
			if (btn == (int)CommonMessageWindow.eBtn.OK)
			{
				this.ChangeWeapon();
				GoToMenuEnd();
			}
		}

		/// <summary>
		/// Applies m_UI's choice to the stored party and sets IsDirtyPartyEdit. For a weapon it
		/// calls the remove helper on every slot holding that ID, this slot included, then assigns
		/// the weapon to m_SlotIdx. E.g. {10, -1, 20}, slot 1 and chosen 20 calls RemovePartyWeapon
		/// for index 2, then AssignPartyWeapon(1, 20). For -1 it only removes from m_SlotIdx.
		/// </summary>
		void ChangeWeapon()
		{
			if (m_UI.SelectButton == WeaponListUI.eButton.Weapon)
			{
				if (m_PartyData != null)
				{
					if (m_UI.SelectedWeaponMngID != -1)
					{
						for (int i = 0; i < m_PartyData.WeaponMngIDs.Length; ++i)
						{
							if (m_PartyData.WeaponMngIDs[i] == m_UI.SelectedWeaponMngID)
							{
								EditUtility.RemovePartyWeapon(m_PartyData, i);
							}
						}
						EditUtility.AssignPartyWeapon(m_PartyData, m_SlotIdx, m_UI.SelectedWeaponMngID);
						GameSystem.Inst.GlobalParam.IsDirtyPartyEdit = true;
					}
					else
					{
						EditUtility.RemovePartyWeapon(m_PartyData, m_SlotIdx);
						GameSystem.Inst.GlobalParam.IsDirtyPartyEdit = true;
					}
				}
				else if (m_SupportPartyData != null)
				{
					if (m_UI.SelectedWeaponMngID != -1)
					{
						for (int i = 0; i < m_SupportPartyData.WeaponMngIDs.Count; ++i)
						{
							if (m_SupportPartyData.WeaponMngIDs[i] == m_UI.SelectedWeaponMngID)
							{
								EditUtility.RemoveSupportPartyWeapon(m_SupportPartyData, i);
							}
						}
						EditUtility.AssignSupportPartyWeapon(m_SupportPartyData, m_SlotIdx, m_UI.SelectedWeaponMngID);
						GameSystem.Inst.GlobalParam.IsDirtyPartyEdit = true;
					}
					else
					{
						EditUtility.RemoveSupportPartyWeapon(m_SupportPartyData, m_SlotIdx);
						GameSystem.Inst.GlobalParam.IsDirtyPartyEdit = true;
					}
				}
			}
		}

		/// <summary>
		/// Every apply and exit path closes through here, so Close's Main-only guard covers them
		/// all.
		/// </summary>
		private void GoToMenuEnd()
		{
			this.Close() ;
		}
	}
}
