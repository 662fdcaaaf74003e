/*
 * Handles the battle's menu-driven input and its teardown. Together-attack callbacks move
 * m_InputData through start, decide and cancel. On decide, the chosen join order is stored in the
 * order's together data. OpenTogetherAttackMenu either shows the selection UI, or plays the skip
 * cut-in and decides at once with the default order when skipping is set or m_IsAutoTogetherAttack
 * is on. OpenMasterMenu fills master-skill targets and bench status from the parties before
 * showing the member-change UI, and CloseMasterMenu can restore command input. Retire and retry
 * answers become main steps through SetMainStep, and Update_Destroy advances m_DestroyStep stage
 * by stage across calls while returning eMode.Destroy.
 */
using System.Collections.Generic;

using UnityEngine;

using Star.UI;
using Star.UI.Battle;

namespace Star
{
	/// <summary>
	/// バトルシステム.
	/// </summary>
	public partial class BattleSystem : MonoBehaviour
	{
		private void OnClickTogetherButton()
		{
			// Members able to join the together attack, in default order. When this is null or
			// empty the attack can't start, so a notice is shown and command input is restarted
			// instead.
			List<BattleDefine.eJoinMember> joins = this.m_Order.CalcTogetherAttackDefaultOrders();
			if (joins != null && joins.Count > 0)
			{
				this.m_InputData.InputTogetherAttack_Start();
			}
			else
			{
				this.m_BattleUI.GetBattleMessage().SetMessage( GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.BattleNoticeCantTogetherAttack), false );
				this.m_BattleUI.StartCommandInput();
			}

			//---------------------------------------------------------
			// チュートリアル進行制御.

			BattleTutorial.eSeq seq = this.m_Tutorial.GetSeq();
			// Only during this tutorial step, the tutorial message is cleared, the together
			// button's canvas is detached for render order and the tutorial moves on. This runs
			// whether or not the attack could start.
			if (seq == BattleTutorial.eSeq._12_WAVE_IDX_1_UNIQUE_SKILL )
			{
				TogetherButton button = this.m_BattleUI.GetTogetherButton();
				TutorialMessage tutorialMessage = GameSystem.Inst.TutorialMessage;

				tutorialMessage.Clear();
				UIUtility.DetachCanvasForChangeRenderOrder( button.gameObject, true );

				this.m_Tutorial.ApplyNextSeq();
			}
		}
		private void OnDecideTogetherMember( BattleDefine.eJoinMember join )
		{
		}
		/// <summary>
		/// Commits the together attack: markers are hidden, input is marked decided, and the
		/// together data is made available with the given join order. The skip path in
		/// OpenTogetherAttackMenu also calls this, passing the default order.
		/// </summary>
		private void OnDecideTogether( List<BattleDefine.eJoinMember> joins )
		{
			this.m_BattleUI.SetTargetMarkerAllEnableRender( false );

			this.m_InputData.InputTogetherAttack_Decide();
			this.m_Order.GetTogetherData().SetAvailable( true );
			this.m_Order.GetTogetherData().SetJoinOrder( joins );
		}
		private void OnCancelTogether()
		{
			this.m_BattleUI.SetTargetMarkerAllEnableRender( false );
			// Returns the background to white over the same wait time OpenTogetherAttackMenu uses
			// to tint it.
			this.m_BattleBG.ChangeColorFromCurrent( Color.white, AFTER_ORDER_SLIDE_WAIT_TIME );
			
			this.m_InputData.InputTogetherAttack_Cancel();
		}

		/// <summary>
		/// メンバーチェンジメニューを開く.
		/// </summary>
		private void OpenMasterMenu()
		{
			// マスターズオーブUI情報更新.
			this.m_BattleUI.GetMemberChange().SetMasterOrb( this.m_MasterOrbData, this.BSD.MstSkillFlg );
			
			// The outer loop walks both party indices, 0 and 1, with the player compared as
			// ePartyType.Player. The inner loop walks join slots 0 to 2, and every such slot gets
			// a master-skill target entry.
			for( int i = 0; i < 2; ++i )
			{
				for( int j = 0; j < 3; ++j )
				{
					BattleDefine.eJoinMember join = (BattleDefine.eJoinMember)j;
					

					CharacterHandler chara = this.m_Parties[i].GetMember(join);
					if(chara != null)
					{	
						bool isAliveChara = !chara.CharaBattle.Param.IsDead();
						if( i == (int)BattleDefine.ePartyType.Player )
						{
							// Player targets are identified by CharaID and the other party's by
							// resource ID. Empty slots get -1 and are marked not alive.
							this.m_BattleUI.SetMasterSkillTarget((BattleDefine.ePartyType)i, join, (int)chara.CharaID, isAliveChara);
						}else{
							this.m_BattleUI.SetMasterSkillTarget((BattleDefine.ePartyType)i, join, (int)chara.CharaResource.ResourceID, isAliveChara);
						}	
					}else{
						this.m_BattleUI.SetMasterSkillTarget((BattleDefine.ePartyType)i, join, -1, false);
					}
				}
			}
			
			// モーションに使う情報更新.
			CharacterHandler owner = this.m_Order.GetFrameOwnerAt(0);

			// メンバーチェンジ情報更新.
			for (int i = 0; i < 2; ++i )
			{
				// Join slots 3 and 4 are the bench: i=0 gives slot 3 and i=1 gives slot 4. A bench
				// entry is shown only when its member exists and is alive, and is hidden
				// otherwise.
				BattleDefine.eJoinMember join = (BattleDefine.eJoinMember)(3 + i);
				CharacterHandler chara = this.PlayerParty.GetMember(join);
				BenchStatus bench = this.m_BattleUI.GetBenchStatus(join);

				if( chara != null && chara.CharaBattle.Param.IsDead() == false ){
					bench.SetEnableRender( true );

					// Tells whether the current frame owner (first in the order) has the Isolation
					// abnormal state. It is passed to the bench setup together with whether a
					// member change already ran and whether the owner is a friend character.
					bool isAbnormalAboutDaunt = owner.CharaBattle.Param.IsEnableStateAbnormal(eStateAbnormal.Isolation);
					
					bench.SetupForOpenMemberChange(
						chara.CharaID,chara.CharaParam.Lv,chara.CharaParam.MaxLv,
						chara.CharaBattle.Param.GetHp(), chara.CharaBattle.Param.FixedMaxHp(),
						chara.CharaParam.ElementType,
						chara.CharaBattle.Param.GetMemberChangeRecast(), chara.CharaBattle.Param.GetMemberChangeRecastMax(),
						chara.GetNickName(), owner.GetNickName(), isAbnormalAboutDaunt, this.m_ExecutedMemberChange, owner.IsFriendChara
					);
				}else{
					bench.SetEnableRender( false );
				}
			}

			// ターンオーナーマーカー非表示.
			this.SetTurnOwnerMarker( false );
			
			// ターゲットマーカ非表示.
			this.m_BattleUI.SetTargetMarkerAllEnableRender( false );
			// マスター、メンバーチェンジメニューを開く.
			this.m_BattleUI.OpenMemberChange();
		}

		/// <summary>
		/// メンバーチェンジメニューを閉じる.
		/// </summary>
		/// <param name="isReturnToInputCommand">コマンド入力画面に戻るか.</param>
		private void CloseMasterMenu( bool isReturnToInputCommand = true )
		{
			// With isReturnToInputCommand false, only the member-change UI is closed and markers
			// and command input are left untouched.
			this.m_BattleUI.CloseMemberChange();
			if (isReturnToInputCommand)
			{
				this.SetTurnOwnerMarker( true );
				
				// The selected command is read before Reset. A value of -1 (nothing selected)
				// falls back to the first button, index 0.
				int index = this.m_InputData.SelectCommandIndex;
				if (index == -1)
				{
					index = 0;
				}

				this.m_InputData.Reset();
				this.m_BattleUI.StartCommandInput();
				// The friend button accepts input only while FrdUsed is false.
				this.m_BattleUI.GetFriendButton().SetEnableInput( this.BSD.FrdUsed == false );
				this.m_BattleUI.StartCommandInput();
				this.m_BattleUI.SetCommandButtonSelecting(index);

				this.SelectCommandButton( index, true );
				this.SetTurnOwnerMarker( true );
				this.m_BattleUI.AppearOwnerImage();
			}
		}
		
		/// <summary>
		/// 「すべて素早さ順」メニュー表示開始.
		/// </summary>
		private void OpenTogetherAttackMenu()
		{
			this.SetTurnOwnerMarker( false );

			// Without a frame owner the menu isn't opened and the turn marker stays hidden.
			CharacterHandler owner = this.m_Order.GetFrameOwnerAt(0);
			if( owner == null ){
				return;
			}
			// ターゲット設定を「すべて素早さ順」用に最適化.
			BattleCommandParser.OptimizeTargetIndex(owner, eSkillTargetType.TgtSingle );

			this.m_BattleUI.SetTargetMarkerAllEnableRender( false );
			this.UpdateTargetMarker( BattleDefine.eJoinMember.None, true );

			// 参加メンバー決定.
			List<BattleDefine.eJoinMember>	defaultOrderMembers	= this.m_Order.CalcTogetherAttackDefaultOrders();
			// With no eligible members nothing is shown, and the background tint below is not
			// applied.
			if( defaultOrderMembers.Count <= 0 ){
				return;
			}

			List<CharacterHandler>			members				= this.PlayerParty.GetMembers( defaultOrderMembers );

			// Four parallel arrays, where index i describes members[i], are what both together UIs
			// take.
			int[]							memberIDs			= new int[members.Count];
			eElementType[]					eleTypes			= new eElementType[members.Count];
			BattleDefine.eJoinMember[]		joins				= new BattleDefine.eJoinMember[members.Count];
			int[]							uniqueSkillSkillIDs	= new int[members.Count];

			for( int i = 0; i < members.Count; i++ ){
				memberIDs[i] = members[i].CharaID;
				eleTypes[i] = members[i].CharaParam.ElementType;
				joins[i] = members[i].CharaBattle.Join;
				uniqueSkillSkillIDs[i] = members[i].CharaBattle.GetUniqueSkillCommandData().SkillID;
			}
			
			// The auto flag is used once. It is cleared here, so the next open shows manual
			// selection again unless the skip option is set.
			if( this.m_Option.GetIsSkipTogetherAttackInput() || this.m_IsAutoTogetherAttack ){
				// 「すべて素早さ順」のカットインスキップの場合.
				// 「すべて素早さ順」の演出を行う.
				this.m_IsAutoTogetherAttack = false;
				this.m_BattleUI.OpenTogetherCutInSkipSelect( memberIDs,eleTypes,joins,uniqueSkillSkillIDs,defaultOrderMembers );
				this.OnDecideTogether( defaultOrderMembers );
			}else{
				// Manual selection: the gauge value is passed truncated to int.
				this.m_BattleUI.OpenTogetherSelect(
					memberIDs,
					eleTypes,
					joins,
					uniqueSkillSkillIDs,
					(int)this.m_Order.GetGauge().GetValue()
				);
			}
			
			this.m_BattleBG.ChangeColorFromCurrent( BattleDefine.BG_COLOR_UNIQUESKILL, AFTER_ORDER_SLIDE_WAIT_TIME );
		}


		/// <summary>
		/// 「自動操作」切り替えボタンを押したとき.
		/// </summary>
		private void OnClickAutoButton()
		{
			this.ToggleAuto();
		}
		/// <summary>
		/// On a single-touch trigger outside the auto button, auto is turned off, but only while it
		/// is on.
		/// </summary>
		private void UpdateTouchCancleAuto()
		{
			Vector2 touchPos;
			if( InputTouch.Inst.DetectTriggerOfSingleTouch( out touchPos, 0 ) )
			{
				if(UIUtility.CheckPointerOverTarget( touchPos , this.m_BattleUI.GetAutoButton().gameObject) == false 
					&& this.m_Option.GetIsAuto() == true )
				{
					//オート解除.
					this.ToggleAuto();
				}
			}
		}
		private void ToggleAuto()
		{
			// The toggle is applied first and then overridden. During any tutorial step other than
			// None, auto is forced off, so the UI flag shows the final value.
			this.m_Option.ToggleAuto();
			
			if( this.m_Tutorial.IsSeq(BattleTutorial.eSeq.None) == false ){
				this.m_Option.SetIsAuto( false );
			}
			
			this.m_BattleUI.SetAutoFlag( this.m_Option.GetIsAuto() );
		}


		/// <summary>
		/// 「メニュー閉じる」を開いたときのコールバック.
		/// </summary>
		private void OnClickMenuButton()
		{
			// 対象選択がされないようにする.

			this.IsEnableTouchChangeTarget = false;

			// メニューを開く.

			this.m_BattleUI.OpenBattleMenuWindow();
		}

		/// <summary>
		/// Undoes OnClickMenuButton's block on target touches and refreshes the friend button's
		/// input state from FrdUsed.
		/// </summary>
		private void OnCancelBattleMenuWindow()
		{
			// 対象選択が可能になるようにする.

			this.IsEnableTouchChangeTarget = true;

			this.m_BattleUI.GetFriendButton().SetEnableInput( this.BSD.FrdUsed == false );
		}

		/// <summary>
		/// 「戦闘から逃げる」を押したときのコールバック.
		/// </summary>
		private void OnClickRetireButton()
		{
			GameSystem gameSys = GameSystem.Inst;
			gameSys.CmnMsgWindow.Open( CommonMessageWindow.eType.YES_NO, 
				eText_MessageDB.BattleRetireTitle, 
				eText_MessageDB.BattleRetire, 
				this.OnClosedWindow_BattleRetire 
			);
		}

		private void OnClosedWindow_BattleRetire( int answer )
		{
			// Answer 0 starts the retire step. Otherwise, if the retire came directly
			// (IsExectuteRetireFromDirect), the menu-cancel callback runs and the flag is cleared;
			// if not, the battle menu is reopened.
			if( answer == 0 )
			{
				// 「はい」.
				this.SetMainStep( eMainStep.Retire );
			}else{
				if(this.m_BattleUI.IsExectuteRetireFromDirect == true){
					this.m_BattleUI.OnCancelBattleMenuWindowCallBack();
					this.m_BattleUI.IsExectuteRetireFromDirect = false;
				}else{
					this.m_BattleUI.OpenBattleMenuWindow();
				}
			}
		}
		
		/// <summary>
		/// バトルコンティニューUIを開く.
		/// </summary>
		private void OpenRetryWindow()
		{	
			// The continue cost is read from the define DB, cast to int and inserted into the
			// retry message.
			int ContinueAmount = (int)GameSystem.Inst.DbMng.StarDefineDB.GetValue( eStarDefineDB.BattleContinueAmount );
			GameSystem.Inst.CmnMsgWindow.Open( CommonMessageWindow.eType.YES_NO, GameSystem.Inst.DbMng.GetTextMessage(
			eText_MessageDB.BattleRetryTitle), GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.BattleRetry, ContinueAmount),
			null,this.OnClosedWindow_BattleRetry );

		}

		/// <summary>
		/// バトルコンティニューのYES/NOのコールバック.
		/// </summary>
		/// <param name="answer"></param>
		private void OnClosedWindow_BattleRetry( int answer )
		{
			if( answer == 0 )
			{
				// 「はい」.
				this.SetMainStep( eMainStep.RetryRequest );
			}else{
				// 「いいえ」.
				this.SetMainStep( eMainStep.RetryCancel );
			}
		}

		//================================================================
		// モード[Destroy]

		private void SetDestroyStep( eDestroyStep step )
		{
			this.m_DestroyStep = step;
		}

		/// <summary>
		/// Each case does one stage and sets the next. Waiting stages break without advancing, so
		/// teardown spans several calls until End, which has no case and does nothing.
		/// </summary>
		private eMode Update_Destroy()
		{	
			switch( this.m_DestroyStep )
			{
				case eDestroyStep.First:
				{
					// Global and scaler time scales are reset to 1 first. UI-only destruction
					// skips the save and the fade wait and goes straight to UI removal and then
					// the unused-asset unload.
					Time.timeScale = 1.0f;
					this.TimeScaler.SetBaseTimeScale( 1.0f );
					
					if(this.m_IsDestroyOnlyUI == true){
						this.SetDestroyStep(eDestroyStep.DestroyOnlyUI_0);
					}else{
						LocalSaveData.Inst.Save();
						this.SetDestroyStep( eDestroyStep.Destroy_0 );
					}
				}
				break;
				
				case eDestroyStep.DestroyOnlyUI_0:
				{
					// On the UI-only path, parties, background and resources are not destroyed
					// here; the next step is the unused-asset unload.
					if( this.m_BattleUI != null ){
						this.m_BattleUI.Destroy();
						Object.Destroy( this.m_BattleUI.gameObject );
						this.m_BattleUI = null;
					}
					
					this.SetDestroyStep(eDestroyStep.UnloadUnusedAssets);
				}
				break;
				
				case eDestroyStep.Destroy_0:
				{
					// フェードアウト待ち.
					if(GameSystem.Inst.FadeMng.IsComplete() == false){
						break;
					}
					
					// Destroy_1 only passes on to Destroy_2 on the next call, which leaves one
					// frame between destroying the UI object and the rest of teardown.
					if( this.m_BattleUI == null ){
						this.SetDestroyStep( eDestroyStep.Destroy_2 );
					}else{
						this.m_BattleUI.Destroy();
						Object.Destroy( this.m_BattleUI.gameObject );
						this.m_BattleUI = null;
						
						this.SetDestroyStep( eDestroyStep.Destroy_1 );
					}
				}
				break;
				
				case eDestroyStep.Destroy_1:
				{
					this.SetDestroyStep( eDestroyStep.Destroy_2 );
				}
				break;
				
				case eDestroyStep.Destroy_2:
				{
					this.m_FriendCutIn.Destroy();
					
					if( this.m_SkillActionPlayer != null )
					{
						this.m_SkillActionPlayer.Destroy();
						GameObject_Ext.RemoveComponent<SkillActionPlayer>( this.gameObject );
						this.m_SkillActionPlayer = null;
					}
					
					if( this.m_BattleBG != null )
					{
						Object.Destroy( this.m_BattleBG.gameObject );
						this.m_BattleBG = null;
					}
					
					if( this.m_BgResourceObjHndl != null )
					{
						// This only starts the background unload. Destroy_3 keeps calling
						// m_BgLoader.Update until IsCompleteUnloadAll reports it done.
						this.m_BgLoader.UnloadAll(false);this.m_BgResourceObjHndl = null;
					}

					// ドロップオブジェクト関連破棄
					this.m_DropObjectManager.Destroy();

					this.PlayerParty.Destroy();
					this.EnemyParty.Destroy();

					this.m_CharaHndlForGameOver = null;

					GameSystem.Inst.CharaResMng.UnloadAll(false);
					
					this.SetDestroyStep( eDestroyStep.Destroy_3 );
				}
				break;
				
				case eDestroyStep.Destroy_3:
				{
					// Both the background loader and the character resource manager must finish
					// unloading before effects and the battle and unique-skill cue sheets are
					// unloaded.
					this.m_BgLoader.Update();
					if( this.m_BgLoader.IsCompleteUnloadAll() == false )	{ break; }

					if( GameSystem.Inst.CharaResMng.IsCompleteUnloadAll() == false )		{ break; }

					GameSystem.Inst.EffectMng.UnloadEffectAll( new string[]{ "btl_always" } );

					GameSystem.Inst.SoundMng.UnloadCueSheet( eSoundCueSheetDB.Battle );

					GameSystem.Inst.SoundMng.UnloadCueSheet( eSoundCueSheetDB.BGM_uniqueSkill );
					
					this.SetDestroyStep( eDestroyStep.UnloadUnusedAssets );
				}
				break;
				
				case eDestroyStep.UnloadUnusedAssets:
				{
					GameSystem.Inst.RequesetUnloadUnusedAssets( true );

					this.SetDestroyStep( eDestroyStep.UnloadUnusedAssets_Wait );
				}
				break;
				
				case eDestroyStep.UnloadUnusedAssets_Wait:
				{
					// The step stays here until the unload requested in UnloadUnusedAssets
					// completes.
					if( GameSystem.Inst.IsCompleteUnloadUnusedAssets() == false ) { break; }
					
					this.SetDestroyStep( eDestroyStep.End );
				}
				break;
			}
			
			return eMode.Destroy;
		}

		//================================================================
		// メインステップ

		private void SetMainStep( eMainStep step )
		{
			// Besides storing the step, entering First or TurnPreEnd runs setup; any other step is
			// only stored.
			this.m_MainStep = step;
			
			switch( this.m_MainStep )
			{
				case eMainStep.First:
				{	
					SoundCueSheetDB_Param param = GameSystem.Inst.DbMng.SoundCueSheetDB.GetParam( eSoundCueSheetDB.BGM );
					
					// Entering First resumes BGM only when the battle BGM cue isn't already
					// playing, and closes the loading overlay if it is shown.
					if(GameSystem.Inst.SoundMng.IsPlayingBGM( param.m_CueSheet, this.m_BgmCueName ) == false){
						// BGMが流れていなかったら.
						GameSystem.Inst.SoundMng.ResumeBGM();
					}		
					if(GameSystem.Inst.LoadingUI.IsOverlay() == true){
						GameSystem.Inst.LoadingUI.Close();
					}
				}
				break;

				case eMainStep.TurnPreEnd:
				{
					// The TurnPreEnd substep counter restarts at 0 each time this step is entered.
					this.m_TurnPreEndStep = 0;
				}
				break;
			}
		}
	}
}
