/*
 * Shows a weapon recipe for confirmation: the weapon's level-1 stats, skill, cost, owned count,
 * materials and gold price. It decides whether the weapon can be made. Setup and Destroy load and
 * release the mix effect and its sound cue sheet, while Open(recipeID) stores the recipe and calls
 * Refresh. The execute button asks for a yes/no answer, or lists why the weapon cannot be made,
 * and a yes raises OnClickExecute. The caller then runs StartEffect, and LateUpdate steps through
 * the material move, the final effect and a result window, after which OnFinish refreshes the view
 * and turns input back on.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Star.UI.BackGround;

/// <summary>
/// 武器をつくる確認ウインドウ.
/// </summary>
namespace Star.UI.Shop
{
	public class ShopWeaponCreateConfirmGroup
		: UIGroup
	{
		public event Action OnCancel;

		public event Action OnClickExecute;

		/// <summary>
		/// The recipe shown; Refresh and StartEffect both look it up again by this ID.
		/// </summary>
		int m_RecipeID = -1;

		[SerializeField]
		Text m_NameText = null;

		[SerializeField]
		ClassIcon m_ClassIcon = null;

		[SerializeField]
		Text m_ClassText = null;

		[SerializeField]
		RareStar m_Rare = null;

		[SerializeField]
		WeaponIcon m_WeaponIcon = null;

		[SerializeField]
		Text m_CostText = null;

		[SerializeField]
		Text m_HaveNumText = null;

		[SerializeField]
		RecipeMaterials m_RecipeMaterials = null;

		[SerializeField]
		WeaponMaterialIcon[] m_UseMaterialIcons = null;

		[SerializeField]
		Text m_AtkText = null;

		[SerializeField]
		Text m_MgcText = null;

		[SerializeField]
		Text m_DefText = null;

		[SerializeField]
		Text m_MDefText = null;

		[SerializeField]
		SkillInfo m_SkillInfo = null;

		[SerializeField]
		Text m_GoldAmount = null;

		[SerializeField]
		CustomButton m_ExecButton = null;

		/// <summary>
		/// These three flags are set by each Refresh, and IsEnableCreate and the error message both
		/// read them.
		/// </summary>
		bool m_IsShortOfGold = false;
		bool m_IsShortOfMaterial = false;
		bool m_IsLimitWeapon = false;

		[SerializeField]
		MixWpnCreateEffectScene m_MixEffectScene = null;
		
		/// <summary>
		/// The value passed to MoveTo grows by this much per recipe slot index: slot 0 gets 0 and
		/// slot 3 gets 0.3.
		/// </summary>
		const float MOVESPAN = 0.1f;

		enum eEffectStep
		{
			None = 0,
			WaitPrepare,
			Move,
			FinalEffect,
			WaitFinalEffect
		}
		/// <summary>
		/// Steps for LateUpdate. None does nothing, and StartEffect sets Move.
		/// </summary>
		eEffectStep m_Step = eEffectStep.None;

		/// <summary>
		/// Setup and Destroy pair up: one loads the Mix cue sheet and prepares the effect scene,
		/// and the other destroys the scene and unloads the cue sheet.
		/// </summary>
		public void Setup()
		{
			m_RecipeMaterials.Setup();

			m_MixEffectScene.Prepare( 1 );

			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.LoadCueSheet( eSoundCueSheetDB.Mix );
		}
		public void Destroy()
		{
			m_MixEffectScene.Destroy();

			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.UnloadCueSheet( eSoundCueSheetDB.Mix );
		}

		public void Open(int recipeID)
		{
			m_RecipeID = recipeID;
			Refresh();
			this.Open();	// 即開く.
		}

		private void Refresh()
		{
			m_RecipeMaterials.SetEnableRenderItemIcon( true );

			WeaponRecipeListDB_Param  recipeData = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponRecipeListDB.GetParamWithRecipeID(m_RecipeID);
			WeaponListDB_Param weaponListData = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam(recipeData.m_WeaponID);

			int skillMaxLv = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillExpDB.GetMaxLv(weaponListData.m_SkillExpTableID);
			int skillNextExp = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillExpDB.GetNextExp(1, weaponListData.m_SkillExpTableID);

			////String型に変換して値を済める
			m_NameText.text = weaponListData.m_WeaponName;
			m_ClassIcon.Apply((eClassType)weaponListData.m_ClassType);
			// The class name is looked up at an offset of m_ClassType from WeaponEquipClass_Char
			// and is then inserted into the WeaponEquipClass text.
			m_ClassText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.WeaponEquipClass, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.WeaponEquipClass_Char + weaponListData.m_ClassType));
			m_Rare.Apply((eRare)weaponListData.m_Rare);
			m_WeaponIcon.Apply(weaponListData.m_ID);
			m_SkillInfo.Apply(SkillIcon.eSkillDBType.Weapon, weaponListData.m_SkillID,eElementType.None, 1, skillMaxLv, skillNextExp);
			m_CostText.text = weaponListData.m_Cost.ToString();
			m_HaveNumText.text = EditUtility.CalcWeaponNum( weaponListData.m_ID ).ToString();
			m_RecipeMaterials.Apply(recipeData.m_ItemIDs, recipeData.m_ItemNums);
			// Each stat is computed for level 1 and padded on the left to 6 characters, so 120
			// shows as "   120".
			m_AtkText.text = EditUtility.CalcParamCorrectLv( weaponListData.m_InitAtk, weaponListData.m_MaxAtk, 1, weaponListData.m_LimitLv, 1 ).ToString().PadLeft( 6 );
			m_MgcText.text = EditUtility.CalcParamCorrectLv( weaponListData.m_InitMgc, weaponListData.m_MaxMgc, 1, weaponListData.m_LimitLv, 1 ).ToString().PadLeft( 6 );
			m_DefText.text = EditUtility.CalcParamCorrectLv( weaponListData.m_InitDef, weaponListData.m_MaxDef, 1, weaponListData.m_LimitLv, 1 ).ToString().PadLeft( 6 );
			m_MDefText.text = EditUtility.CalcParamCorrectLv( weaponListData.m_InitMDef, weaponListData.m_MaxMDef, 1, weaponListData.m_LimitLv, 1 ).ToString().PadLeft( 6 );


			m_IsShortOfGold = false;
			m_IsShortOfMaterial = false;
			m_IsLimitWeapon = false;

			// Making a weapon is blocked once the number of owned weapons reaches or passes the
			// user's weapon limit.
			if( SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserWeaponDatas.Count >= SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.WeaponLimit )
			{
				m_IsLimitWeapon = true;
			}
			// 素材アイテム
			for(int i=0;i< recipeData.m_ItemIDs.Length;i++)
			{
				if( recipeData.m_ItemIDs[i] == -1)
				{
					continue;
				}
				
				// The icons are reset to their start position and hidden here. StartEffect shows
				// them and moves them only once creation begins.
				m_UseMaterialIcons[i].gameObject.SetActive( false );
				m_UseMaterialIcons[i].SetStartPosition();
				m_UseMaterialIcons[i].Apply(recipeData.m_ItemIDs[i]);
				m_UseMaterialIcons[i].SetEnableRender( false );

				// A shortfall in any single material is enough to block creation.
				if( SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(recipeData.m_ItemIDs[i]) < recipeData.m_ItemNums[i] )
				{
					m_IsShortOfMaterial = true;
				}
			}

			//入手ゴールドが足らない場合は不足を表示に変更する処理
			if( SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.IsShortOfGold(recipeData.m_Amount)  )
			{
				StringBuilder amount = new StringBuilder();
				amount.Append(recipeData.m_Amount);
				m_GoldAmount.text = UIUtility.GetNotEnoughString( amount ).ToString();
				m_IsShortOfGold = true;
			}
			else
			{
				m_GoldAmount.text = UIUtility.GoldValueToString( recipeData.m_Amount, true );
			}
			
			// The button state comes from the three flags just set, so it reflects the player's
			// counts at the time of this Refresh.
			m_ExecButton.Interactable = IsEnableCreate();
		}

		/// <summary>
		/// 制作可能か?.
		/// </summary>
		/// <returns>ボタンを有効にする場合はtrue.</returns>
		private bool IsEnableCreate()
		{
			return !m_IsShortOfGold && !m_IsShortOfMaterial && !m_IsLimitWeapon;
		}

		/// <summary>
		/// When creation is blocked, each reason that applies is joined on its own line; being
		/// short of gold and at the weapon limit gives two lines.
		/// </summary>
		public void OnClickExecuteButtonCallBack()
		{
			if (IsEnableCreate())
			{
				SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(
						CommonMessageWindow.eType.YES_NO,
						SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponCreateTitle),
						SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponCreate),
						null,
						OnConfirmExec);
			}
			else
			{
				StringBuilder strTx = new StringBuilder();
				if (m_IsShortOfGold)
				{
					strTx.Append(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponCreateShortOfGold));
				}
				if (m_IsShortOfMaterial)
				{
					if( strTx.Length > 0)
					{
						strTx.Append("\n");
					}
					strTx.Append(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponCreateShortOfMaterial));
				}
				if (m_IsLimitWeapon)
				{
					if (strTx.Length > 0)
					{
						strTx.Append("\n");
					}
					strTx.Append(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponCreateLimitWeapon));
				}
				SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(
						CommonMessageWindow.eType.OK,
						SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponCreateTitle),
						SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponCreateDisable),
						strTx.ToString(),
						null);
			}
		}

		public void OnConfirmExec( int btn )
		{
			// Only button index 0 of the YES_NO window raises OnClickExecute. Any other index does
			// nothing.
			if (btn == 0)
			{
				Action tmpOnClickExecute = OnClickExecute;
				Action_Ext.Call(tmpOnClickExecute);
			}
		}

		/// <summary>
		/// Input stays off from here until OnFinish. The recipe's own item icons are hidden, and
		/// the per-slot icons are shown and moved.
		/// </summary>
		public void StartEffect()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request(eSoundCueSheetDB.Voice_Original_005, "voice_212" );
			SetEnableInput(false);
			m_RecipeMaterials.SetEnableRenderItemIcon( false );
			WeaponRecipeListDB_Param recipeData = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponRecipeListDB.GetParamWithRecipeID(m_RecipeID);
			// 素材アイテム
			int[] itemIdAry = recipeData.m_ItemIDs;
			// Counts the filled slots so the next loop can stop after the last one. For IDs {5,
			// -1, 7, -1} the count is 2: slots 0 and 2 are moved, then the loop breaks.
			int itemIdCnt = 0;
			for(int i=0;i< itemIdAry.Length;i++)
			{
				if( itemIdAry[i] != -1)
				{
					itemIdCnt++;
				}
			}
			for(int i=0;i< itemIdAry.Length;i++)
			{
				if( itemIdAry[i] == -1)
				{
					continue;
				}
				
				m_UseMaterialIcons[i].SetStartPosition();
				m_UseMaterialIcons[i].Apply(itemIdAry[i]);
				m_UseMaterialIcons[i].SetEnableRender( true );
				m_UseMaterialIcons[i].MoveTo( i * MOVESPAN );

				itemIdCnt--;
				if( itemIdCnt <= 0 )
				{
					break;
				}
			}
			m_Step = eEffectStep.Move;
		}

		/// <summary>
		/// Each step is checked once per frame after the base LateUpdate.
		/// </summary>
		public override void LateUpdate()
		{
			base.LateUpdate();
			switch( m_Step )
			{
				case eEffectStep.WaitPrepare:
					if( m_MixEffectScene.IsCompletePrepare() )
					{
						m_Step = eEffectStep.Move;
					}
					break;
				case eEffectStep.Move:
				{
					bool bEnd = true;
					// All icons are checked, including those for empty slots, and Move ends only
					// when none of them is playing.
					for(int i=0;i< m_UseMaterialIcons.Length;i++)
					{
						if( m_UseMaterialIcons[i].IsPlaying )
						{
							bEnd = false;
							break;
						}
					}
					
					if( bEnd )
					{
						m_Step = eEffectStep.FinalEffect;
					}
					break;
				}
				// This step lasts one frame. It plays the sound effect and the mix effect, then
				// moves straight on to waiting.
				case eEffectStep.FinalEffect:
					SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE( eSoundSeListDB.MIX_WEAPON, 1.0f, 0, -1, -1 );
					m_MixEffectScene.Play();

					m_Step = eEffectStep.WaitFinalEffect;
					break;
				
				case eEffectStep.WaitFinalEffect:
					if( m_MixEffectScene.IsCompletePlay() )
					{
						SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow.Open(
							CommonMessageWindow.eType.OK,
							SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponCreateTitle),
							SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.WeaponCreateResult),
							null,
							(btn)=>
							{
								this.OnFinish();
							});

						// Moving back to None means the result window opens only once, and
						// OnFinish runs when it is dismissed.
						m_Step = eEffectStep.None;
					}
					break;
			}
		}

		/// <summary>
		/// Refresh recomputes the owned counts and flags after creation, so the view and the
		/// execute button match the new totals.
		/// </summary>
		void OnFinish()
		{
			Refresh();
			SetEnableInput(true);
		}
	}
}
