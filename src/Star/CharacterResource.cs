/*
 * Loads the assets one character needs (body model, weapon model, voice cue sheet, animation
 * clips, facial animation and battle shadow) and hands them to the owning CharacterHandler. Setup
 * stores the owner, type and ID, and Prepare starts the first loads; the caller must then call
 * Update each frame until IsDonePrepare is true. UpdatePrepare runs in two stages: when the models
 * and voice finish, it runs their post steps and starts the animation, facial and shadow loads;
 * when those finish, it runs their post steps and moves to Done. Destroy releases each handle
 * still held. CharacterResourceManager wraps one ABResourceLoader with 64 load slots and one
 * resident path.
 */
using System.Collections.Generic;
using Galvitia;

namespace Star
{
    /// <summary>
    /// キャラリソースクラス.
    /// </summary>
    public class CharacterResource
    {	
	
		//-------------------------------------------------------------
		// 列挙型、定数定義、構造体定義.
		//-------------------------------------------------------------

    	/// <summary>
    	/// 処理ステップ定義.
    	/// </summary>
		private enum ePrepareStep
		{
			/// <summary>
			/// The state before Prepare. IsDonePrepare is true only at Done, so a resource that was
			/// never prepared reads as not done.
			/// </summary>
			None = -1,

			Step_0 = 0,
			Step_1 = 1,
			Step_2 = 2,	// 未使用

			/// <summary>
			/// Done is set together with m_IsPreparing = false, so Update stops calling
			/// UpdatePrepare and the post steps run once.
			/// </summary>
			Done,

			Num
		}

		/// <summary>
		/// 読み込みフラグ定義.
		/// </summary>
		private enum ePrepareFlg
		{
			None = -1,	// 値指定無し.

			/// <summary>
			/// Each value indexes m_NeedPrepareFlgs, from CharaModel = 0 to Shadow = 5. Num (6)
			/// sizes the array in Prepare.
			/// </summary>
			CharaModel,		// 3Dモデル.
			WeaponModel,	// 3Dモデル.
			Voice,			// ボイス.
			Animation,		// モーション.
			Facial,			// 表情.
			Shadow,			// 影モデル.

			Num
		}

		//-------------------------------------------------------------
		// メンバ変数.
		//-------------------------------------------------------------

    	#region フィールド

    	/// <summary>
    	/// キャラハンドル.
    	/// </summary>
    	private CharacterHandler m_Owner = null;

		/// <summary>
		/// 3Dモデルハンドル.
		/// </summary>
		private ABResourceObjectHandler m_CharaModelHndl = null;

		/// <summary>
		/// 武器の3Dモデルハンドル.
		/// </summary>
		private ABResourceObjectHandler m_WeaponModelHndl = null;

		/// <summary>
		/// アニメのハンドルラッパー
		/// </summary>
		private Dictionary<string, CharaAnimResourceHndlWrapper>[] m_AnimResHndlWrappers = null;

		/// <summary>
		/// 表情のアニメのハンドル.
		/// </summary>
		private ABResourceObjectHandler m_FacialHndl = null;

		/// <summary>
		/// 影モデルのハンドル.
		/// </summary>
		private ABResourceObjectHandler m_ShadowHndl = null;

    	#endregion

    	#region プロパティ

    	/// <summary>
    	/// リソースID.
    	/// </summary>
    	private int m_ResourceID = -1;

    	/// <summary>
    	/// リソースタイプ.
    	/// </summary>
    	private eCharaResourceType m_ResourceType = eCharaResourceType.None;
    	/// <summary>
    	/// Set only by Setup, and used to tell Player resources (split head/body model, facial
    	/// animation) from enemy ones (table lookup).
    	/// </summary>
    	public eCharaResourceType ResourceType	{ get { return m_ResourceType; } }

		/// <summary>
		/// 対象がボスであるか.
		/// </summary>
		private bool m_IsBossResource = false;

    	public int ResourceID		{ get { return m_ResourceID; } }	// キャラの場合はEnum、敵の場合はResourceTable.csMngList_XXXXXXXXでのリソース指定番号.
		
		/// <summary>
		/// Set only in PrepareVoice from the enemy resource table, and always false for Player. It
		/// reads false until Prepare has run.
		/// </summary>
		public bool IsBosssResource	{ get { return m_IsBossResource; } }

    	/// <summary>
    	/// 音声ファイルが格納されたキューシートのファイル名.
    	/// </summary>
    	private string m_VoiceCueSheetName = null;
    	/// <summary>
    	/// Null until PrepareVoice. The value comes from the sound manager for players and from the
    	/// enemy table for enemies.
    	/// </summary>
    	public string VoiceCueSheetName		{ get { return m_VoiceCueSheetName; } }

    	/// <summary>
    	/// ボイス再生が利用可能であるか.
    	/// </summary>
    	private bool m_IsAvailableVoice = false;
    	/// <summary>
    	/// True only after PostPrepareVoice saw the cue sheet in Loaded state. Destroy unloads the
    	/// cue sheet only when this is true.
    	/// </summary>
    	public bool IsAvailableVoice		{ get { return m_IsAvailableVoice; } }

    	/// <summary>
    	/// 「つぶやき」リストデータベース.
    	/// </summary>
    	private TweetListDB m_TweetListDB = null;
    	/// <summary>
    	/// Filled only in Room mode by PostPrepareTweetListDB, and null in every other mode.
    	/// </summary>
    	public TweetListDB TweetListDB		{ get { return m_TweetListDB; } }

    	/// <summary>
    	/// ビューワー用アニメーションキー.
    	/// </summary>
    	private List<string> m_AnimKeyForViewer = null;
    	public string[] AnimKeyForViewer
    	{
    		// The list exists only after PostPrepareAnimation in Viewer mode, or after the setter
    		// has run. While it is null, reading this raises NullReferenceException. The getter
    		// returns a new array each time.
    		get { return m_AnimKeyForViewer.ToArray(); }
    		// Copies the given array into a new list, so later changes to the caller's array do
    		// not affect it.
    		set { m_AnimKeyForViewer = new List<string>(value); }
    	}

    	#endregion
    	#region メンバ変数


		/// <summary>
		/// 処理ステップ.
		/// </summary>
		private ePrepareStep m_PrepareStep = ePrepareStep.None;

		/// <summary>
		/// 読み込み中かを判定するフラグ.
		/// </summary>
		private bool m_IsPreparing = false;

		/// <summary>
		/// どのロードを実行するか判定するためのフラグ配列.
		/// </summary>
		private bool[] m_NeedPrepareFlgs = null;

		#endregion

    	#region updateメソッド

    	/// <summary>
    	/// 更新.
    	/// </summary>
    	public void Update()
    	{
			// UpdatePrepare is driven only while preparing. Once Done clears the flag, further
			// Update calls do nothing.
			if( m_IsPreparing )
			{
				UpdatePrepare();
			}
    	}

    	/// <summary>
    	/// 読み込み中か.
    	/// </summary>
    	/// <returns></returns>
    	public bool IsPreparing()
    	{
    		return m_IsPreparing;
    	}

    	/// <summary>
    	/// 読み込み完了しているか.
    	/// </summary>
    	/// <returns></returns>
    	public bool IsDonePrepare()
    	{
    		if( m_PrepareStep == ePrepareStep.Done )
    		{
    			return true;
    		}
    		return false;
    	}

    	/// <summary>
    	/// セットアップ.
    	/// </summary>
    	/// <param name="resourceType"></param>
    	/// <param name="resourceID"></param>
    	public void Setup(CharacterHandler charaHndl, eCharaResourceType resourceType, int resourceID)
    	{
    		// Must run before Prepare, because every Prepare and PostPrepare step dereferences
    		// m_Owner.
    		m_Owner = charaHndl;
    		m_ResourceType = resourceType;
    		m_ResourceID = resourceID;
    	}

    	/// <summary>
    	/// 破棄.
    	/// </summary>
    	public void Destroy()
    	{
			// Each handle is released through the shared manager and then set to null, so a second
			// Destroy call unloads nothing twice.
			CharacterResourceManager charaResMng = GameSystem.Inst.CharaResMng;
			if( m_CharaModelHndl != null ){
				charaResMng.Unload( m_CharaModelHndl );
				m_CharaModelHndl = null;
			}
			if( m_WeaponModelHndl != null ){
				charaResMng.Unload( m_WeaponModelHndl );
				m_WeaponModelHndl = null;
			}
			if( m_AnimResHndlWrappers != null )
			{
				for( int setsIdx=0; setsIdx<m_AnimResHndlWrappers.Length; setsIdx++ )
				{
					if( m_AnimResHndlWrappers[setsIdx] != null )
					{
						// One wrapper holds one handle shared by all its action keys, so each
						// resource path is unloaded once per set.
						foreach( CharaAnimResourceHndlWrapper animResHndlwp in m_AnimResHndlWrappers[setsIdx].Values ){
							charaResMng.Unload( animResHndlwp.m_ABResObjHndl );
						}
						m_AnimResHndlWrappers[setsIdx].Clear();
						m_AnimResHndlWrappers[setsIdx] = null;
					}
				}
				m_AnimResHndlWrappers = null;
			}
			if( m_FacialHndl != null ){
				charaResMng.Unload( m_FacialHndl );
				m_FacialHndl = null;
			}
			if( m_ShadowHndl != null ){
				charaResMng.Unload( m_ShadowHndl );
				m_ShadowHndl = null;
			}
			// A cue sheet counts as held only when PostPrepareVoice saw it Loaded, which is why
			// this test uses m_IsAvailableVoice rather than the name.
			if( m_IsAvailableVoice ){
				GameSystem.Inst.SoundMng.UnloadVoiceCueSheet( m_VoiceCueSheetName );
				m_VoiceCueSheetName = null;
				m_IsAvailableVoice = false;
			}
			m_TweetListDB = null;
    	}

		/// <summary>
		/// ファイルを読み込む.
		/// </summary>
		public void Prepare()
		{
			// Set first so that the next Update calls UpdatePrepare.
			m_IsPreparing = true;

			// A new array is made on every Prepare, so flags from an earlier preparation do not
			// carry over. New bool arrays already start false, so the loop only restates that.
			m_NeedPrepareFlgs = new bool[(int)ePrepareFlg.Num];
			for( int i=0; i<m_NeedPrepareFlgs.Length; i++ )
			{
				m_NeedPrepareFlgs[i] = false;
			}

			// These three only start loads and do not wait. Their completion is polled in Step_0.
			PrepareCharaModel();
			PrepareWeaponModel();
			PrepareVoice();

			m_PrepareStep = ePrepareStep.Step_0;

			// The tweet database is fetched at once and is not part of the step machine.
			PostPrepareTweetListDB();
		}

		/// <summary>
		/// ファイルを読み込む処理を更新する.
		/// </summary>
		private void UpdatePrepare()
		{
			// None and Done have no case here, so an Update in those states does nothing.
			switch( m_PrepareStep )
			{
			case ePrepareStep.Step_0:
				{
					// Each check returns true for a null handle, so an asset that was never
					// requested does not hold up the step.
					if( !IsDonePrepareCharaModel() ){ break; }
					if( !IsDonePrepareWeaponModel() ){ break; }
					if( !IsDonePrepareVoice() ){ break; }

					// キャラモデル, 武器モデル, ボイス完了.
					PostPrepareCharaModel ();
					// The post steps run in the same order as the loads were started, and each one
					// returns early if its flag is false.
					PostPrepareWeaponModel ();
					PostPrepareVoice ();

					// Animation, facial and shadow loads start only now, after the character and
					// weapon models were passed to the owner.
					PrepareAnimation ();
					PrepareFacial ();
					PrepareShadow ();

					m_PrepareStep = ePrepareStep.Step_1;
				}
				break;

			case ePrepareStep.Step_1:
				{
					// アニメ完了.
					if( !IsDonePrepareAnimation() ){ break; }
					// As in Step_0, all three must be finished in one Update before any post step
					// runs.
					if( !IsDonePrepareFacial() ){ break; }
					if( !IsDonePrepareShadow() ){ break; }

					PostPrepareAnimation ();
					PostPrepareFacial ();
					PostPrepareShadow ();

					// From here IsDonePrepare reports true.
					m_PrepareStep = ePrepareStep.Done;
					m_IsPreparing = false;
				}
				break;
			}
		}

		/// <summary>
		/// キャラモデル読み込み開始.
		/// </summary>
		private void PrepareCharaModel()
		{
			// An empty or null path leaves no handle. The flag then stays false, and both the done
			// check and the post step skip the model.
			string modelPath = CharacterUtility.GetModelResourcePath( m_ResourceType, m_ResourceID );
			if( !string.IsNullOrEmpty(modelPath) )
			{
				m_CharaModelHndl = GameSystem.Inst.CharaResMng.Load( modelPath );
			}
			else
			{
				m_CharaModelHndl = null;
			}

			m_NeedPrepareFlgs[(int)ePrepareFlg.CharaModel] = ( m_CharaModelHndl != null );
		}

		/// <summary>
		/// キャラモデル読み込み完了.
		/// </summary>
		private bool IsDonePrepareCharaModel()
		{
			// A null handle means nothing was requested, so it counts as finished.
			if( m_CharaModelHndl == null )
			{
				return true;
			}

			// A handle counts as finished only when it is done without error. An errored handle
			// keeps this returning false.
			if( m_CharaModelHndl.IsDone() &&
				!m_CharaModelHndl.IsError() )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// キャラモデル読み込み後処理.
		/// </summary>
		private void PostPrepareCharaModel()
		{
			// Skips the step when PrepareCharaModel made no handle.
			if( !m_NeedPrepareFlgs[(int)ePrepareFlg.CharaModel] )
			{
				return;
			}

			UnityEngine.GameObject[] modelObj = null;
			// Players get two slots, 0 for "_head" and 1 for "_body". Each found object is
			// instantiated under the owner's transform without keeping world position. A part that
			// is not found leaves its slot null.
			if( m_ResourceType == eCharaResourceType.Player )
			{
				//プレイヤーは頭と体が別々あるため特別処理で対応.
				modelObj = new UnityEngine.GameObject[2];

				UnityEngine.GameObject obj = null;
				int modelObjIdx = 0;

				obj = m_CharaModelHndl.FindObjContains("_head") as UnityEngine.GameObject;
				if( obj != null ){
					modelObjIdx = 0;
					modelObj[modelObjIdx] = UnityEngine.Object.Instantiate( obj, m_Owner.CacheTransform, false ) as UnityEngine.GameObject;
				}
				obj = m_CharaModelHndl.FindObjContains("_body") as UnityEngine.GameObject;
				if( obj != null ){
					modelObjIdx = 1;
					modelObj[modelObjIdx] = UnityEngine.Object.Instantiate( obj, m_Owner.CacheTransform, false ) as UnityEngine.GameObject;
				}
			}
			else
			{
				// Non-player models use one slot, filled from the bundle's first object. If the
				// handle has no objects, the slot stays null.
				modelObj = new UnityEngine.GameObject[1];
				if( m_CharaModelHndl.Objs.Length >= 1 )
				{
					var obj = m_CharaModelHndl.Objs[0] as UnityEngine.GameObject;
					modelObj[0] = UnityEngine.Object.Instantiate( obj, m_Owner.CacheTransform, false ) as UnityEngine.GameObject;
				}
			}

			// The array passed on may contain null slots, as described above.
			m_Owner.SetupCharaModel( modelObj );
		}

		/// <summary>
		/// 武器モデル読み込み開始.
		/// </summary>
		private void PrepareWeaponModel()
		{
			// Room mode never loads a weapon.
			if( m_Owner.Mode == CharacterDefine.eMode.Room )
			{
				m_WeaponModelHndl = null;
				return;
			}

			// Only in Battle mode, for a character whose class is not None, a default WeaponParam
			// is built and stored on the owner when none was given. This changes the owner's
			// state.
			if( m_Owner.WeaponParam == null && m_Owner.Mode == CharacterDefine.eMode.Battle && m_Owner.CharaParam.ClassType != eClassType.None )
			{
				//特殊な武器設定がなければデフォルトのものを生成.
				m_Owner.WeaponParam = new WeaponParam();
				CharacterUtility.SetupDefaultWeaponParam( m_Owner.WeaponParam, m_Owner.CharaParam.ClassType);
			}

			// WeaponID -1 marks no weapon, as does a missing WeaponParam.
			if( m_Owner.WeaponParam == null || m_Owner.WeaponParam.WeaponID == -1 )
			{
				m_WeaponModelHndl = null;
				return;
			}
			
			string modelPath = CharacterUtility.GetWeaponModelResourcePath( m_Owner.WeaponParam.WeaponID );
			if( !string.IsNullOrEmpty(modelPath) )
			{
				m_WeaponModelHndl = GameSystem.Inst.CharaResMng.Load( modelPath );
			}
			else
			{
				m_WeaponModelHndl = null;
			}

			// The flag is set only when a handle was created. An empty path leaves it false,
			// so PostPrepareWeaponModel does nothing.
			m_NeedPrepareFlgs[(int)ePrepareFlg.WeaponModel] = ( m_WeaponModelHndl != null );
		}

		/// <summary>
		/// 武器モデル読み込み完了.
		/// </summary>
		private bool IsDonePrepareWeaponModel()
		{
			if( m_WeaponModelHndl == null )
			{
				return true;
			}

			if( m_WeaponModelHndl.IsDone() &&
				!m_WeaponModelHndl.IsError() )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 武器モデル読み込み後処理.
		/// </summary>
		private void PostPrepareWeaponModel()
		{
			if( !m_NeedPrepareFlgs[(int)ePrepareFlg.WeaponModel] )
			{
				return;
			}

			// The path array is read at indexes 0 and 1, one per attach point. The loop always
			// adds two entries, so SetupWeaponModel gets a two-element array that may hold nulls.
			string[] weaponAttachPointSettingPath = CharacterUtility.GetWeaponModelObjectPaths( m_Owner.WeaponParam.WeaponID );
			List<UnityEngine.GameObject> weaponModelObjs = new List<UnityEngine.GameObject>();
			
			int attachFixPointIdxMax = 2;
			for( int attachFixPointIdx=0; attachFixPointIdx<attachFixPointIdxMax; attachFixPointIdx++ )
			{
				UnityEngine.GameObject weaponModelObj = null;

				UnityEngine.Object obj = m_WeaponModelHndl.FindObj( weaponAttachPointSettingPath[attachFixPointIdx], true );
				if( obj != null ){
					// Weapon instances are created without a parent, unlike the character model.
					weaponModelObj = UnityEngine.Object.Instantiate( obj as UnityEngine.GameObject ) as UnityEngine.GameObject;
				}
				else
				{
					//アルケミストは片方の武器が無い時はもう片方の武器を使用.
					if( m_Owner.CharaParam.ClassType == eClassType.Alchemist && attachFixPointIdx == 0 )
					{
						// Example: an Alchemist whose bundle has only the object for index 1 gets
						// two separate instances of that same object, one in each slot.
						UnityEngine.GameObject firstWeaponModelObj = m_WeaponModelHndl.FindObj( weaponAttachPointSettingPath[1], true ) as UnityEngine.GameObject;
						weaponModelObj = UnityEngine.Object.Instantiate( firstWeaponModelObj ) as UnityEngine.GameObject;
					}
				}
				
				weaponModelObjs.Add( weaponModelObj );
			}
			
			m_Owner.SetupWeaponModel( weaponModelObjs.ToArray() );
		}

		/// <summary>
		/// ボイス読み込み開始.
		/// </summary>
		private void PrepareVoice()
		{
			// Cleared at the start so a re-prepare does not report a cue sheet from an earlier run
			// as usable.
			m_IsAvailableVoice = false;

			if( m_ResourceType == eCharaResourceType.Player )
			{
				m_IsBossResource = false;
				m_VoiceCueSheetName = GameSystem.Inst.SoundMng.GetVoiceCueSheet( m_Owner.CharaParam.NamedType );
			}
			else
			{
				EnemyResourceListDB_Param enemyResourceData = EnemyResourceListDB_Ext.GetParam( GameSystem.Inst.DbMng.EnemyResourceListDB, m_ResourceID );
				// Only the table value 1 marks a boss. Any other value gives false.
				m_IsBossResource = ( enemyResourceData.m_IsBoss == 1 ) ? true : false;
				m_VoiceCueSheetName = enemyResourceData.m_VoiceCueSheetName;
			}
			
			// The load is requested without a null check on the name; readiness is polled in
			// IsDonePrepareVoice.
			GameSystem.Inst.SoundMng.LoadVoiceCueSheet( m_VoiceCueSheetName );

			// Unlike the model steps, the voice flag is always set, so PostPrepareVoice always
			// decides availability.
			m_NeedPrepareFlgs[(int)ePrepareFlg.Voice] = true;
		}

		/// <summary>
		/// ボイス読み込み完了.
		/// </summary>
		private bool IsDonePrepareVoice()
		{
			// Any status other than Loading counts as finished, including failure.
			// PostPrepareVoice then sets availability only for Loaded.
			if( GameSystem.Inst.SoundMng.GetCueSheetLoadStatus( m_VoiceCueSheetName ) == SoundDefine.eLoadStatus.Loading )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// ボイス読み込み後処理.
		/// </summary>
		private void PostPrepareVoice()
		{
			if( !m_NeedPrepareFlgs[(int)ePrepareFlg.Voice] )
			{
				return;
			}

			m_IsAvailableVoice = (GameSystem.Inst.SoundMng.GetCueSheetLoadStatus( m_VoiceCueSheetName ) == SoundDefine.eLoadStatus.Loaded);
		}

		/// <summary>
		/// アニメ読み込み開始.
		/// </summary>
		private void PrepareAnimation()
		{
			CharacterResourceManager charaResMng = GameSystem.Inst.CharaResMng;

			// One dictionary for each model set the owner's animation component reports.
			m_AnimResHndlWrappers = new Dictionary<string, CharaAnimResourceHndlWrapper>[m_Owner.CharaAnim.ModelSetsNum];

			for( int setsIdx=0; setsIdx<m_AnimResHndlWrappers.Length; setsIdx++ )
			{
				List<AnimSettings> animSettings = CharacterUtility.GetCharacterAnimSettingsFromCurrentState( m_ResourceType, m_ResourceID, setsIdx, m_Owner.Mode, m_Owner, isPreload:false);
				if( animSettings == null|| animSettings.Count <= 0 )
				{
					return;
				}
				// Keyed by resource path, so each bundle is loaded at most once per set.
				m_AnimResHndlWrappers[setsIdx] = new Dictionary<string, CharaAnimResourceHndlWrapper>();

				for( int i = 0 ; i < animSettings.Count; i++ )
				{
					AnimSettings animSetting = animSettings[i];

					// A pack bundle holds several clips. Its wrapper collects action keys and
					// object names in two parallel lists, where entry i of one pairs with entry i
					// of the other.
					if( animSetting.m_IsPack == true )
					{
						//Pack.
						CharaAnimResourceHndlWrapper charaAnimResourceHndlWrapper = null;
						if( m_AnimResHndlWrappers[setsIdx].ContainsKey(animSetting.m_ResoucePath) == false )
						{
							ABResourceObjectHandler abResResourceObjectHandler = charaResMng.Load( animSetting.m_ResoucePath );
							// A null handle from Load leaves the path out of the dictionary. A
							// later setting with the same path then tries Load again.
							if(abResResourceObjectHandler != null )
							{
								charaAnimResourceHndlWrapper = new CharaAnimResourceHndlWrapper(
									abResResourceObjectHandler,
									animSetting.m_ActionKey,
									animSetting.m_ObjectNameWithoutExt );
								m_AnimResHndlWrappers[setsIdx].Add( animSetting.m_ResoucePath, charaAnimResourceHndlWrapper );
							}
						}
						else
						{
							// Example: two pack settings with one path and keys "idle" and "run"
							// give one Load call and one wrapper. That wrapper has m_ActKeys
							// ["idle", "run"] and m_Paths holding the two object names in the same
							// order.
							charaAnimResourceHndlWrapper = m_AnimResHndlWrappers[setsIdx][ animSetting.m_ResoucePath ];
							charaAnimResourceHndlWrapper.m_ActKeys.Add(animSetting.m_ActionKey);
							charaAnimResourceHndlWrapper.m_Paths.Add( animSetting.m_ObjectNameWithoutExt);
						}
					}
					else
					{
						// For a non-pack setting, only the first one seen for a path is kept.
						// Later settings with the same path are ignored.
						if( m_AnimResHndlWrappers[setsIdx].ContainsKey(animSetting.m_ResoucePath) == false )
						{
							ABResourceObjectHandler abResResourceObjectHandler = charaResMng.Load( animSetting.m_ResoucePath );
							if(abResResourceObjectHandler != null )
							{
								CharaAnimResourceHndlWrapper charaAnimResourceHndlWrapper = new CharaAnimResourceHndlWrapper(
									abResResourceObjectHandler,
									animSetting.m_ActionKey,
									animSetting.m_ObjectNameWithoutExt );
								m_AnimResHndlWrappers[setsIdx].AddOrReplace( animSetting.m_ResoucePath, charaAnimResourceHndlWrapper );
							}
						}
					}
				}
			}
			// Set after all sets are filled, so PostPrepareAnimation runs only when this line is
			// reached.
			m_NeedPrepareFlgs[(int)ePrepareFlg.Animation] = true;
		}

		/// <summary>
		/// アニメ読み込み完了.
		/// </summary>
		private bool IsDonePrepareAnimation()
		{
			// Null means PrepareAnimation has not built the sets yet, which counts as finished.
			if( m_AnimResHndlWrappers == null )
			{
				return true;
			}

			for( int  setsIdx = 0; setsIdx<m_AnimResHndlWrappers.Length; setsIdx++ )
			{
				// Sets left null are skipped.
				if( m_AnimResHndlWrappers[setsIdx] == null )
				{
					continue;
				}

				foreach( string charaResPath in m_AnimResHndlWrappers[setsIdx].Keys )
				{
					if( m_AnimResHndlWrappers[setsIdx][charaResPath] != null )
	                {
						if( m_AnimResHndlWrappers[setsIdx][charaResPath].m_ABResObjHndl != null )
						{
							// Returns false for the first handle not yet done or in error. True
							// requires every handle in every set to be done without error.
							if( !m_AnimResHndlWrappers[setsIdx][charaResPath].m_ABResObjHndl.IsDone() ||
								m_AnimResHndlWrappers[setsIdx][charaResPath].m_ABResObjHndl.IsError() )
							{
								return false;
							}
						}
	                }
				}
			}
			return true;
		}

		/// <summary>
		/// アニメ読み込み後処理.
		/// </summary>
		private void PostPrepareAnimation()
		{
			if( !m_NeedPrepareFlgs[(int)ePrepareFlg.Animation] )
			{
				return;
			}

			//ビューワー用アニメーションキーを取得できるようにする.
			if( m_Owner.Mode == CharacterDefine.eMode.Viewer )
			{
				// Action keys for the viewer are recorded only in Viewer mode, and only from set
				// 0.
				m_AnimKeyForViewer = new List<string>();
			}
			else
			{
				m_AnimKeyForViewer = null;
			}

			for( int setsIdx=0; setsIdx<m_AnimResHndlWrappers.Length; setsIdx++ )
			{
				// SetupAnimClip_Open and SetupAnimClip_Close bracket the clips of each set on the
				// owner.
				m_Owner.SetupAnimClip_Open( setsIdx );

				foreach( CharaAnimResourceHndlWrapper charaAnimHndlwp in m_AnimResHndlWrappers[setsIdx].Values )
				{
					if( charaAnimHndlwp != null && charaAnimHndlwp.m_ABResObjHndl != null )
	                {
						//被りがないように対応する_Hitアニメはリストで表現させて2つ以上持つ.
						for(int actKeyIdx = 0 ; actKeyIdx < charaAnimHndlwp.m_ActKeys.Count; actKeyIdx++)
						{
							// m_Paths[actKeyIdx] names the object inside the bundle for
							// m_ActKeys[actKeyIdx]. The lookup passes false, where the weapon
							// lookup passes true.
							UnityEngine.GameObject animClip = ( charaAnimHndlwp.m_ABResObjHndl.FindObj( charaAnimHndlwp.m_Paths[actKeyIdx], false ) ) as UnityEngine.GameObject;
							m_Owner.SetupAnimClip( charaAnimHndlwp.m_ActKeys[actKeyIdx], animClip, setsIdx );

							if( m_AnimKeyForViewer != null )
							{
								if(setsIdx == 0)
								{
									m_AnimKeyForViewer.Add(charaAnimHndlwp.m_ActKeys[actKeyIdx]);
								}
							}
						}
					}
				}
				m_Owner.SetupAnimClip_Close( setsIdx );
			}
		}

		/// <summary>
		/// 表情読み込み開始.
		/// </summary>
		private void PrepareFacial()
		{
			// Facial animation is loaded only for Player resources, keyed by the character's named
			// type.
			if( m_ResourceType != eCharaResourceType.Player )
			{
				m_FacialHndl = null;
				return;
			}

			eCharaNamedType namedType = m_Owner.CharaParam.NamedType;
			m_FacialHndl = GameSystem.Inst.CharaResMng.Load( CharacterUtility.GetCharacterFacialAnimSetting( namedType ) );

			m_NeedPrepareFlgs[(int)ePrepareFlg.Facial] = true;
		}

		/// <summary>
		/// 表情読み込み完了.
		/// </summary>
		private bool IsDonePrepareFacial()
		{
			if( m_FacialHndl == null )
			{
				return true;
			}

			if( m_FacialHndl.IsDone() &&
				!m_FacialHndl.IsError() )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 表情読み込み後処理.
		/// </summary>
		private void PostPrepareFacial()
		{
			if( !m_NeedPrepareFlgs[(int)ePrepareFlg.Facial] )
			{
				return;
			}

            // Only the bundle's first object is passed to the owner.
            UnityEngine.GameObject obj = m_FacialHndl.Objs[0] as UnityEngine.GameObject;
			m_Owner.SetupFacialAnimClip( obj );
		}

		/// <summary>
		/// 影読み込み開始.
		/// </summary>
		private void PrepareShadow()
		{
			// The shadow model is loaded only in Battle mode, from a single shared path.
			if( m_Owner.Mode != CharacterDefine.eMode.Battle )
			{
				m_ShadowHndl = null;
				return;
			}

			m_ShadowHndl = GameSystem.Inst.CharaResMng.Load( CharacterUtility.GetBattleShadowResourcePath() );
			m_NeedPrepareFlgs[(int)ePrepareFlg.Shadow] = true;
		}

		/// <summary>
		/// 影読み込み完了.
		/// </summary>
		private bool IsDonePrepareShadow()
		{
			if( m_ShadowHndl == null )
			{
				return true;
			}

			if( m_ShadowHndl.IsDone() &&
				!m_ShadowHndl.IsError() )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 影読み込み後処理.
		/// </summary>
		private void PostPrepareShadow()
		{
			if( !m_NeedPrepareFlgs[(int)ePrepareFlg.Shadow] )
			{
				return;
			}

			// The first object of the bundle is instantiated without a parent and handed to the
			// owner.
			UnityEngine.GameObject obj = m_ShadowHndl.Objs[0] as UnityEngine.GameObject;
			UnityEngine.GameObject shadowObj = UnityEngine.Object.Instantiate( obj ) as UnityEngine.GameObject;
			m_Owner.SetupShadow( shadowObj );
		}

		/// <summary>
		/// 「つぶやき」リストデータベースを取得.
		/// </summary>
		private void PostPrepareTweetListDB()
		{
			// Only Room mode gets a tweet list.
			if( m_Owner.Mode == CharacterDefine.eMode.Room )
			{
				m_TweetListDB = GameSystem.Inst.DbMng.GetTweetListDB( m_Owner.CharaParam.NamedType );
			}
		}

    	#endregion
    }

	/// <summary>
	/// Pairs one loaded bundle handle with parallel lists of action keys and object names inside
	/// it.
	/// </summary>
	public class CharaAnimResourceHndlWrapper
	{
		public ABResourceObjectHandler m_ABResObjHndl;
		public List<string> m_ActKeys;
		public List<string> m_Paths;
		/// <summary>
		/// Leaves the handle and both lists null. The other constructor starts each list with one
		/// entry.
		/// </summary>
		public CharaAnimResourceHndlWrapper(){}
		public CharaAnimResourceHndlWrapper( ABResourceObjectHandler abResObjHndl, string actKey, string path)
		{
			m_ABResObjHndl = abResObjHndl;
			m_ActKeys = new List<string>(){actKey};
			m_Paths = new List<string>(){path};
		}
	}

	//キャラクターのリソース管理用.
	//微妙に使用が違うためゲームの流れ的には使用しない静的クラスとしてシステムに保持する.
	//用途が違うのはキャラクターのリスト画面等は各リソースユーザーと独立した処理を行いたい為.
	public sealed class CharacterResourceManager
	{
		// 常駐.
		private readonly string[] RESIDENT_PATH_LIST = new string[]{
			"anim/player/common_battle_body.muast",	// 共通バトルアニメ.
		};

		/// <summary>
		/// Passed to the loader as the number of loads it may run at the same time.
		/// </summary>
		private const int SIMULTANEOUSLY_LOAD_NUM = 64;
		public CharacterResourceManager()
		{
			m_ABResLoader = new ABResourceLoader( SIMULTANEOUSLY_LOAD_NUM );

            // 常駐対象を登録.
            for (int i = 0; i < RESIDENT_PATH_LIST.Length; i++)
            {
                // The path is registered with the loader's ignore-unload list, so UnloadAll, whose
                // isUnloadResident defaults to false, leaves it loaded.
                m_ABResLoader.AddIgnoreUnloadPathList(RESIDENT_PATH_LIST[i]);
            }
        }

		// 毎フレーム更新.
		public void Update()
		{
			m_ABResLoader.Update();
		}

		// 稼働中か.
		public bool IsAvailable()
		{
			// True once the constructor has created the loader, unless the public field was later
			// set to null.
			if( m_ABResLoader != null )
			{
				return true;
			}
			return false;
		}

		// ロード中があるか.
		public bool IsLoadingAny()
		{
			if( m_ABResLoader.IsLoading() )
			{
				return true;
			}
			return false;
		}

		// エラーがあるか.
		public bool IsError()
		{
			if( m_ABResLoader.IsError() )
			{
				return true;
			}
			return false;
		}
		
		// リソースの読み込み（同じリソースの場合は参照カウンタがインクリメントされます）.
		public ABResourceObjectHandler Load( string path, params Galvitia.GalvitiaResource.Option[] options )
		{
			// The options are forwarded unchanged, and the loader's handle is returned as it is.
			ABResourceObjectHandler abResObjHndl = m_ABResLoader.Load( path, options );
			return abResObjHndl;
		}
		
		// リソースの破棄.
		public void Unload( string path )
		{
			// Releases by path. The overload below releases by the handle that Load returned.
			m_ABResLoader.Unload( path );
		}

		// リソースの破棄.
		public void Unload( ABResourceObjectHandler unloadHndl )
		{
			m_ABResLoader.Unload( unloadHndl );
		}
		
		// 全リソースの破棄.
		public void UnloadAll( bool isUnloadResident = false )
		{
			// With the default false, resident paths stay loaded. Pass true to unload those too.
			m_ABResLoader.UnloadAll( isUnloadResident );
		}

		// 全リソースの破棄が済んでいるか.
		public bool IsCompleteUnloadAll()
		{
			// The result of UnloadAll is polled here, because the unload may not finish within the
			// call.
			return m_ABResLoader.IsCompleteUnloadAll();
		}

		
		// public.
		public ABResourceLoader m_ABResLoader;		// 読み込み管理クラス.
		
	}
}
