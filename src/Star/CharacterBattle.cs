/*
 * Drives one character's battle presentation and its battle-side state. Update runs the handler
 * for the current eMode, and each handler walks its own step enum from ExecAnimation through a
 * wait step to End, while the Request*Mode methods set the mode and reset that step. Setup must
 * run first to bind the owner and build the AI and skill action tables. SetupParams must run
 * before any turn processing, because it creates the parameter object and the command list that
 * the recast, stun and AI methods use. TurnStartProcess and TurnEndProcess age buffs, stun,
 * recasts and the executed command, and LateUpdate keeps the auto facial timer, root bone position
 * and shadow in step with the model.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Galvitia;

namespace Star
{
	//==============================================================================
	//! キャラクター戦闘クラス
	//==============================================================================
	public class CharacterBattle
	{
		/** モード */
		public enum eMode
		{
			//----------------------------------------------
			None = -1,

			/// <summary>
			/// Update dispatches on these values. None, which the unique skill and jump scene setup
			/// methods assign, matches no case, so while it is set only the stun occur effect check
			/// runs.
			/// </summary>
			Idle,			// アイドルモード
			Damage,			// ダメージモード
			Dead,			// 死亡モード
			Command,		// コマンド実行モード
			Win,			// 勝利モード
			In,				// イン演出。
			Out,			// アウト演出。

			//----------------------------------------------
		}

		/** 更新アイドルモード用ステップ */
		private enum eUpdateIdleStep
		{
			//----------------------------------------------
			None = -1,

			/// <summary>
			/// No code path sets End for idle, so after its first update idle stays in
			/// ExecAnimation_Wait until another mode is requested. RequestIdleMode puts it back at
			/// ExecAnimation, so the animation and effects are re-evaluated.
			/// </summary>
			ExecAnimation,		// モーション実行
			ExecAnimation_Wait,	// モーション実行待ち

			End,				// 終了

			//----------------------------------------------		
		}

		/** 更新ダメージモード用ステップ */
		private enum eUpdateDamageStep
		{
			//----------------------------------------------
			None = -1,

			ExecAnimation,		// モーション実行
			ExecAnimation_Wait,	// モーション実行待ち

			End,				// 終了

			//----------------------------------------------		
		}

		/** 更新死亡モード用ステップ */
		private enum eUpdateDeadStep
		{
			//----------------------------------------------
			None = -1,

			ExecAnimation,		// モーション実行
			ExecAnimation_Wait,	// モーション実行待ち

			End,				// 終了

			//----------------------------------------------		
		}

		/** 更新コマンド実行モード用ステップ */
		private enum eUpdateCommandStep
		{
			//----------------------------------------------
			None = -1,

			/// <summary>
			/// UpdateCommandMode sets this step back to None after requesting idle, so None here
			/// also means a finished command, not only one that never started.
			/// </summary>
			ExecAnimation,		// モーション実行
			ExecAnimation_Wait,	// モーション実行待ち

			End,				// 終了

			//----------------------------------------------		
		}

		/** 更新勝利モード用ステップ */
		private enum eUpdateWinStep
		{
			//----------------------------------------------
			None = -1,

			ExecAnimation,		// モーション実行
			ExecAnimation_Wait,	// モーション実行待ち

			End,				// 終了

			//----------------------------------------------		
		}

		/** 更新イン演出モード用ステップ */
		private enum eUpdateInStep
		{
			//----------------------------------------------
			None = -1,

			ExecAnimation,		// モーション実行
			ExecAnimation_Wait,	// モーション実行待ち

			End,				// 終了

			//----------------------------------------------		
		}

		/** 更新アウト演出モード用ステップ */
		private enum eUpdateOutStep
		{
			//----------------------------------------------
			None = -1,

			ExecAnimation,		// モーション実行
			ExecAnimation_Wait,	// モーション実行待ち

			End,				// 終了

			//----------------------------------------------		
		}

		/// <summary>
		/// These two flags split Setup into a parameter half and a resource half, so each half runs
		/// once per instance even when Setup is called again.
		/// </summary>
		private bool								m_SetupedParameter;
		private bool								m_SetupedResource;
		private CharacterHandler					m_Owner;
		private CharacterBattleParam				m_Param;
		private BattleAIData						m_BattleAIData;
		/// <summary>
		/// Keyed by each loaded entry's own m_ID, not by the requested ID string. UpdateCommandMode
		/// indexes these tables by the executing command's SAP_ID and SAG_ID.
		/// </summary>
		private Dictionary<string, SkillActionPlan>		m_SAPs;
		private Dictionary<string, SkillActionGraphics>	m_SAGs;
		private SkillActionPlayer					m_SkillActionPlayer;
		private string								m_ActionKey;
		/// <summary>
		/// Has two uses: RequestIdleMode stores it as the delay passed to PlayAnim, while the In
		/// and Out updates count it down by Time.deltaTime and start their animation once it
		/// reaches zero.
		/// </summary>
		private float								m_DelaySec;
		private float								m_BlendSec;
		private bool								m_IsFixRootBoneTransform;
		private List<BattleCommandData>				m_Commands;
		private BattleCommandData					m_UniqueSkillCommand;
		private BattleCommandData					m_ExecCommand;
		/// <summary>
		/// Stored by RequestCommandMode and SetTogetherAttackCommand and only exposed through
		/// TogetherAttackChainCount; it is 0 for a plain command.
		/// </summary>
		private int									m_TogetherAttackChainCount;
		private bool								m_IsStun;
		/// <summary>
		/// CalcStunValue keeps this between 0 and StunValueMax. Reaching the maximum does not stun
		/// by itself; JudgeAndApplyStun has to be called to set m_IsStun.
		/// </summary>
		private float								m_StunValue;
		/// <summary>
		/// Set from outside through the setters and cleared by ResetStuner at every turn end, at
		/// wave start and on the reset paths, so they describe only the current turn.
		/// </summary>
		private bool								m_IsStunerJudged;
		private bool								m_IsStunerApply;
		private EffectHandler						m_StunOccurEffectHandler;
		private EffectHandler						m_StunEffectHandler;
		private int									m_AIPatternIndex;
		/// <summary>
		/// Holds the caller's list itself, not a copy. ApplyAIWriteFlag reads it at the owner's
		/// turn end and it stays set afterward, so the same writes apply at later turn ends unless
		/// SetAIWriteFlags replaces it.
		/// </summary>
		private List<BattleAIFlag>					m_AIWriteFlags;
		private eMode								m_Mode;
		private bool								m_IdleIsStunScaleAnim;
		private EffectHandler						m_DeadEffectHandler;
		/// <summary>
		/// Progress from 0 to 1 of the non-boss death squash; RequestDeadMode sets it to 0 and
		/// UpdateDeadMode grows and clamps it.
		/// </summary>
		private float								m_DeadScaleRatio;
		private bool								m_BattleWinIsStartFromLoop;
		private string								m_BattleWinActKey;
		private int									m_BattleWinID;
		/// <summary>
		/// Set once the command's action animation stops, so the switch to idle and the callback
		/// removal in UpdateCommandMode happen only once per command.
		/// </summary>
		private bool								m_IsEndCommandPlayingAnim;
		private Transform							m_ShadowTransform;
		private Transform							m_ShadowRefTransform;
		/// <summary>
		/// m_ShadowOffsetX is the smoothed offset actually applied, eased toward a target on each
		/// LateUpdate. m_ShadowBaseOffsetX is the per-resource base: it is read from the enemy
		/// resource table in SetupShadow and is otherwise 0.
		/// </summary>
		private float								m_ShadowOffsetX;
		private float								m_ShadowBaseOffsetX;
		/// <summary>
		/// Index 0 stores the last own-side single target and index 1 the last opposing-side
		/// target, both written in TurnEndProcess. The ePartyType overload of
		/// GetOldSingleTargetIndex indexes this array by that enum's integer value, so the enum has
		/// to line up with this layout.
		/// </summary>
		private BattleDefine.eJoinMember[]			m_OldSingleTargetIndices	= new BattleDefine.eJoinMember[2];
		/// <summary>
		/// Used as a set: only key presence is read, never the stored bool.
		/// </summary>
		private Dictionary<int, bool>				m_AIPatternChangeHitIndices	= new Dictionary<int, bool>();
		private List<BattleAIFlag>					m_AIFlags					= new List<BattleAIFlag>();
		/// <summary>
		/// Counts AI actions per pattern and condition under a string key built by GetAIExecedKey;
		/// for example, pattern 2 and condition 5 become "2_5".
		/// </summary>
		private Dictionary<string, int>				m_AIExecedNums				= new Dictionary<string, int>();
		private eUpdateIdleStep						m_UpdateIdleStep			= eUpdateIdleStep.None;
		private eUpdateDamageStep					m_UpdateDamageStep			= eUpdateDamageStep.None;
		private eUpdateDeadStep						m_UpdateDeadStep			= eUpdateDeadStep.None;
		private eUpdateWinStep						m_UpdateWinStep				= eUpdateWinStep.None;
		private eUpdateCommandStep					m_UpdateCommandStep			= eUpdateCommandStep.None;
		private eUpdateInStep						m_UpdateInStep				= eUpdateInStep.None;
		private eUpdateOutStep						m_UpdateOutStep				= eUpdateOutStep.None;
		private Vector3								m_OutToPos					= Vector3.zero;
		/// <summary>
		/// -1 means no timed facial is active: RequestAutoFacial sets a value and ResetAutoFacial
		/// puts it back to -1. In m_AutoFacialSaveFacialID, -1 means there is no saved facial to
		/// restore.
		/// </summary>
		private int									m_AutoFacialID				= -1;
		private int									m_AutoFacialSaveFacialID	= -1;
		/// <summary>
		/// Hips height above the character root, used as a divisor in UpdateShadow; SetupShadow
		/// overwrites this default when it finds the hips bone. m_ShadowScaleMax on the next line
		/// is likewise replaced for enemies by their resource table value.
		/// </summary>
		private float								m_ShadowScaleBaseHeight		= 0.25f;
		private float								m_ShadowScaleMax			= BattleDefine.SHADOW_SCALE_RANGE[1];

		/// <summary>
		/// UpdateShadow reads System's camera transform and skips the depth step when either is
		/// null. MyParty is read by TurnEndProcess and CanBeTogetherAttack without a null check, so
		/// it must be assigned before those run.
		/// </summary>
		public BattleSystem		System		{ get; set; }
		public BattlePartyData	MyParty		{ get; set; }
		public BattlePartyData	TgtParty	{ get; set; }

		public BattleDefine.eJoinMember Join  { get; set; }

		public string Name { get; set; }

		public CharacterBattle()
		{
			// Stays None until the battle assigns a join slot.
			Join = BattleDefine.eJoinMember.None;
		}

		SimpleTimer m_Timer = new SimpleTimer(0.0f);

		/// <summary>
		/// Raised from UpdateDeadMode with the owner once the death animation has finished, just
		/// before the dead step moves to End, so it fires once per RequestDeadMode.
		/// </summary>
		public event Action<CharacterHandler> OnEndDeadAnimation = null;

		//------------------------------------------------------
		//! 更新
		//------------------------------------------------------
		public void Update()
		{
			m_Timer.Update(Time.deltaTime);

			// Exactly one mode handler runs per call. A Request*Mode made inside a handler only
			// changes the fields, and the new mode's first step runs on the next Update; for
			// example, the damage End step requests idle, and the idle animation starts one frame
			// later.
			switch( m_Mode )
			{
				//----------------------------------------------
				case eMode.Idle:	{ UpdateIdleMode();		}	break;
				case eMode.Damage:	{ UpdateDamageMode();	}	break;
				case eMode.Dead:	{ UpdateDeadMode();		}	break;
				case eMode.Command:	{ UpdateCommandMode();	}	break;
				case eMode.Win:		{ UpdateWinMode();		}	break;
				case eMode.In:		{ UpdateInMode();		}	break;
				case eMode.Out:		{ UpdateOutMode();		}	break;
				//----------------------------------------------
			}

			//スタン瞬間エフェクト監視
			if( m_StunOccurEffectHandler != null &&
				m_StunOccurEffectHandler.IsPlaying() == false )
			{
				// The occur effect plays with ClampForever. This check runs in every mode and
				// releases the effect to the cache on the first frame it reports it is no longer
				// playing.
				DetachStunOccurEffect();
			}
		}

		//------------------------------------------------------
		//! 遅延更新
		//------------------------------------------------------
		public void LateUpdate()
		{
			// None of these three updates checks the mode, so they keep running while Mode is None
			// during the scene setups.
			UpdateAutoFacial();
			UpdateFixRootBoneTransform();
			UpdateShadow();
		}

		//------------------------------------------------------
		//! セットアップ
		//------------------------------------------------------
		public void Setup(CharacterHandler charaHndl, bool setupParameterOnly)
		{
			// The owner is rebound on every call, even when both halves below are already done;
			// both halves read it.
			m_Owner = charaHndl;
			if( m_SetupedParameter == false )
			{
				// The parameter half needs only database lookups and the owner's character data,
				// so it can run before the model is loaded.
				DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;

				// 勝利IDを取得する。
				m_BattleWinID = dbMng.NamedListDB.GetParam(m_Owner.CharaParam.NamedType).m_BattleWinID;

				// AI設定。
				SetupAI();

                // スキルアクションデータ作成。
                SetupSkillActionData();

				// 設定完了![パラメータ]
				m_SetupedParameter = true;
			}

			// The resource half needs the loaded model for the shadow bones and the body locator.
			// Passing setupParameterOnly true defers it, and a later call with false completes it
			// without rebuilding the parameter half.
			if( setupParameterOnly == false && m_SetupedResource == false )
			{
				// 影設定。
				SetupShadow();

				// コリジョン作成。
				SetupCollision();

				// 設定完了![リソース]
				m_SetupedResource = true;
			}
		}

		//------------------------------------------------------
		//! 破棄
		//------------------------------------------------------
		public void Destroy()
		{
			// Every other method reads the owner, so this must be the last call on the instance.
			// Each command is cleared before the list is dropped, and the effect handlers go back
			// to the effect cache.
			m_Owner = null;

			m_ExecCommand = null;
			if( m_Commands != null )
			{
				for( int i=0; i<m_Commands.Count; ++i )
				{
					m_Commands[i].Clear();
				}
				m_Commands.Clear();
				m_Commands = null;
			}

			m_BattleAIData = null;

            if( m_SAPs != null )
            {
                m_SAPs.Clear();
                m_SAPs = null;
            }
            if( m_SAGs != null )
            {
                m_SAGs.Clear();
                m_SAGs = null;
            }
            m_SkillActionPlayer = null;

			DetachDeadEffectHandler();
			DetachStunOccurEffect();
			DetachStunEffect();

			SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.DestroyToCache(m_SmokeEffectHandler);
			m_SmokeEffectHandler = null;
		}

		//------------------------------------------------------
		//! コリジョンのセットアップ
		//------------------------------------------------------
		private void SetupCollision()
		{
			// TouchCollider is reused only when it is already a SphereCollider. If it is null or
			// another collider type, a new SphereCollider is added and replaces the reference. The
			// sphere is centred on the body locator with a fixed radius of 0.36.
			SphereCollider sphereCollider = m_Owner.TouchCollider as SphereCollider;
			if( sphereCollider == null )
			{
				m_Owner.TouchCollider = m_Owner.gameObject.AddComponent<SphereCollider>();
				sphereCollider = m_Owner.TouchCollider as SphereCollider;
			}

			sphereCollider.center = m_Owner.CharaAnim.GetLocatorPos(CharacterDefine.eLocatorIndex.Body, true);
			sphereCollider.radius = 0.36f;
		}

        //------------------------------------------------------
        //! SkillAction取得。
        //------------------------------------------------------
        public Dictionary<string, SkillActionPlan>		SAPs	{ get { return m_SAPs; } }
        public Dictionary<string, SkillActionGraphics>	SAGs	{ get { return m_SAGs; } }

        //------------------------------------------------------
        //! データ設定。
        //------------------------------------------------------
        public bool PreparedEffectWasFromSkillAction { get; set; }
        /// <summary>
        /// Builds both lookup tables from ID lists that depend on the character, the weapon and
        /// whether the player controls it. IDs the database cannot find are skipped, and when two
        /// IDs resolve to the same m_ID the later entry replaces the earlier one.
        /// </summary>
        private void SetupSkillActionData()
        {
            DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;

            //----------------------------------------------------------
            // SkillActionGraphicsを構築。
            //----------------------------------------------------------
            {
                m_SAGs = new Dictionary<string, SkillActionGraphics>();
                string[] saIDs = CharacterUtility.GetSAGIDs( m_Owner.CharaParam, m_Owner.WeaponParam, m_Owner.IsUserControll );
                for( int i=0; i<saIDs.Length; ++i )
                {
                    SkillActionGraphics sag = dbMng.FindSAG( saIDs[i] );
                    if( sag != null )
                    {
                        m_SAGs.AddOrReplace( sag.m_ID, sag );
                    }
                }
            }

            //----------------------------------------------------------
            // SkillActionPlanを構築。
            //----------------------------------------------------------
            {
                m_SAPs = new Dictionary<string, SkillActionPlan>();
                string[] saIDs = CharacterUtility.GetSAPIDs( m_Owner.CharaParam, m_Owner.WeaponParam, m_Owner.IsUserControll );
                for( int i=0; i<saIDs.Length; ++i )
                {
                    SkillActionPlan sap = dbMng.FindSAP( saIDs[i] );
                    if( sap != null )
                    {
                        m_SAPs.AddOrReplace( sap.m_ID, sap );
                    }
                }
            }
        }

        //------------------------------------------------------
        //! SkillActionで利用するエフェクトID群を取得。
        //------------------------------------------------------
        public Dictionary<string, int> GetEffectIDFromSkillAction()
        {
            // Merges the per-element effect ID counts from every graphics and plan entry, summing
            // counts that share a key. For example, graphics giving {"a":2} and a plan giving
            // {"a":1,"b":3} produce {"a":3,"b":3}; with neither table built, the result is empty.
            Dictionary<string, int> retEffectIDs = new Dictionary<string, int>();

            if( m_SAGs != null )
            {
                foreach( string key in m_SAGs.Keys )
                {
                    Dictionary<string, int> effectIDs = m_SAGs[key].GetEffectIDs( m_Owner.CharaParam.ElementType );
                    foreach( string innerKey in effectIDs.Keys )
                    {
                        if( retEffectIDs.ContainsKey( innerKey ) == true )
                        {
                            retEffectIDs[innerKey] += effectIDs[innerKey];
                        }
                        else
                        {
                            retEffectIDs.Add( innerKey, effectIDs[innerKey] );
                        }
                    }
                }
           }

            if( m_SAPs != null )
            {
                foreach( string key in m_SAPs.Keys )
                {
                    Dictionary<string, int> effectIDs = m_SAPs[key].GetEffectIDs( m_Owner.CharaParam.ElementType );
                    foreach( string innerKey in effectIDs.Keys )
                    {
                        if( retEffectIDs.ContainsKey( innerKey ) == true )
                        {
                            retEffectIDs[innerKey] += effectIDs[innerKey];
                        }
                        else
                        {
                            retEffectIDs.Add( innerKey, effectIDs[innerKey] );
                        }
                    }
                }
            }

            return retEffectIDs;
        }

		//------------------------------------------------------
		//! パラメータセットアップ
		//------------------------------------------------------
		public CharacterBattleParam Param { get { return m_Param; } }

		/// <summary>
		/// Creates a fresh parameter object and fresh commands, then clears the remembered single
		/// targets. The commands read the owner, so Setup must have run first.
		/// </summary>
		public void SetupParams( float[] townBuffParams )
		{
			m_Param = new CharacterBattleParam();
			m_Param.SetupParams( m_Owner, townBuffParams );

			SetupCommandDatas(null);
			ResetOldSingleTargetIndices();
		}

		public void SetupParams( BattleSystemDataForPL bsdForPL, float[] townBuffParams )
		{
            // Adopts the parameter object held by bsdForPL instead of creating one, and passes its
            // command array as a pool. Those objects are therefore shared with bsdForPL and
            // reconfigured by the Setup calls rather than replaced.
            m_Param = bsdForPL.Param;
			m_Param.SetupParams( m_Owner, townBuffParams );

			SetupCommandDatas(bsdForPL.Cmds);
			ResetOldSingleTargetIndices();
		}

		//------------------------------------------------------
		//! 全パラメータリセット
		//------------------------------------------------------
		public void ResetAllParameter()
		{
			// Full restore, also used for revival: the alive state and full HP come back, and
			// every buff, abnormal state, barrier, regene, guard, recast and stun is cleared.
			// RecastZero walks m_Commands, so SetupParams must have run first.
			m_Param.SetDeadDetail( BattleDefine.eDeadDetail.Alive );
			m_Param.RecoveryFullHp();
			m_Param.ResetResistElementAll();
			m_Param.ResetStatusBuffAll();
			m_Param.ResetNextBuffAll();
			m_Param.ResetStateAbnormalAll();
			m_Param.ResetStateAbnormalDisableBuff();
			m_Param.ResetStateAbnormalAddProbabilityBuff();
			m_Param.ResetWeakElementBonusBuff();
			m_Param.ResetHateChange();	// 生存時
			m_Param.ResetRegene();
			m_Param.ResetBarrier();
			m_Param.GuardOff();
			m_Param.MemberChangeRecastZero();
			RecastZero();
			ResetStun();
			ResetStuner();
			m_Param.SetWasAttacked( false );
			m_Param.SetWasAttackedOnSleeping( false );
		}

		//------------------------------------------------------
		//! 死亡時したときのパラメーター Reset
		//------------------------------------------------------
		private void ResetOnDead()
		{
			// Called from RequestDeadMode. Unlike ResetAllParameter, it leaves the dead detail and
			// HP alone, so the character stays dead while its buffs, states, recasts and stun are
			// cleared.
			m_Param.ResetResistElementAll();
			m_Param.ResetStatusBuffAll();
			m_Param.ResetNextBuffAll();
			m_Param.ResetStateAbnormalAll();
			m_Param.ResetStateAbnormalDisableBuff();
			m_Param.ResetStateAbnormalAddProbabilityBuff();
			m_Param.ResetWeakElementBonusBuff();
			m_Param.ResetHateChange();	// 死亡時
			m_Param.ResetHateChange();	// 死亡時
			m_Param.ResetBarrier(); 
			m_Param.GuardOff();
			m_Param.MemberChangeRecastZero();
			RecastZero();
			ResetStun();
			ResetStuner();
			m_Param.SetWasAttacked( false );
			m_Param.SetWasAttackedOnSleeping( false );
		}

        //------------------------------------------------------
        //! 復活時のパラメーター Reset
        //------------------------------------------------------
        public void ResetOnRevival()
        {
            // Revival reuses the full reset, so a revived character returns alive at full HP with
            // no buffs or recasts.
            ResetAllParameter();
        }

        //------------------------------------------------------
        //! ウェーブ前処理。
        //------------------------------------------------------
        public void WavePreProcess(int waveIndex)
        {
			// At each wave start, guard and stun state are cleared while buffs, abnormal states
			// and recasts carry over.
			m_Param.GuardOff();
			ResetStun();
			ResetStuner();
        }

		//------------------------------------------------------
		//! ターン開始時処理
		//------------------------------------------------------
		public void TurnStartProcess( CharacterHandler turnOwner )
		{
			// Dead characters skip turn start entirely, so their stun gauge does not decay.
			if( m_Param.IsDead() == true )
			{
				return;
			}

			bool isTurnOwner = turnOwner == m_Owner;

			// 自分のターンになったらガード解除
			if( isTurnOwner == true )
			{
				// Only the character whose turn begins drops its guard and loses stun gauge. The
				// decrease goes through CalcStunValue, so the gauge stops at 0 instead of going
				// negative.
				m_Param.GuardOff();

				// スタン継続時控除
				CalcStunValue( BattleCommandParser.CalcStunDecreaseValueOnTurnStart() );
			}
		}

		//------------------------------------------------------
		//! ターン終了処理
		//------------------------------------------------------
		public void TurnEndProcess( CharacterHandler turnOwner )
		{
			// Pending death is applied first, so a character that died this turn skips all of the
			// aging below.
			m_Param.UpdateDeadDetailIfReady();
			if( m_Param.IsDead() == true )
			{
				return;
			}

			// 自分のターンだったか
			bool isTurnOwner = turnOwner == m_Owner;

			// 状態異常がかかっているかをチェック (次で解除されてしまうため現在をチェック)
			bool isEnableStateAbnormal = m_Param.IsEnableStateAbnormalAny();

			// 耐性補正
			m_Param.DecreaseTurnResistElementAll( isTurnOwner );

			// ステータス変化
			m_Param.DecreaseTurnStatusBuffAll( isTurnOwner );

			// 状態異常
			m_Param.DecreaseTurnStateAbnormalAll( isTurnOwner );
			// The abnormal state was sampled before DecreaseTurnStateAbnormalAll because that
			// decrement can expire it. The earlier value lets the end of this method detect a
			// recovery that happened this turn.
			m_Param.GetStateAbnormalDisableBuff().DecreaseTurn( isTurnOwner );
			m_Param.GetStateAbnormalAddProbabilityBuff().DecreaseTurn( isTurnOwner );

			// 睡眠時にダメージを受けたか
			if( m_Param.CanPossibleCancelSleep() == true )
			{
				// Sleep is removed here, apart from its turn count, whenever
				// CanPossibleCancelSleep reports it.
				m_Param.ResetStateAbnormal( eStateAbnormal.Sleep );
			}

			// バリアが張られている。ダメージを受けたならカウント -1。
			if( m_Param.WasAttacked() == true )
			{
				// The barrier loses one count per turn end in which the character was attacked,
				// however many hits it took. The attacked flag is cleared further down.
				m_Param.DecreaseBarrier();
			}

			// 使用済みバフを削除。
			m_Param.ResetNextBuffIfUsed();

			// ターン系バフ減少。
			m_Param.GetWeakElementBonusBuff().DecreaseTurn( isTurnOwner );

			// 敵視
			m_Param.GetHateChange().DecreaseTurn( isTurnOwner );

			// リジェネ
			m_Param.GetRegene().DecreaseTurn( isTurnOwner );

			// スタン付与者はクリア
			ResetStuner();

			// 自分のリキャストを -1
			RecastDecrement();

			// スキル実行後の終了処理
			bool isStunRecover = false;
			// RecastDecrement above ticks every command of every living character at each turn
			// end. Only afterward does the owner's executed command get RecastFull, so the command
			// just used starts at full and counts down from the next turn end. Stun ends only at
			// the owner's own turn end.
			if( isTurnOwner )
			{
				// スタン状態は自分のターンで解除
				isStunRecover = ResetStunIfStun();

				// 指定対象はそのターンだけ有効にする。
				if( m_ExecCommand != null )
				{
					// Only single-target commands remember MyParty.SingleTargetIndex: index 1 for
					// an opposing target and index 0 for an ally. GetOldSingleTargetIndex reads
					// these back later.
					switch( m_ExecCommand.MainSkillTargetType )
					{
						// 敵単体。
						case eSkillTargetType.TgtSingle:
						{
							m_OldSingleTargetIndices[1] = MyParty.SingleTargetIndex;
						}
						break;

						// 味方単体。
						case eSkillTargetType.MySingle:
						{
							m_OldSingleTargetIndices[0] = MyParty.SingleTargetIndex;
						}
						break;
					}

					// アビチャージ
					if( m_ExecCommand == GetUniqueSkillCommandData() )
					{
						// The unique skill empties the charge count, and any other executed
						// command adds 1 to it.
						m_Param.SetChargeCount( 0 );
					}
					else
					{
						m_Param.CalcChargeCount( 1 );
					}

					// ターン終了で対象のクールタイムを全開
					m_ExecCommand.RecastFull();
				}

                // AI。実行コマンド終了後の設定。
				if( IsEnableAI() == true )
				{
					// AI flag writes chosen for the executed action are committed only at the
					// owner's own turn end, and only for characters with an AI ID.
					ApplyAIWriteFlag();
				}
			}

			// 使ったコマンド情報をクリア。
			if( m_ExecCommand != null )
			{
				// Runs for every living character, not only the owner, so a command set through
				// SetTogetherAttackCommand is also released here, with its solve result cleared
				// first.
				m_ExecCommand.SolveResult.Clear();
				m_ExecCommand = null;
			}

			// 攻撃判定のためのフラグを無効にする
			m_Param.SetWasAttacked( false );
			// With both attacked flags cleared, the block below returns the character to idle with
			// a 0.25 second blend only when an abnormal state or stun was present at the start of
			// this call and none remains now.
			m_Param.SetWasAttackedOnSleeping( false );

			// 他、ターン終了時に行われてた処理.
			if( m_Param.IsEnableStateAbnormalAny() == false && IsStun() == false )
			{
				// 状態異常、気絶が解除されたとき.
				if( isEnableStateAbnormal == true || isStunRecover == true )
				{
					// 待機に戻る.
					RequestIdleMode( 0.25f );
				}
			}
		}

		//------------------------------------------------------
		//! UIステータスアイコン用フラグ取得
		//------------------------------------------------------
		public sbyte[] GetFlagForUIStatusIcon( )
		{
			// Layout of the 30 slots: 0 stun; from 1 the status buff flags; from 7 the abnormal
			// flags; from 15 the resist element flags; 21 the add-probability buff sign; 22 the
			// disable buff; 23 the weak element bonus; 24 to 26 the next attack, magic and
			// critical buffs; 27 the barrier; 28 the hate sign; 29 regene. The fixed starts leave
			// room for six status buff flags, eight abnormal flags and six resist flags.
			sbyte[] flagbinIcon = new sbyte[30];

			if( IsStun() == true )
			{
				flagbinIcon[0] = 1;
			}
			else
			{
				flagbinIcon[0] = 0;
			}
			int[] statusBuffFlags = m_Param.GetStatusBuffFlags();
			for( int i = 0; i < statusBuffFlags.Length; i++ )
			{
				// Status buff and resist flags are copied as their integer values cast to sbyte,
				// so signs such as -1 pass through unchanged.
				flagbinIcon[1 + i] = (sbyte)statusBuffFlags[i];
			}
			bool[] stateAbnormal = m_Param.GetStateAbnormalFlags();
			for( int i = 0; stateAbnormal.Length > i; i++ )
			{
				flagbinIcon[7 + i] = (sbyte)( stateAbnormal[i] ? 1 : 0 );
			}
			int[] resistElementFlags = m_Param.GetResistElementFlags();
			for( int i = 0; i < resistElementFlags.Length; i++ )
			{
				flagbinIcon[15 + i] = (sbyte)resistElementFlags[i];
			}
			float stateAbnormalAddProbabilityBuffVal = m_Param.GetStateAbnormalAddProbabilityBuffValue();
			// Encoded as the sign of the value: positive gives 1, negative gives -1, zero gives 0.
			// Slot 28 uses the same rule for hate.
			if( 0 < stateAbnormalAddProbabilityBuffVal )
			{
				//1
				flagbinIcon[21] = 1;
			}
			else if( 0 > stateAbnormalAddProbabilityBuffVal )
			{
				//-1
				flagbinIcon[21] = -1;
			}
			else
			{
				flagbinIcon[21] = 0;
			}
			bool stateAbnormalDisableBuffVal = m_Param.GetStateAbnormalDisableBuffValue();
			if( stateAbnormalDisableBuffVal == true)
			{
				//1
				flagbinIcon[22] = 1;
			}
			else
			{
				//0
				flagbinIcon[22] = 0;
			}
			float weakElementBonusBuffValue = m_Param.GetWeakElementBonusBuffValue();
			// Only a positive value sets this slot; a negative one shows as 0, unlike slots 21 and
			// 28.
			if( 0f < weakElementBonusBuffValue)
			{
				//1
				flagbinIcon[23] = 1;
			}
			else
			{
				//0
				flagbinIcon[23] = 0;
			}
			float nextBuffValue = m_Param.GetNextBuffCoef( BattleDefine.eNextBuff.Attack );
			if( 0f < nextBuffValue )
			{
				//1
				flagbinIcon[24] = 1;
			}
			else
			{
				//0
				flagbinIcon[24] = 0;
			}
			nextBuffValue = m_Param.GetNextBuffCoef( BattleDefine.eNextBuff.Magic );
			if( 0f < nextBuffValue )
			{
				//1
				flagbinIcon[25] = 1;
			}
			else
			{
				//0
				flagbinIcon[25] = 0;
			}
			nextBuffValue = m_Param.GetNextBuffCoef( BattleDefine.eNextBuff.Critical );
			if( 0f < nextBuffValue )
			{
				//1
				flagbinIcon[26] = 1;
			}
			else
			{
				//0
				flagbinIcon[26] = 0;
			}
			float barrierCutRatioBuffValue = m_Param.GetBarrierCutRatio();
			if( 0f < barrierCutRatioBuffValue )
			{
				//1
				flagbinIcon[27] = 1;
			}
			else
			{
				//0
				flagbinIcon[27] = 0;
			}
			float hateValue = m_Param.GetHateChangeValue();
			if( 0f < hateValue )
			{
				//1
				flagbinIcon[28] = 1;
			}
			else if( 0f > hateValue )
			{
				//-1
				flagbinIcon[28] = -1;
			}
			else
			{
				//0
				flagbinIcon[28] = 0;
			}

			// Regene is read from its enabled state rather than from a value.
			if( m_Param.GetRegene().IsEnable() == true )
			{
				// 回復
				flagbinIcon[29] = 1;
			}
			else
			{
				flagbinIcon[29] = 0;
			}

			return flagbinIcon;
		}

		//------------------------------------------------------
		//! 合体攻撃可能か
		//------------------------------------------------------
		public bool CanBeTogetherAttack()
		{
			// プレイヤー側のみ
			if( MyParty.IsPlayerParty == false )
			{
				// Each check here blocks a together attack on its own, so only a living
				// player-side character free of paralysis, sleep, silence and stun can join.
				return false;
			}
			// 麻痺している
			if( m_Param.IsEnableStateAbnormal( eStateAbnormal.Paralysis ) == true )
			{
				return false;
			}
			// 睡眠中
			if( m_Param.IsEnableStateAbnormal( eStateAbnormal.Sleep ) == true )
			{
				return false;
			}
			// 沈黙で不能
			if( m_Param.IsEnableStateAbnormal( eStateAbnormal.Silence ) == true )
			{
				return false;
			}
			// スタンしている
			if( IsStun() == true )
			{
				return false;
			}
			// 死亡している
			if( m_Param.IsDead() == true )
			{
				return false;
			}

			return true;
		}

		//------------------------------------------------------
		//! 実行したコマンドのインデックス
		//------------------------------------------------------
		public int		CommandNum		{ get { return ( m_Commands != null ) ? m_Commands.Count : 0; } }

		/// <summary>
		/// Set by RequestCommandMode or SetTogetherAttackCommand and cleared in TurnEndProcess, so
		/// it is non-null between choosing a command and the end of that turn. CommandNum above is
		/// 0 before SetupParams and does not count the unique skill.
		/// </summary>
		public BattleCommandData	ExecCommand				{ get { return m_ExecCommand; } }

		public int		TogetherAttackChainCount		{ get { return m_TogetherAttackChainCount; } }

		//------------------------------------------------------
		//! コマンドデータ作成
		//------------------------------------------------------
		private void SetupCommandDatas( BattleCommandData[] pool )
		{
			// For a player-controlled character, the list is the normal attack, then the class
			// skills, then a weapon skill if the weapon has one, numbered 0, 1, 2 and so on in
			// that order. The unique skill is built separately with index -1 and kept out of the
			// list. Enemies get class skills only.
			BattleCommandData cmd = null;

			m_Commands = new List<BattleCommandData>();

			if( m_Owner.IsUserControll )
			{
				int no = 0;

				// 通常攻撃
				cmd = new BattleCommandData();
				// The normal attack is built new each time and is not taken from the pool, so pool
				// slots start at the first class skill.
				cmd.Setup(
					BattleCommandData.eCommandType.NormalAttack,
					no++,
					m_Owner,
					0,	// ダミー
					1,	// ダミー
					1,	// ダミー
					0,	// ダミー
					-1,
					true
				);
				m_Commands.Add(cmd);

				// クラススキル
				for( int i = 0 ; i < m_Owner.CharaParam.ClassSkillLearnDatas.Count ; ++i ){
					// Pool slot i goes to class skill i; when the pool is null or too short, a new
					// command is created instead.
					if( pool != null && i < pool.Length ){
						cmd = pool[i];
					}else{
						cmd = new BattleCommandData();
					}
					cmd.Setup(
						BattleCommandData.eCommandType.Skill,
						no++,
						m_Owner,
						m_Owner.CharaParam.ClassSkillLearnDatas[i].SkillID,
						m_Owner.CharaParam.ClassSkillLearnDatas[i].SkillLv,
						m_Owner.CharaParam.ClassSkillLearnDatas[i].SkillMaxLv,
						m_Owner.CharaParam.ClassSkillLearnDatas[i].TotalUseNum,
						m_Owner.CharaParam.ClassSkillLearnDatas[i].ExpTableID,
						true
					);
					m_Commands.Add(cmd);
				}

				// 武器スキル
				if( m_Owner.WeaponParam != null && m_Owner.WeaponParam.SkillLearnData.SkillID != -1 ){
					// m_Commands.Count - 1 is the number of pool slots used so far, because the
					// normal attack takes a list slot but no pool slot. With two class skills, the
					// list holds 3 entries here, so the weapon skill takes pool[2].
					if( pool != null && m_Commands.Count - 1 < pool.Length ){
						cmd = pool[m_Commands.Count - 1];
					}else{
						cmd = new BattleCommandData();
					}
					cmd.Setup(
						BattleCommandData.eCommandType.WeaponSkill,
						no++,
						m_Owner,
						m_Owner.WeaponParam.SkillLearnData.SkillID,
						m_Owner.WeaponParam.SkillLearnData.SkillLv,
						m_Owner.WeaponParam.SkillLearnData.SkillMaxLv,
						m_Owner.WeaponParam.SkillLearnData.TotalUseNum,
						m_Owner.WeaponParam.SkillLearnData.ExpTableID,
						true
					);
					m_Commands.Add(cmd);
				}

				// ユニークスキル
				if( pool != null && m_Commands.Count - 1 < pool.Length ){
					m_UniqueSkillCommand = pool[m_Commands.Count - 1];
				}else{
					m_UniqueSkillCommand = new BattleCommandData();
				}
				m_UniqueSkillCommand.Setup(
						BattleCommandData.eCommandType.UniqueSkill,
						-1,
						m_Owner,
						m_Owner.CharaParam.UniqueSkillLearnData.SkillID,
						m_Owner.CharaParam.UniqueSkillLearnData.SkillLv,
						m_Owner.CharaParam.UniqueSkillLearnData.SkillMaxLv,
						m_Owner.CharaParam.UniqueSkillLearnData.TotalUseNum,
						m_Owner.CharaParam.UniqueSkillLearnData.ExpTableID,
						false
				);
			}
			else
			{
				// クラススキル
				for( int i = 0 ; i < m_Owner.CharaParam.ClassSkillLearnDatas.Count ; ++i )
				{
					// Enemy commands are created new here, indexed from 0 by class skill position.
					// They pass each skill's IsConfusionSkillID where the player branch passes
					// true.
					cmd = new BattleCommandData();
					cmd.Setup(
						BattleCommandData.eCommandType.Skill,
						i,
						m_Owner,
						m_Owner.CharaParam.ClassSkillLearnDatas[i].SkillID,
						m_Owner.CharaParam.ClassSkillLearnDatas[i].SkillLv,
						m_Owner.CharaParam.ClassSkillLearnDatas[i].SkillMaxLv,
						m_Owner.CharaParam.ClassSkillLearnDatas[i].TotalUseNum,
						m_Owner.CharaParam.ClassSkillLearnDatas[i].ExpTableID,
						m_Owner.CharaParam.ClassSkillLearnDatas[i].IsConfusionSkillID
					);
					m_Commands.Add(cmd);
				}

				// ユニークスキル
				m_UniqueSkillCommand = new BattleCommandData();
				m_UniqueSkillCommand.Setup(
						BattleCommandData.eCommandType.UniqueSkill,
						-1,
						m_Owner,
						m_Owner.CharaParam.UniqueSkillLearnData.SkillID,
						m_Owner.CharaParam.UniqueSkillLearnData.SkillLv,
						m_Owner.CharaParam.UniqueSkillLearnData.SkillMaxLv,
						m_Owner.CharaParam.UniqueSkillLearnData.TotalUseNum,
						m_Owner.CharaParam.UniqueSkillLearnData.ExpTableID,
						m_Owner.CharaParam.UniqueSkillLearnData.IsConfusionSkillID
				);
			}
		}

		//------------------------------------------------------
		//! コマンドデータリスト取得
		//------------------------------------------------------
		public List<BattleCommandData> GetCommandDatas()
		{
			return m_Commands;
		}

		//------------------------------------------------------
		//! 指定番目のコマンドデータ取得
		//------------------------------------------------------
		public BattleCommandData GetCommandDataAt( int commandIndex )
		{
			// There is no range check; an index outside m_Commands throws
			// ArgumentOutOfRangeException from the List indexer.
			return m_Commands[commandIndex];
		}

		//------------------------------------------------------
		//! ユニークスキルコマンドデータリスト取得
		//------------------------------------------------------
		public List<BattleCommandData> GetUniqueSkillCommandDatas()
		{
			// Returns a new one-element list on each call, so changing the list does not replace
			// m_UniqueSkillCommand.
			return new List<BattleCommandData>{ m_UniqueSkillCommand };
		}

		//------------------------------------------------------
		//! ユニークスキルのコマンドを取得
		//------------------------------------------------------
		public BattleCommandData GetUniqueSkillCommandData()
		{
			return m_UniqueSkillCommand;
		}

		//------------------------------------------------------
		//! コマンドが実行可能か
		//------------------------------------------------------
		public bool CanBeExecCommand( int commandIndex )
		{
			// Silence blocks only skill-type commands; normal attack and guard pass the type
			// check. Any command with recast above 0 is then refused. An index outside m_Commands
			// throws.
			BattleCommandData cmd = m_Commands[commandIndex];

			// コマンドタイプごとのチェック
			switch( cmd.CommandType )
			{
				case BattleCommandData.eCommandType.NormalAttack:
					break;
				case BattleCommandData.eCommandType.Guard:
					break;
				case BattleCommandData.eCommandType.Skill:
				case BattleCommandData.eCommandType.WeaponSkill:
				case BattleCommandData.eCommandType.UniqueSkill:
					// 沈黙
					if( m_Param.IsEnableStateAbnormal( eStateAbnormal.Silence ) == true )
					{
						// 他と違い、使用不可なので false を返す。
						return false;
					}
					break;
			}

			// Recast
			if( cmd.RecastVal > 0 ){
				return false;
			}
			return true;
		}

		//------------------------------------------------------
		//! リキャストを最大に
		//------------------------------------------------------
		public void RecastFull()
		{
			// This loop and the two below cover only m_Commands, so they leave the unique skill
			// command's recast untouched.
			for( int i=0; i<m_Commands.Count; ++i )
			{
				m_Commands[i].RecastFull();
			}
		}

		//------------------------------------------------------
		//! リキャストを0に
		//------------------------------------------------------
		public void RecastZero( bool recastRecoveredFlg = false )
		{
			for( int i=0; i<m_Commands.Count; ++i )
			{
				m_Commands[i].RecastZero(recastRecoveredFlg);
			}
		}

		//------------------------------------------------------
		//! コマンドのリキャストデクリメント
		//------------------------------------------------------
		public void RecastDecrement()
		{
			for( int i=0; i<m_Commands.Count; ++i )
			{
				m_Commands[i].CalcRecast( -1 );
			}
		}

		//------------------------------------------------------
		//! リキャストタイムの短縮
		//! @note クロノストップを受けたら初期リキャストタイムの半分に
		//------------------------------------------------------
		public void RecastChange(float ratio)
		{
			for(int i=0; i<m_Commands.Count; ++i)
			{
				// Adds RecastMax times ratio, truncated toward zero by the int cast. For RecastMax
				// 5 and ratio -0.5, the product -2.5 becomes -2, so CalcRecast(-2) is applied.
				m_Commands[i].CalcRecast((int)(m_Commands[i].RecastMax * ratio));
			}
		}

		//------------------------------------------------------
		//! スタン処理 [start]
		//------------------------------------------------------
		// 現在スタンしているか	
		public bool IsStun() { return m_IsStun; }

		// スタン値の割合
		public float GetStunRatio() { return m_StunValue / BattleUtility.DefVal( eBattleDefineDB.StunValueMax ); }

		// スタン値取得.
		public float GetStunValue() { return m_StunValue; }

		// スタン値加算
		public float CalcStunValue( float value )
		{
			// Example with a maximum of 100: 90 plus 30 stores 100, and 10 minus 30 stores 0.
			// GetStunRatio divides by the same maximum, so a value of 50 gives 0.5.
			m_StunValue += value;
			m_StunValue  = Mathf.Clamp( m_StunValue, 0.0f, BattleUtility.DefVal( eBattleDefineDB.StunValueMax ) );
			return m_StunValue;
		}

		// スタン判定・適用
		public bool JudgeAndApplyStun()
		{
			// Turns stun on only at the transition. Once m_IsStun is set, this returns false until
			// ResetStun clears it, so a true result marks the single moment the stun begins.
			if( m_IsStun == false && GetStunRatio() >= 1.0f )
			{
				m_IsStun = true;
				return true;
			}
			return false;
		}

		// スタンならスタン値をリセット
		public bool ResetStunIfStun()
		{
			// Returns whether a stun was actually cleared; TurnEndProcess uses that to decide
			// whether to return to idle.
			if( m_IsStun )
			{
				ResetStun();
				return true;
			}
			return false;
		}

		// スタン値をリセット
		public void ResetStun()
		{
			m_IsStun  = false;
			m_StunValue = 0.0f;
		}

		// スタン付与者フラグ
		public bool IsStunerJudged() { return m_IsStunerJudged; }
		public void SetIsStunerJudged( bool isStunerJudged ) { m_IsStunerJudged = isStunerJudged; }

		// 今回スタンを付与したか
		public bool IsStunerApply() { return m_IsStunerApply; }
		public void SetIsStunerApply( bool isStunerApply ) { m_IsStunerApply = isStunerApply; }

		// スタン付与関連フラグをリセット
		public void ResetStuner()
		{
			// Clears both per-turn flags together.
			m_IsStunerJudged = false;
			m_IsStunerApply  = false;
		}

		public void AttachStunOccurEffect ()
		{
			// Skipped during the unique skill scene, so no stun visuals appear there.
			if( m_IsInUniqueSkillScene ){ return; }

			// The effect is drawn one sorting step above the character.
			int sortOrder = ( m_Owner.CharaAnim.GetSortingOrder () + 1 );

			// Player effects hang from the character root at a fixed offset with a 180 degree Y
			// turn; other characters use the overhead locator with no offset or rotation.
			if( m_Owner.CharaResource.ResourceType == eCharaResourceType.Player )
			{
				Transform baseTransform = m_Owner.CacheTransform;
				Vector3   localPos      = BattleDefine.PL_STUN_OFFSET;
				m_StunOccurEffectHandler = 
					SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.PlayUnManaged(
						"ef_btl_stun_occur", localPos, Quaternion.Euler( 0.0f, 180.0f, 0.0f ), baseTransform,
						true, WrapMode.ClampForever, sortOrder, 1.0f, false );
			}
			else
			{
				Transform locator  = m_Owner.CharaAnim.GetLocator( CharacterDefine.eLocatorIndex.OverHead );
				Vector3   localPos = Vector3.zero;
				m_StunOccurEffectHandler = 
					SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.PlayUnManaged(
						"ef_btl_stun_occur", localPos, Quaternion.Euler( 0.0f, 0.0f, 0.0f ), locator,
						true, WrapMode.ClampForever, sortOrder, 1.0f, false );
			}

			if( m_StunOccurEffectHandler != null )
			{
				// 向き
				if( m_Owner.CharaAnim.Dir == CharacterDefine.eDir.L ){
					// Facing left mirrors the effect on X. The whole local scale is replaced here,
					// while AttachStunEffect changes only the X component.
					m_StunOccurEffectHandler.CacheTransform.localScale = new Vector3( -1, 1, 1 );
				}
				else
				{
					m_StunOccurEffectHandler.CacheTransform.localScale = Vector3.one;
				}

				// debug
				Transform wandTemp = m_StunOccurEffectHandler.m_MsbHndl.transform.Find( "pl_tarai" );
				Transform bookTemp = m_StunOccurEffectHandler.m_MsbHndl.transform.Find( "en_book" );

				// The two children switch on by resource type, and only when both named children
				// exist.
				if( wandTemp != null && bookTemp != null )
				{
					wandTemp.gameObject.SetActive( m_Owner.CharaResource.ResourceType == eCharaResourceType.Player );
					bookTemp.gameObject.SetActive( m_Owner.CharaResource.ResourceType == eCharaResourceType.Enemy );
				}
			}
		}

		/// <summary>
		/// Returns the effect to the cache. Update calls this when the effect stops playing, and
		/// Destroy calls it too.
		/// </summary>
		private void DetachStunOccurEffect()
		{
			if( m_StunOccurEffectHandler != null )
			{
				SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.DestroyToCache( m_StunOccurEffectHandler );
				m_StunOccurEffectHandler = null;
			}
		}

		private void AttachStunEffect()
		{
			if( m_IsInUniqueSkillScene ){ return; }

			// Does nothing while a stun effect already exists, so repeated idle requests while
			// stunned keep a single looping effect. The facing is applied only when the effect is
			// created.
			if( m_StunEffectHandler == null )
			{
				int sortOrder = ( m_Owner.CharaAnim.GetSortingOrder() + 1 );

				if( m_Owner.CharaResource.ResourceType == eCharaResourceType.Player )
				{
					Vector3 localPos = BattleDefine.PL_STUN_OFFSET;
					m_StunEffectHandler = 
						SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.PlayUnManaged(
							"ef_btl_stun", localPos, Quaternion.Euler( 0.0f, 180.0f, 0.0f ), m_Owner.CacheTransform,
							true, WrapMode.Loop, sortOrder, 1.0f, false );

				}
				else
				{
					Transform locator  = m_Owner.CharaAnim.GetLocator( CharacterDefine.eLocatorIndex.OverHead );
					Vector3   localPos = Vector3.zero;
					m_StunEffectHandler = 
						SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.PlayUnManaged(
							"ef_btl_stun", localPos, Quaternion.Euler( 0.0f, 0.0f, 0.0f ), locator,
							true, WrapMode.Loop, sortOrder, 1.0f, false );
				}

				// 向き
				if( m_Owner.CharaAnim.Dir == CharacterDefine.eDir.L ){
					// 左向き.
					m_StunEffectHandler.CacheTransform.localScaleX( -1.0f );
				}
				else
				{
					m_StunEffectHandler.CacheTransform.localScaleX( 1.0f );
				}
			}
		}

		/// <summary>
		/// Called when entering dead, win, in and out modes, in the scene and result setups, and by
		/// idle once the character is no longer stunned.
		/// </summary>
		private void DetachStunEffect()
		{
			if( m_StunEffectHandler != null )
			{
				SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.DestroyToCache( m_StunEffectHandler );
				m_StunEffectHandler = null;
			}
		}

		//------------------------------------------------------------------------------

		//------------------------------------------------------
		//! BattleAIData取得
		//------------------------------------------------------
		public BattleAIData BattleAIData { get { return m_BattleAIData; } }

		//------------------------------------------------------
		//! AI設定。
		//------------------------------------------------------
		private void SetupAI()
		{
			// Looked up once, in the parameter half of Setup, by the character's AI ID.
			m_BattleAIData = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.FindBattleAIData( m_Owner.CharaParam.AIID );
		}

		//------------------------------------------------------
		//! AI有効か。
		//------------------------------------------------------
		public bool IsEnableAI()
		{
			// Looks only at the AI ID, not at whether SetupAI found data.
			if( m_Owner.CharaParam.AIID > -1 )
			{
				return true;
			}
			return false;
		}

		//------------------------------------------------------
		//! 通ったAI条件分岐ナンバーを登録。
		//------------------------------------------------------
		public void AddAIPatternChangeHitIndex( int patternChangeHitIndex )
		{
			// Repeated indices are ignored, so each index is recorded once.
			if( m_AIPatternChangeHitIndices.ContainsKey( patternChangeHitIndex ) == false )
			{
				m_AIPatternChangeHitIndices.Add( patternChangeHitIndex, true );
			}
		}

		//------------------------------------------------------
		//! 指定番目の条件分岐地をとおったか。
		//------------------------------------------------------
		public bool IsAIPatternChangeHitIndex( int patternChangeHitIndex )
		{
			return m_AIPatternChangeHitIndices.ContainsKey( patternChangeHitIndex );
		}

		//------------------------------------------------------
		//! 現在のAI設定番号を保持。
		//------------------------------------------------------
		public void SetAIPatternIndex( int patternIndex )
		{
			m_AIPatternIndex = patternIndex;
		}

		//------------------------------------------------------
		//! 現在のAI設定番号を取得。
		//------------------------------------------------------
		public int GetAIPatternIndex()
		{
			return m_AIPatternIndex;
		}

		//------------------------------------------------------
		//! フラグ配列取得。
		//------------------------------------------------------
		public List<BattleAIFlag> GetAIFlags()
		{
			return m_AIFlags;
		}

		//------------------------------------------------------
		//! フラグ1件取得。
		//------------------------------------------------------
		public bool GetAIFlag( int flagID )
		{
			// Linear search: the first entry with the ID decides, and an ID never written reads as
			// false.
			for( int i=0; i<m_AIFlags.Count; ++i )
			{
				if( m_AIFlags[i].m_ID == flagID )
				{
					return m_AIFlags[i].m_IsFlag;
				}
			}
			return false;
		}

		//------------------------------------------------------
		//! フラグ配列チェック。
		//------------------------------------------------------
		public bool JudgeAIFlags( List<BattleAIFlag> condFlags )
		{
			// Every condition must match, and an empty list passes. Because unwritten flags read
			// false, a condition asking for false passes for a flag that was never set.
			for( int i=0; i<condFlags.Count; ++i )
			{
				bool flag = GetAIFlag( condFlags[i].m_ID );
				if( flag != condFlags[i].m_IsFlag )
				{
					return false;
				}
			}
			return true;
		}

		//------------------------------------------------------
		//! フラグ書き込み予定配列を設定。
		//------------------------------------------------------
		public void SetAIWriteFlags( List<BattleAIFlag> aiWriteFlags )
		{
			m_AIWriteFlags = aiWriteFlags;
		}

		//------------------------------------------------------
		//! フラグ書き込み予定配列を取得。
		//------------------------------------------------------
		public List<BattleAIFlag> GetAIWriteFlags()
		{
			return m_AIWriteFlags;
		}

		//------------------------------------------------------
		//! フラグ書き込み予定配列値をフラグへ適用。
		//------------------------------------------------------
		public void ApplyAIWriteFlag()
		{
			if( m_AIWriteFlags == null )
			{
				return;
			}

			// Each pending write updates the matching stored flag or appends a new one. For
			// example, stored {3:on} with writes {3:off, 7:on} ends as {3:off, 7:on}.
			for( int i=0; i<m_AIWriteFlags.Count; ++i )
			{
				int writeFlagID      = m_AIWriteFlags[i].m_ID;
				bool writeFlagIsFlag = m_AIWriteFlags[i].m_IsFlag;

				int memberFlagIndex = -1;

				// ちゃんとまえにフラグの変更があればその値、なければ新規登録
				for( int j=0; j<m_AIFlags.Count; ++j )
				{
					if( m_AIFlags[j].m_ID == writeFlagID )
					{
						memberFlagIndex = j; break;
					}
				}

				// メンバーとして持ってるフラグ配列のほうに
				// ねらってるフラグが無かった場合は新規登録。
				if( memberFlagIndex == -1 )
				{
					BattleAIFlag aiFlag = new BattleAIFlag();
					aiFlag.m_ID     = writeFlagID;
					aiFlag.m_IsFlag = writeFlagIsFlag;
					m_AIFlags.Add( aiFlag );
				}
				else
				{
					m_AIFlags[memberFlagIndex].m_ID     = writeFlagID;
					m_AIFlags[memberFlagIndex].m_IsFlag = writeFlagIsFlag;
				}
			}
		}

		//------------------------------------------------------
		//! フラグ状態をログ用に組み立て。
		//------------------------------------------------------
		[System.Diagnostics.Conditional( "APP_DEBUG" )]
		public void LogAIFlags()
		{
			// Because of the Conditional attribute, calls compile away unless APP_DEBUG is
			// defined. The text takes the form id:ON or id:OFF joined by commas, for example
			// 3:ON,7:OFF.
			StringBuilder sb = new StringBuilder();
			sb.Append( "[AI] フラグ状態 :  " );
			for( int i=0; i<m_AIFlags.Count; ++i )
			{
				if( i != 0 )
				{
					sb.Append( "," );
				}
				sb.Append( m_AIFlags[i].m_ID );
				sb.Append( ":" );
				sb.Append( m_AIFlags[i].m_IsFlag ? "ON" : "OFF" );
			}
		}

		//------------------------------------------------------
		//! 今回書き込むフラグ配列値をログ用に組み立て。
		//------------------------------------------------------
		[System.Diagnostics.Conditional( "APP_DEBUG" )]
		public void LogAIWriteFlags()
		{
			if( m_AIWriteFlags == null )
			{
				return;
			}

			StringBuilder sb = new StringBuilder();
			sb.Append( "[AI] 今回書き込みフラグ :  " );
			for( int i=0; i<m_AIWriteFlags.Count; ++i )
			{
				if( i != 0 )
				{
					sb.Append( "," );
				}
				sb.Append( m_AIWriteFlags[i].m_ID );
				sb.Append( ":" );
				sb.Append( m_AIWriteFlags[i].m_IsFlag ? "ON" : "OFF" );
			}
		}

		//------------------------------------------------------
		//! 指定条件の対象AI行動実行回数を取得。
		//------------------------------------------------------
		public int GetAIExecedNum( int patternIndex, int conditionIndex )
		{
			// Pattern and condition pairs that were never recorded count as 0.
			string key = GetAIExecedKey( patternIndex, conditionIndex );
			if( m_AIExecedNums.ContainsKey( key ) )
			{
				return m_AIExecedNums[key];
			}
			return 0;
		}

		//------------------------------------------------------
		//! 指定条件の対象AI行動実行回数を設定。
		//------------------------------------------------------
		public void SetAIExecedNum( int patternIndex, int conditionIndex, int num )
		{
			// Overwrites any earlier count for the key.
			string key = GetAIExecedKey( patternIndex, conditionIndex );
			m_AIExecedNums.AddOrReplace( key, num );
		}

		//------------------------------------------------------
		//! 指定条件の対象AI行動実行回数を+1。
		//------------------------------------------------------
		public void IncrementAIExecedNum( int patternIndex, int conditionIndex )
		{
			// The first increment of a key stores 1.
			string key = GetAIExecedKey( patternIndex, conditionIndex );
			if( m_AIExecedNums.ContainsKey( key ) )
			{
				m_AIExecedNums[key] += 1;
			}
			else
			{
				m_AIExecedNums.Add( key, 1 );
			}
		}

		//------------------------------------------------------
		//! 指定AI行動を記録するためのキーを作成。
		//------------------------------------------------------
		private static string GetAIExecedKey( int patternIndex, int condtionIndex )
		{
			// Combines both indices into one dictionary key, such as "2_5" for pattern 2 and
			// condition 5.
			return string.Format( "{0}_{1}", patternIndex, condtionIndex );
		}

		//------------------------------------------------------
		//! 移動したかフラグ
		//------------------------------------------------------
		public bool IsMoveTo	{ get; set; }

		//------------------------------------------------------
		//! 攻撃時の移動先を取得
		//------------------------------------------------------
		public Vector3 GetMoveTargetPosOnAttack()
		{
			// Steps 0.5 forward in the facing direction in local space; the small Y nudge flips
			// sign along with the subtraction. From (1, 0, 0), facing right gives (1.5, -0.001, 0)
			// and facing left gives (0.5, 0.001, 0).
			Vector3 posFind = m_Owner.CacheTransform.localPosition;

			if( m_Owner.CharaAnim.Dir == CharacterDefine.eDir.R )
			{
				posFind += new Vector3( 0.5f, -0.001f, 0.0f );
			}
			else
			{
				posFind -= new Vector3( 0.5f, -0.001f, 0.0f );
			}

			return posFind;
		}

		//------------------------------------------------------
		//! 移動させる
		//------------------------------------------------------
		public void MoveToPosition( Vector3 startPos, Vector3 endPos, float speed )
		{
			// IsMoveTo is raised here, and UpdateOutMode waits for it to read false again before
			// finishing.
			IsMoveTo = true;

			// Snaps to the start position first, then tweens in local space at a constant speed.
			// On arrival the tween calls OnCompleteMoveTo on the owner's game object.
			m_Owner.CacheTransform.localPosition = startPos;
			iTween.MoveTo(m_Owner.gameObject, iTween.Hash("x", endPos.x, "y", endPos.y, "z", endPos.z, "islocal", true, "speed", speed, "easetype", iTween.EaseType.linear, "oncompletetarget", m_Owner.gameObject, "oncomplete", "OnCompleteMoveTo"));
		}

		//------------------------------------------------------
		//! 移動させる(time指定)
		//------------------------------------------------------
		public void MoveToPositionTime( Vector3 startPos, Vector3 endPos, float time, float delay = 0.0f )
		{
			IsMoveTo = true;

			m_Owner.CacheTransform.localPosition = startPos;
			// Same as MoveToPosition, but timed by a duration and an optional delay instead of a
			// speed.
			iTween.MoveTo(m_Owner.gameObject, iTween.Hash("x", endPos.x, "y", endPos.y, "z", endPos.z, "islocal", true, "time", time, "delay", delay, "easetype", iTween.EaseType.linear, "oncompletetarget", m_Owner.gameObject, "oncomplete", "OnCompleteMoveTo"));
		}

		//------------------------------------------------------
		//! 移動させる
		//------------------------------------------------------
		public void MoveToPositionFromCurrent( Vector3 endPos, float speed )
		{
			IsMoveTo = true;

			// Starts from wherever the character currently is, which lets UpdateOutMode move it
			// without knowing its position.
			iTween.MoveTo(m_Owner.gameObject, iTween.Hash("x", endPos.x, "y", endPos.y, "z", endPos.z, "islocal", true, "speed", speed, "easetype", iTween.EaseType.linear, "oncompletetarget", m_Owner.gameObject, "oncomplete", "OnCompleteMoveTo"));
		}

		//------------------------------------------------------
		//! 整合性チェック付き前回選択対象インデックスを取得
		//------------------------------------------------------
		public BattleDefine.eJoinMember GetOldSingleTargetIndex( BattleDefine.ePartyType partyType )
		{
			return m_OldSingleTargetIndices[(int)partyType];
		}
		public BattleDefine.eJoinMember GetOldSingleTargetIndex( eSkillTargetType skillTargetType )
		{
			// Other target types have no remembered target and return None.
			switch( skillTargetType ){
				case eSkillTargetType.TgtSingle:
					return m_OldSingleTargetIndices[1];
				case eSkillTargetType.MySingle:
					return m_OldSingleTargetIndices[0];
				default:
					return BattleDefine.eJoinMember.None;
			}
		}

		//------------------------------------------------------
		//! 前回選択対象インデックスをリセット
		//------------------------------------------------------
		private void ResetOldSingleTargetIndices()
		{
			// Run by both SetupParams overloads, so a new battle character starts with no
			// remembered targets.
			for( int i = 0 ; i < m_OldSingleTargetIndices.Length ; i++ ){
				m_OldSingleTargetIndices[i] = BattleDefine.eJoinMember.None;
			}
		}

		//------------------------------------------------------
		//! カラー変更
		//------------------------------------------------------
		public void ChangeMeshColor( Color startColor, Color endColor, float sec )
		{
			// The looping stun effect is tinted along with the character; the stun occur effect is
			// not.
			m_Owner.CharaAnim.ChangeMeshColor( startColor, endColor, sec );
			if( m_StunEffectHandler != null ){
				m_StunEffectHandler.ChangeMeshColor( startColor, endColor, sec );
			}
		}

		//------------------------------------------------------
		//! カラーリセット
		//------------------------------------------------------
		public void ResetMeshColor()
		{
			m_Owner.CharaAnim.ResetMeshColor();

			if( m_StunEffectHandler != null ){
				m_StunEffectHandler.ResetMeshColor();
			}
		}

		//------------------------------------------------------
		//! カメラ位置固定ボーンの補正指定
		//------------------------------------------------------
		public void SetFixRootBoneTransform(bool flg)
		{
			m_IsFixRootBoneTransform = flg;

			// For players, the loop body uses ModelSets[0] as the root and ModelSets[1] as the
			// body whatever i is, so the same step repeats once per entry. The body root is zeroed
			// and the root's local position is set to the head position expressed in the root's
			// own space; for other characters, each model root is simply zeroed. Passing false
			// does not move anything back.
			if( m_IsFixRootBoneTransform == true && m_Owner.CharaAnim.ModelSets != null )
			{
				for(int i=0; i<m_Owner.CharaAnim.ModelSets.Length; ++i)
				{
					if( m_Owner.CharaResource.ResourceType == eCharaResourceType.Player )
					{
						Transform rootTrans = null;
						if(m_Owner.CharaAnim.ModelSets[0] != null)
						{
							rootTrans = m_Owner.CharaAnim.ModelSets[0].m_RootTransform;
						}
						Transform bodyTrans = null;
						if(m_Owner.CharaAnim.ModelSets[1] != null)
						{
							bodyTrans = m_Owner.CharaAnim.ModelSets[1].m_RootTransform;
						}

						if(rootTrans != null && bodyTrans != null )
						{
							bodyTrans.localPosition = Vector3.zero;

							Transform headTrans = bodyTrans.Find("Hips/Spine1/Spine2/Neck/Head");
							if(headTrans != null)
							{
								rootTrans.localPosition = rootTrans.InverseTransformPoint(headTrans.position);
							}
						}
					}
					else if( m_Owner.CharaAnim.ModelSets[i] != null && m_Owner.CharaAnim.ModelSets[i].m_RootTransform != null )
					{
						m_Owner.CharaAnim.ModelSets[i].m_RootTransform.localPosition = Vector3.zero;
					}
				}
			}
		}

		//------------------------------------------------------
		//! カメラ位置固定ボーンの補正
		//------------------------------------------------------
		private void UpdateFixRootBoneTransform()
		{
			// Per-frame counterpart of SetFixRootBoneTransform while the flag is on. For players
			// it places the root at the head's world position, whereas the setup call worked in
			// the root's local space.
			if( m_IsFixRootBoneTransform == true && m_Owner.CharaAnim.ModelSets != null )
			{
				for(int i=0; i<m_Owner.CharaAnim.ModelSets.Length; ++i)
				{
					if( m_Owner.CharaResource.ResourceType == eCharaResourceType.Player )
					{
						Transform rootTrans = null;
						if(m_Owner.CharaAnim.ModelSets[0] != null)
						{
							rootTrans = m_Owner.CharaAnim.ModelSets[0].m_RootTransform;
						}
						Transform bodyTrans = null;
						if(m_Owner.CharaAnim.ModelSets[1] != null)
						{
							bodyTrans = m_Owner.CharaAnim.ModelSets[1].m_RootTransform;
						}

						if(rootTrans != null && bodyTrans != null )
						{
							bodyTrans.localPosition = Vector3.zero;

							Transform headTrans = bodyTrans.Find("Hips/Spine1/Spine2/Neck/Head");
							if(headTrans != null)
							{
								rootTrans.position = headTrans.position;
							}
						}
					}
					else if( m_Owner.CharaAnim.ModelSets[i] != null && m_Owner.CharaAnim.ModelSets[i].m_RootTransform != null )
					{
						m_Owner.CharaAnim.ModelSets[i].m_RootTransform.localPosition = Vector3.zero;
					}
				}
			}
		}

		//------------------------------------------------------
		//! タッチボイス再生
		//------------------------------------------------------
		public void PlayCharaTouchVoice()
		{
			// Only player resources play the touch voice.
			if( m_Owner.CharaResource.ResourceType == eCharaResourceType.Player ){
				m_Owner.PlayVoice( eSoundVoiceListDB.voice_420 );
			}
		}

		//------------------------------------------------------
		//! モード
		//------------------------------------------------------
		public eMode Mode { get { return m_Mode; } }

		//------------------------------------------------------
		//! アイドルモードリクエスト
		//------------------------------------------------------
		public void RequestIdleMode( float blendSec = 0.0f, float delaySec = 0.0f, bool isStunScaleAnim = false )
		{
			// The idle step restarts at ExecAnimation, so the next Update picks the idle or
			// abnormal animation, the facial and the stun effect again.
			m_Mode         = eMode.Idle;
			m_UpdateIdleStep = eUpdateIdleStep.ExecAnimation;
			m_BlendSec        = blendSec;
			m_DelaySec       = delaySec;
			m_IdleIsStunScaleAnim = isStunScaleAnim;

			// 自動まばたき設定(状態異常を最優先にする)
			if( m_Param.IsEnableStateAbnormalAny() ||
				IsStun() == true )
			{
				// Blink is turned off while an abnormal state or stun is active, because the idle
				// update then sets a fixed abnormal or sleep facial.
				m_Owner.CharaAnim.SetBlink( false );
			}
			else
			{
				m_Owner.CharaAnim.SetBlink( true );
			}
		}

		//------------------------------------------------------
		//! アイドルモード更新
		//------------------------------------------------------
		private void UpdateIdleMode()
		{
			// The animation starts only if it is not already playing, so repeated idle requests do
			// not restart the loop. The abnormal and sleep facial tables are indexed by facing,
			// while the normal facial uses the first entry.
			switch( m_UpdateIdleStep )
			{
				//----------------------------------------------------------
				// モーション実行
				//----------------------------------------------------------
				case eUpdateIdleStep.ExecAnimation:
				{
					// 武器を表示する。
					m_Owner.SetEnableRenderWeapon(true);

					// 状態異常があれば開始
					if( m_Param.IsEnableStateAbnormalAny() ||
						IsStun() == true )
					{
						if( m_Owner.CharaAnim.IsPlayingAnim( "abnormal" ) == false )
						{
							m_Owner.CharaAnim.PlayAnim( "abnormal", WrapMode.Loop, m_BlendSec, m_DelaySec );
						}

						// 表情
						if( m_Param.IsEnableStateAbnormal( eStateAbnormal.Sleep ) == true )
						{
							m_Owner.CharaAnim.SetFacial( CharacterDefine.FACIAL_ID_SLEEP_BATTLE[(int)m_Owner.CharaAnim.Dir] );
						}
						else
						{
							m_Owner.CharaAnim.SetFacial( CharacterDefine.FACIAL_ID_ABNORMAL_BATTLE[(int)m_Owner.CharaAnim.Dir] );
						}
					}
					else
					{
						if( m_Owner.CharaAnim.IsPlayingAnim( "idle" ) == false )
						{
							m_Owner.CharaAnim.PlayAnim( "idle", WrapMode.Loop, m_BlendSec, m_DelaySec );
						}
						// 表情
						m_Owner.CharaAnim.SetFacial(CharacterDefine.FACIAL_ID_BLINK_BATTLE[0, 0]);
					}

					// スタン
					if( IsStun() == true )
					{
						// エフェクト追加
						AttachStunEffect();

						// アイドルからスタン状態になる際は、揺らし演出したい
						if( m_IdleIsStunScaleAnim )
						{
							m_Owner.ResetScale();
							// Stopping every tween on the owner also stops a running MoveTo, so
							// the punch starts from the reset scale; it squashes Y by -0.8 over
							// 0.5 seconds.
							iTween.Stop( m_Owner.gameObject );
							iTween.PunchScale( m_Owner.gameObject, iTween.Hash( "easeType", iTween.EaseType.linear, "y", -0.8f, "time", 0.5f ) );
						}
					}
					else
					{
						// エフェクト削除
						DetachStunEffect();
					}

					m_UpdateIdleStep = eUpdateIdleStep.ExecAnimation_Wait;
				}
				break;

				//----------------------------------------------------------
				// モーション実行待ち
				//----------------------------------------------------------
				case eUpdateIdleStep.ExecAnimation_Wait:
				{
				}
				break;
			}
		}

		//------------------------------------------------------
		//! ダメージモードリクエスト
		//------------------------------------------------------
		public void RequestDamageMode()
		{
			m_Mode               = eMode.Damage;
			m_UpdateDamageStep = eUpdateDamageStep.ExecAnimation;

			// 自動まばたき停止
			m_Owner.CharaAnim.SetBlink( false );
		}

		//------------------------------------------------------
		//! ダメージモード更新
		//------------------------------------------------------
		private void UpdateDamageMode()
		{
			switch( m_UpdateDamageStep )
			{
				//----------------------------------------------------------
				// モーション実行
				//----------------------------------------------------------
				case eUpdateDamageStep.ExecAnimation:
				{
					// The damage animation is held on its last frame, and the wait step polls
					// IsPlayingAnim("damage") to detect its end.
					m_Owner.CharaAnim.PlayAnim( "damage", WrapMode.ClampForever, 0.0f, 0.0f );

					// ボイス。
					float hpRatio = m_Param.GetHpRatio();
					if( m_Owner.CharaResource.ResourceType == eCharaResourceType.Player )
					{
						// Thresholds are scanned from the last one down, and the first one with
						// hpRatio at or below it wins, falling back to index 0. For thresholds
						// {1.0, 0.5, 0.2} and hpRatio 0.4, index 2 fails and index 1 plays.
						for( int i=BattleDefine.DAMAGE_VOICE_THRESHOLD.Length-1; i>=0; --i )
						{
							if( hpRatio <= BattleDefine.DAMAGE_VOICE_THRESHOLD[i] || i==0 )
							{
								m_Owner.PlayVoice( BattleDefine.VOICE_DAMAGES[i] );
								break;
							}
						}
					}
					else
					{
						for( int i=BattleDefine.DAMAGE_VOICE_THRESHOLD.Length-1; i>=0; --i )
						{
							if( hpRatio <= BattleDefine.DAMAGE_VOICE_THRESHOLD[i] || i==0 )
							{
								// For enemies, row i of the two-dimensional table is copied into a
								// flat array and one entry is picked at random.
								int len = BattleDefine.EN_VOICE_DAMAGES.GetLength(1);
								string[] voiceKeyArr = new string[len];
								for( int j=0; j<len; ++j )
								{
									voiceKeyArr[j] = BattleDefine.EN_VOICE_DAMAGES[i,j];
								}
								m_Owner.PlayVoiceRandom( voiceKeyArr );
								break;
							}
						}
					}

					m_UpdateDamageStep = eUpdateDamageStep.ExecAnimation_Wait;
				}
				break;

				//----------------------------------------------------------
				// モーション実行待ち
				//----------------------------------------------------------
				case eUpdateDamageStep.ExecAnimation_Wait:
				{
					if( m_Owner.CharaAnim.IsPlayingAnim( "damage" ) == false )
					{
						// 終了。
						m_UpdateDamageStep = eUpdateDamageStep.End;
					}
				}
				break;

				//----------------------------------------------------------
				// 終了
				//----------------------------------------------------------
				case eUpdateDamageStep.End:
				{
					// アイドルに戻す。
					RequestIdleMode( DAMAGE_TO_IDLE_BLEND_SEC );
				}
				break;
			}
		}

		public const float DEFAULT_IDLE_BLEND_SEC = 0.25f;
		/// <summary>
		/// The damage End step blends back to idle over 0.2 seconds.
		/// </summary>
		private const float DAMAGE_TO_IDLE_BLEND_SEC = 0.2f;

		//------------------------------------------------------
		//! 死亡モードリクエスト
		//------------------------------------------------------
		public void RequestDeadMode()
		{
			// Dead mode also wipes buffs and stun through ResetOnDead and restarts the squash
			// progress at 0.
			m_Mode               = eMode.Dead;
			m_UpdateDeadStep = eUpdateDeadStep.ExecAnimation;

			// 死亡時のパラメーター Reset
			ResetOnDead();

			m_DeadScaleRatio = 0.0f;

			// 自動まばたき停止
			m_Owner.CharaAnim.SetBlink( false );
			
			DetachStunEffect();
		}

		//------------------------------------------------------
		//! 死亡モード更新
		//------------------------------------------------------
		private void UpdateDeadMode()
		{
			switch( m_UpdateDeadStep )
			{
				//----------------------------------------------------------
				// モーション実行
				//----------------------------------------------------------
				case eUpdateDeadStep.ExecAnimation:
				{
					// Players get the common death effect at their own position under their
					// parent, plus a sound effect. Boss enemies get the boss effect at the body
					// locator, and other enemies only a sound effect.
					m_Owner.CharaAnim.PlayAnim( "dead", WrapMode.ClampForever, 0.0f, 0.0f );

					// ボイス再生。
					if( m_Owner.CharaResource.ResourceType == eCharaResourceType.Player )
					{
						m_Owner.PlayVoice( eSoundVoiceListDB.voice_416 );
					}
					else
					{
						m_Owner.PlayVoice( "voice_418" );
					}

					// effect and se.
					int sortOrder = ( m_Owner.CharaAnim.GetSortingOrder() + 1 );
					if( m_Owner.CharaResource.ResourceType == eCharaResourceType.Player )
					{
						SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.Play(
							"ef_btl_common_dead", m_Owner.CacheTransform.localPosition, Quaternion.Euler( 0.0f, 180.0f, 0.0f ), Vector3.one, m_Owner.CacheTransform.parent,
							true, sortOrder, 1.0f, false );

						SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE( eSoundSeListDB.BTL_ACT_DOWN );
					}
					else
					{
						if( m_Owner.CharaResource.IsBosssResource == true )
						{
							Transform bodyLocator = m_Owner.CharaAnim.GetLocator( CharacterDefine.eLocatorIndex.Body );
							SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.Play(
								"ef_btl_boss_dead", bodyLocator.position, Quaternion.Euler( 0.0f, 180.0f, 0.0f ), Vector3.one, m_Owner.CacheTransform.parent,
								false, sortOrder, 1.0f, true );
						}
						else
						{
							SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE( eSoundSeListDB.BTL_ENEMY_DEAD );
						}
					}

					m_UpdateDeadStep = eUpdateDeadStep.ExecAnimation_Wait;
				}
				break;

				//----------------------------------------------------------
				// モーション実行待ち
				//----------------------------------------------------------
				case eUpdateDeadStep.ExecAnimation_Wait:
				{
					// ボス専用演出には、スケール演出がない…
					if( m_Owner.CharaResource.IsBosssResource == false )
					{
						// After frame 12 of the dead animation, the ratio grows by deltaTime
						// divided by the time 8 frames take at the target frame rate. At 60 that
						// is 8/60, about 0.133 seconds, during which X shrinks from 1 to 0 and Y
						// grows from 1 to 1.2. Bosses skip this squash.
						if(  m_Owner.CharaAnim.GetPlayingFrame( "dead", 0) >= DEAD_SCALE_TIMING_FRAME )
						{
							m_DeadScaleRatio += (Time.deltaTime * ( 1.0f / ( (float)DEAD_SCALE_FRAME / (float)Application.targetFrameRate ) ) );
						}

						// スケーリング。
						m_DeadScaleRatio = Mathf.Clamp( m_DeadScaleRatio, 0.0f, 1.0f );

						float ratio = m_DeadScaleRatio;
						float scaleX = Mathf.Lerp( 1.0f, 0.0f, ratio );
						float scaleY = Mathf.Lerp( 1.0f, 1.2f, ratio );

						// スケーリング。
						m_Owner.CacheTransform.localScale = new Vector3( scaleX, scaleY, m_Owner.CacheTransform.localScale.z );
					}

					if( m_Owner.CharaAnim.IsPlayingAnim( "dead" ) == false )
					{
                        // Once the animation has stopped and no dead effect is still playing, this
                        // hides the character, restores its scale, raises the event and moves to
                        // End, all in one frame.
                        if( m_DeadEffectHandler == null || ( m_DeadEffectHandler != null && m_DeadEffectHandler.IsPlaying() == false ) )
                        {
                            // 削除しときます
                            DetachDeadEffectHandler();

                            // 演出が完了したので、非表示にして、スケールを戻す
                            m_Owner.SetEnableRender ( false );
                            m_Owner.ResetScale ();

							// 終了リクエスト
							this.OnEndDeadAnimation.Call(m_Owner);

                            // 終了。
                            m_UpdateDeadStep = eUpdateDeadStep.End;
                        }
					}
				}
				break;

				//----------------------------------------------------------
				// 終了
				//----------------------------------------------------------
				case eUpdateDeadStep.End:
				{
				}
				break;
			}
		}

		private const int DEAD_SCALE_TIMING_FRAME = 12;
		private const int DEAD_SCALE_FRAME = 8;

		/// <summary>
		/// True from RequestDeadMode until the End step, including any wait for a dead effect.
		/// </summary>
		public bool IsPlayingDeadAnim() { return ( m_Mode == eMode.Dead && m_UpdateDeadStep != eUpdateDeadStep.End ); }

		//------------------------------------------------------
		//! 倒すことで再生されるエフェクトを削除
		//------------------------------------------------------
		private void DetachDeadEffectHandler()
		{
			if( m_DeadEffectHandler != null )
			{
				SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.DestroyToCache( m_DeadEffectHandler );
				m_DeadEffectHandler = null;
			}
		}

		public int BattleWinID { get { return m_BattleWinID; } }

		//------------------------------------------------------
		//! 勝利モードリクエスト
		//------------------------------------------------------
		public void RequestWinMode( bool isStartFromLoop = false )
		{
			m_Mode               = eMode.Win;
			m_BattleWinIsStartFromLoop = isStartFromLoop;
			m_UpdateWinStep    = eUpdateWinStep.ExecAnimation;

			// 自動まばたき停止
			m_Owner.CharaAnim.SetBlink( false );

			DetachStunEffect();
		}

		//------------------------------------------------------
		//! 勝利モード更新
		//------------------------------------------------------
		private void UpdateWinMode()
		{
			switch( m_UpdateWinStep )
			{
				//----------------------------------------------------------
				// モーション実行
				//----------------------------------------------------------
				case eUpdateWinStep.ExecAnimation:
				{
					// 武器を非表示にする。
					m_Owner.SetEnableRenderWeapon(false);

					// 勝利モーション開始。
					m_BattleWinActKey = "win_st_" + m_BattleWinID;
					// Keys are built from the win ID, such as "win_st_3" followed by "win_lp_3"
					// for ID 3. Starting from the loop skips the start animation and goes straight
					// to End.
					if( m_BattleWinIsStartFromLoop == false )
					{
						m_Owner.CharaAnim.PlayAnim( m_BattleWinActKey, WrapMode.ClampForever, 0.0f, 0.0f );
						m_UpdateWinStep = eUpdateWinStep.ExecAnimation_Wait;
					}
					else
					{
						m_Owner.CharaAnim.PlayAnim( "win_lp_" + m_BattleWinID, WrapMode.Loop, 0.0f, 0.0f );
						m_UpdateWinStep = eUpdateWinStep.End;
					}
				}
				break;

				//----------------------------------------------------------
				// モーション実行待ち
				//----------------------------------------------------------
				case eUpdateWinStep.ExecAnimation_Wait:
				{
					if( m_Owner.CharaAnim.IsPlayingAnim( m_BattleWinActKey ) == false )
					{
						// ループへ
						m_Owner.CharaAnim.PlayAnim( "win_lp_" + m_BattleWinID, WrapMode.Loop, 0.0f, 0.0f );
						m_UpdateWinStep = eUpdateWinStep.End;
					}
				}
				break;

				//----------------------------------------------------------
				// 終了
				//----------------------------------------------------------
				case eUpdateWinStep.End:
				{
				}
				break;
			}
		}

		//------------------------------------------------------
		//! 勝利か
		//------------------------------------------------------
		public bool IsPlayingWinAnim() { return ( m_Mode == eMode.Win && m_UpdateWinStep != eUpdateWinStep.End ); }

		//------------------------------------------------------
		//! コマンド実行モードリクエスト
		//------------------------------------------------------
		public BattleCommandData RequestCommandMode( SkillActionPlayer skillActionPlayer, int commandIndex, bool isUseUniqueSkill, int togetherAttackChainCount = 0 )
		{
			// commandIndex is ignored for the unique skill. The command stays in m_ExecCommand
			// until TurnEndProcess clears it, and the step reset here makes the next Update start
			// the action.
			m_Mode                 = eMode.Command;
			if( !isUseUniqueSkill )
			{
				m_ExecCommand        = m_Commands[commandIndex];
			}
			else
			{
				m_ExecCommand        = m_UniqueSkillCommand;
			}
			m_TogetherAttackChainCount = togetherAttackChainCount;
			m_SkillActionPlayer   = skillActionPlayer;
			m_UpdateCommandStep   = eUpdateCommandStep.ExecAnimation;

			// 自動まばたき停止
			m_Owner.CharaAnim.SetBlink( false );

			m_IsEndCommandPlayingAnim = false;

			return m_ExecCommand;
		}

		//------------------------------------------------------
		//! コマンド実行モード更新
		//------------------------------------------------------
		private void UpdateCommandMode()
		{
			switch( m_UpdateCommandStep )
			{
				//----------------------------------------------------------
				// モーション実行
				//----------------------------------------------------------
				case eUpdateCommandStep.ExecAnimation:
				{
					// 武器を表示する。
					m_Owner.SetEnableRenderWeapon(true);

					// モーション開始
					m_ActionKey = m_ExecCommand.ActionKey;
					m_Owner.CharaAnim.PlayAnim( m_ActionKey, WrapMode.ClampForever, 0.0f, 0.0f );

					SkillActionPlan sap = null;
					// A missing SAP or SAG ID throws KeyNotFoundException from the dictionary
					// indexer; it is logged, and the player receives null for that part.
					try
					{
						sap = SAPs[m_ExecCommand.SAP_ID];
					}
					catch( System.Exception e )
					{
						Debug.LogErrorFormat( "CHARA_ID:{0} >>> SAP_ID:{1} is not found. exception:{2}",
											  m_Owner.CharaParam.CharaID, m_ExecCommand.SAP_ID, e );
					}
					SkillActionGraphics sag = null;
					try
					{
						sag = SAGs[m_ExecCommand.SAG_ID];
					}
					catch( System.Exception e )
					{
						Debug.LogErrorFormat( "CHARA_ID:{0} >>> SAG_ID:{1} is not found. exception:{2}",
							m_Owner.CharaParam.CharaID, m_ExecCommand.SAG_ID, e );
					}

					List<CharacterHandler> targetList;
					List<CharacterHandler> tgtTargetList;
					BattleCommandParser.GetTakeCharaList( m_ExecCommand, out targetList, out tgtTargetList );

					// The player reads the action animation's time through
					// SkillActionPlayerUpdateRefAnimTime, so its effects and sounds follow the
					// playback of m_ActionKey.
					m_SkillActionPlayer.Play(
						sap, sag, m_Owner, null, targetList, tgtTargetList,
						SkillActionPlayerUpdateRefAnimTime );

					m_UpdateCommandStep = eUpdateCommandStep.ExecAnimation_Wait;
				}
				break;

				//----------------------------------------------------------
				// モーション実行待ち
				//----------------------------------------------------------
				case eUpdateCommandStep.ExecAnimation_Wait:
				{
					// The command ends only after two conditions, in order. First the action
					// animation stops, which blends to idle and detaches the time callback once;
					// then the skill action player has to finish its remaining effects.
					if( m_IsEndCommandPlayingAnim == false &&
						m_Owner.CharaAnim.IsPlayingAnim( m_ActionKey ) == false )
					{
						m_IsEndCommandPlayingAnim = true;
						m_Owner.CharaAnim.PlayAnim( "idle", WrapMode.Loop, 0.5f, 0.0f );
						m_SkillActionPlayer.ClearUpdateRefAnimTimeCallback();
					}

					if( m_IsEndCommandPlayingAnim == true &&
						m_SkillActionPlayer.IsPlaying() == false )
					{
						m_UpdateCommandStep = eUpdateCommandStep.End;
						break;
					}
				}
				break;

				//----------------------------------------------------------
				// 終了
				//----------------------------------------------------------
				case eUpdateCommandStep.End:
				{
					// Mode becomes Idle here, so the None assignment only resets the command step.
					RequestIdleMode( 0.25f );
					m_UpdateCommandStep = eUpdateCommandStep.None;
				}
				break;
			}
		}

		//------------------------------------------------------
		// モーション再生と連動して再生されるエフェクト、サウンド、フラグ
		//------------------------------------------------------
		private SkillActionPlayer.RefAnimTime SkillActionPlayerUpdateRefAnimTime()
		{
			SkillActionPlayer.RefAnimTime t;
			t.m_PlayingSec = m_Owner.CharaAnim.GetPlayingSec( m_ActionKey );
			t.m_MaxSec    = m_Owner.CharaAnim.GetMaxSec( m_ActionKey );
			return t;
		}

		//------------------------------------------------------
		//! イン演出モードリクエスト
		//------------------------------------------------------
		public void RequestInMode( float delaySec = 0.0f )
		{
			m_Mode               = eMode.In;
			m_UpdateInStep     = eUpdateInStep.ExecAnimation;
			m_DelaySec         = delaySec;

			// 自動まばたき停止
			m_Owner.CharaAnim.SetBlink( false );

            DetachStunEffect();
		}

		//------------------------------------------------------
		//! イン演出モード更新
		//------------------------------------------------------
		private void UpdateInMode()
		{
			switch( m_UpdateInStep )
			{
				//----------------------------------------------------------
				// モーション実行
				//----------------------------------------------------------
				case eUpdateInStep.ExecAnimation:
				{
					// The delay counts down once per Update; 0.3 seconds at 60 frames per second
					// starts the animation on the 18th update.
					m_DelaySec -= Time.deltaTime;

					if( m_DelaySec <= 0.0f )
					{
						// モーション開始
						m_Owner.SetEnableRenderWeapon(false);
						// The weapon stays hidden through the entry animation, and the idle update
						// shows it again once the entry finishes.
						m_Owner.CharaAnim.PlayAnim( "battle_in", WrapMode.ClampForever, 0.1f, 0.0f );

						SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE( eSoundSeListDB.BTL_ACT_CHANGE_IN );

						m_UpdateInStep = eUpdateInStep.ExecAnimation_Wait;
					}
				}
				break;

				//----------------------------------------------------------
				// モーション実行待ち
				//----------------------------------------------------------
				case eUpdateInStep.ExecAnimation_Wait:
				{
					if( m_Owner.CharaAnim.IsPlayingAnim( "battle_in" ) == false )
					{
						// 終了。
						m_UpdateInStep = eUpdateInStep.End;
					}
				}
				break;

				//----------------------------------------------------------
				// 終了
				//----------------------------------------------------------
				case eUpdateInStep.End:
				{
					// 待機に戻す。
					RequestIdleMode( 0.25f );
				}
				break;
			}
		}

		public bool IsPlayingInAnim() { return ( m_Mode == eMode.In && m_UpdateInStep != eUpdateInStep.End ); }

		//------------------------------------------------------
		//! アウト演出モード
		//------------------------------------------------------
		public void RequestOutMode( Vector3 toPos, float delaySec = 0.0f, bool isToFront = false )
		{
			m_Mode               = eMode.Out;
			m_UpdateOutStep    = eUpdateOutStep.ExecAnimation;
			m_DelaySec         = delaySec;
			m_OutToPos         = toPos;
			m_IsToFront          = isToFront;

			// 自動まばたき停止
			m_Owner.CharaAnim.SetBlink( false );

			DetachStunEffect();
		}

		//------------------------------------------------------
		//! アウト演出モード更新
		//------------------------------------------------------
		private void UpdateOutMode()
		{
			switch( m_UpdateOutStep )
			{
				//----------------------------------------------------------
				// モーション実行
				//----------------------------------------------------------
				case eUpdateOutStep.ExecAnimation:
				{
					m_DelaySec -= Time.deltaTime;

					if( m_DelaySec <= 0.0f )
					{
						// モーション開始
						m_Owner.SetEnableRenderWeapon(false);
						// The character turns around to leave, plays a looping out or run
						// animation, carries a looping smoke effect and tweens to m_OutToPos at
						// OUT_SPEED.
						m_Owner.CharaAnim.ChangeDir( ( m_Owner.CharaAnim.Dir == CharacterDefine.eDir.R ) ? CharacterDefine.eDir.L : CharacterDefine.eDir.R );
						if( !m_IsToFront )
						{
							m_Owner.CharaAnim.PlayAnim( "battle_out", WrapMode.Loop, 0.0f, 0.0f );
						}
						else
						{
							m_Owner.CharaAnim.PlayAnim( "battle_run", WrapMode.Loop, 0.0f, 0.0f );
						}

						// NOTICE : 以下手抜き。簡易演出なので。
						int sortOrder = ( m_Owner.CharaAnim.GetSortingOrder() + 1 );
						m_SmokeEffectHandler = SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.PlayUnManaged(
							"ef_btl_common_smoke", Vector3.zero, Quaternion.Euler( 0.0f, 180.0f, 0.0f ), m_Owner.CacheTransform,
							true, WrapMode.Loop, sortOrder, 1.0f, false );

						SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE( eSoundSeListDB.BTL_ACT_CHANGE_OUT );

						// 移動させる。
						MoveToPositionFromCurrent( m_OutToPos, OUT_SPEED );

						m_UpdateOutStep = eUpdateOutStep.ExecAnimation_Wait;
					}
				}
				break;

				//----------------------------------------------------------
				// モーション実行待ち
				//----------------------------------------------------------
				case eUpdateOutStep.ExecAnimation_Wait:
				{
					// Waits for the tween to report arrival through IsMoveTo, then drops the smoke
					// and turns back to the original facing.
					if( this.IsMoveTo == false )
					{
						if( m_SmokeEffectHandler != null )
						{
							SingletonMonoBehaviour<GameSystem>.Inst.EffectMng.DestroyToCache( m_SmokeEffectHandler );
							m_SmokeEffectHandler = null;
						}

						m_Owner.CharaAnim.ChangeDir( ( m_Owner.CharaAnim.Dir == CharacterDefine.eDir.R ) ? CharacterDefine.eDir.L : CharacterDefine.eDir.R );

						// 終了。
						m_UpdateOutStep = eUpdateOutStep.End;
					}
				}
				break;

				//----------------------------------------------------------
				// 終了
				//----------------------------------------------------------
				case eUpdateOutStep.End:
				{
				}
				break;
			}
		}

		/// <summary>
		/// After arrival, Out mode stays at End and does not return to idle on its own; the caller
		/// has to request the next mode.
		/// </summary>
		public bool IsArrivalOutToPos() { return ( m_Mode == eMode.Out && m_UpdateOutStep == eUpdateOutStep.End ); }

		private const float IN_TO_IDLE_BLEND_SEC = 0.25f;
		/// <summary>
		/// Passed to iTween as a speed, so the travel time grows with distance.
		/// </summary>
		private const float OUT_SPEED            = 4.2f;

		private EffectHandler m_SmokeEffectHandler = null;
		private bool m_IsToFront = false;

		//------------------------------------------------------
		//! 会話用に表情を自動更新(モード非依存)
		//------------------------------------------------------
		private float				m_AutoFacialTimer			 = 0.0f;
		private bool				m_AutoFacialSaveIsEnableBlink = false;

		//------------------------------------------------------
		public void RequestAutoFacial( int facialID, float time=1.0f )
		{
			// Saves the current facial and blink setting before overriding them. A second call
			// while one is active saves the temporary facial, with blink off, as the state to
			// restore.
			Debug.LogFormat( "RequestAutoFacial() >>> facialID:{0}, time:{1}", facialID, time );

			m_AutoFacialID			   = facialID;
			m_AutoFacialTimer          = time;
			m_AutoFacialSaveFacialID   = m_Owner.CharaAnim.GetFacialID();
			m_AutoFacialSaveIsEnableBlink = m_Owner.CharaAnim.IsEnableBlink();

			// 自動まばたき停止
			m_Owner.CharaAnim.SetBlink( false );

			// 表情
			m_Owner.CharaAnim.SetFacial( m_AutoFacialID );
		}

		//------------------------------------------------------
		private void UpdateAutoFacial()
		{
			// Counted down in LateUpdate whatever the mode, so the facial reverts even during
			// command or win animations.
			if( m_AutoFacialID != -1 )
			{
				m_AutoFacialTimer -= Time.deltaTime;

				if( m_AutoFacialTimer <= 0.0f )
				{
					ResetAutoFacial();
				}
			}
		}

		//------------------------------------------------------
		private void ResetAutoFacial()
		{
			// Blink is restored if it had been on; otherwise the saved facial is set back when one
			// was recorded.
			if( m_AutoFacialSaveIsEnableBlink == true )
			{
				// 自動まばたき開始
				m_Owner.CharaAnim.SetBlink( true );
			}
			else if( m_AutoFacialSaveFacialID != -1 )
			{
				// 表情
				m_Owner.CharaAnim.SetFacial( m_AutoFacialSaveFacialID );
			}

			m_AutoFacialTimer            = 0.0f;
			m_AutoFacialID			   = -1;
			m_AutoFacialSaveFacialID   = -1;
			m_AutoFacialSaveIsEnableBlink = false;
		}

		//------------------------------------------------------
		public bool IsAutoFacialing()
		{
			if( m_AutoFacialID != -1 )
			{
				return true;
			}
			return false;
		}

		//------------------------------------------------------
		public void SetupForDorrivikJumpScene()
		{
			// Mode None stops Update from driving any animation. The models turn to face forward,
			// the animation pauses, and the weapon, shadow and floating objects are hidden.
			m_Mode = eMode.None;

			if( m_Owner.CharaAnim.ModelSets != null )
			{
				for(int i=0; i<m_Owner.CharaAnim.ModelSets.Length; ++i)
				{
					if( m_Owner.CharaAnim.ModelSets[i] != null && m_Owner.CharaAnim.ModelSets[i].m_Transform != null )
					{
						m_Owner.CharaAnim.ModelSets[i].m_Transform.rotation = Quaternion.Euler(0, 0, 0);
					}
				}
			}

			m_Owner.CharaAnim.Pause();
			m_Owner.CharaAnim.SetBlink( false );
			m_Owner.CharaAnim.SetEnableFloatingObj( false );
			m_Owner.SetEnableRenderWeapon(false);
			m_Owner.SetEnableRenderShadow(false);

            DetachStunEffect();
		}

		//------------------------------------------------------
		public void RevertFromDorrivikJumpScene()
		{
			// Mode stays None after reverting, so a mode must be requested before the character
			// animates again. The models turn back 180 degrees and the root bone flag is turned
			// off.
			m_Mode = eMode.None;

			if( m_Owner.CharaAnim.ModelSets != null)
			{
				for(int i=0; i<m_Owner.CharaAnim.ModelSets.Length; ++i)
				{
					if( m_Owner.CharaAnim.ModelSets[i] != null && m_Owner.CharaAnim.ModelSets[i].m_Transform != null )
					{
						m_Owner.CharaAnim.ModelSets[i].m_Transform.rotation = Quaternion.Euler(0, 180, 0);
					}
				}
			}

			SetFixRootBoneTransform(false);

			m_Owner.CharaAnim.Pause();
			m_Owner.CharaAnim.SetBlink( false );
			m_Owner.CharaBattle.ResetMeshColor();
			m_Owner.CharaAnim.SetEnableFloatingObj( true );
			m_Owner.SetEnableRenderWeapon(true);
			m_Owner.SetEnableRenderShadow(true);
		}

		//------------------------------------------------------
		public void RequestDorrivikJump( int index )
		{
			// Plays "kirarajump_" plus the index, for example "kirarajump_2" for 2, held on its
			// last frame.
			m_Owner.CharaAnim.PlayAnim( "kirarajump_" + index, WrapMode.ClampForever, 0.0f, 0.0f );
		}

		//------------------------------------------------------
		public BattleCommandData SetTogetherAttackCommand( int togetherAttackChainCount )
		{
			// Sets the unique skill as the executed command without entering Command mode, so no
			// animation starts here. TurnEndProcess later applies the charge reset and RecastFull
			// only if this character is the turn owner, and clears the command either way.
			m_ExecCommand = m_UniqueSkillCommand;
			m_TogetherAttackChainCount = togetherAttackChainCount;
			return m_ExecCommand;
		}

		//------------------------------------------------------
		//! ユニークスキルシーンのセットアップ
		//------------------------------------------------------
		private bool m_IsInUniqueSkillScene = false;
		/// <summary>
		/// The flag set here makes both stun attach methods return early until
		/// RevertFromUniqueSkillScene. The character is hidden, and its shadow transform is
		/// switched once per model entry.
		/// </summary>
		public void SetupForUniqueSkillScene()
		{
			m_IsInUniqueSkillScene = true;
			m_Mode = eMode.None;

			if( m_Owner.CharaAnim.ModelSets != null )
			{
				for(int i=0; i<m_Owner.CharaAnim.ModelSets.Length; ++i)
				{
					if( m_Owner.CharaAnim.ModelSets[i] != null && m_Owner.CharaAnim.ModelSets[i].m_Transform != null )
					{
						m_Owner.CharaAnim.ModelSets[i].m_Transform.rotation = Quaternion.Euler(0, 0, 0);
					}
					m_Owner.CharaAnim.SetupShadowTransform(true);
				}
			}

			m_Owner.CharaAnim.Pause();
			m_Owner.CharaAnim.SetBlink( false );
			m_Owner.CharaAnim.SetEnableFloatingObj( false );
			m_Owner.SetEnableRenderShadow(false);
			m_Owner.SetEnableRender(false);

			DetachStunEffect();
		}

		//------------------------------------------------------
		public void RevertFromUniqueSkillScene()
		{
			// Weapon visibility returns to the owner's default, rather than being forced on as in
			// the jump scene revert.
			m_IsInUniqueSkillScene = false;
			m_Mode = eMode.None;

			if( m_Owner.CharaAnim.ModelSets != null)
			{
				for(int i=0; i<m_Owner.CharaAnim.ModelSets.Length; ++i)
				{
					if( m_Owner.CharaAnim.ModelSets[i] != null && m_Owner.CharaAnim.ModelSets[i].m_Transform != null )
					{
						m_Owner.CharaAnim.ModelSets[i].m_Transform.rotation = Quaternion.Euler(0, 180, 0);
					}
					m_Owner.CharaAnim.SetupShadowTransform(false);
				}
			}

			SetFixRootBoneTransform(false);

			m_Owner.CharaAnim.Pause();
			m_Owner.CharaAnim.SetBlink( false );
			m_Owner.CharaBattle.ResetMeshColor();
			m_Owner.CharaAnim.SetEnableFloatingObj( true );
			m_Owner.RevertDefaultEnableRenderWeapon();
			m_Owner.SetEnableRenderShadow(true);
		}

		//------------------------------------------------------
		private void SetupShadow()
		{
			// The shadow tracks the Hips bone of the body model, which is ModelSets[1] when there
			// is more than one entry. The base height is the hips height above the character at
			// this moment. Enemies take their maximum shadow scale and base X offset from the
			// enemy resource table.
			m_ShadowTransform = m_Owner.CharaAnim.Shadow.transform;

			if( m_Owner.CharaAnim.ModelSets != null)
			{
				if( m_Owner.CharaAnim.ModelSets.Length > 1 )
				{
					m_ShadowRefTransform = m_Owner.CharaAnim.ModelSets[1].m_RootTransform.FindChild( "Hips" );
				}
				else
				{
					m_ShadowRefTransform = m_Owner.CharaAnim.ModelSets[0].m_RootTransform.FindChild( "Hips" );
				}
			}
			if( m_ShadowRefTransform != null )
			{
				m_ShadowScaleBaseHeight = m_ShadowRefTransform.position.y - m_Owner.CacheTransform.position.y;
			}

			// リソースに合わせた影調整。
			if( m_Owner.CharaResource.ResourceType == eCharaResourceType.Enemy )
			{
				EnemyResourceListDB_Param param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.EnemyResourceListDB.GetParam( m_Owner.CharaResource.ResourceID );
				m_ShadowScaleMax  = param.m_ShadowScale;
				m_ShadowBaseOffsetX = param.m_ShadowOffsetX;
			}
		}

		//------------------------------------------------------
		private void UpdateShadow()
		{
			if( m_ShadowRefTransform != null && m_ShadowTransform != null )
			{
				// The target offset is the base offset times the parent's world X scale, plus a
				// class offset while idle plays. The applied offset eases 5 percent toward it per
				// call, so from 0 toward 0.2 it moves to 0.01, then to 0.0195.
				float targetShadowOffsetX = (m_ShadowBaseOffsetX * m_ShadowTransform.parent.lossyScale.x);
				if( m_Owner.CharaAnim.IsPlayingAnim( "idle" ) == true &&
					m_Owner.CharaParam.ClassType != eClassType.None )
				{
					targetShadowOffsetX += BattleDefine.SHADOW_OFFSET_BY_CLASS[ (int)m_Owner.CharaParam.ClassType ];
				}
				m_ShadowOffsetX = Mathf.Lerp( m_ShadowOffsetX, targetShadowOffsetX, 0.05f );
				m_ShadowTransform.positionX( m_ShadowRefTransform.position.x + m_ShadowOffsetX );
				if( this.System != null && this.System.MainCameraTransform != null )
				{
					Vector3 forwardVec            = this.System.MainCameraTransform.TransformDirection( Vector3.forward );
					// Z is pushed 0.3 times the Z of the camera's forward direction.
					m_ShadowTransform.positionZ( m_ShadowRefTransform.position.z + ( forwardVec.z * 0.3f ) );
				}

				// スケール。
				float shadowDiffHeight = m_ShadowRefTransform.position.y - m_Owner.CacheTransform.position.y;
				// The shadow shrinks as the hips rise: the scale is max divided by the height
				// ratio, clamped to the range. With a base height of 0.25 and the hips now at 0.5,
				// ratio 2 gives max/2; at the base height it gives max; a ratio at or below 0 uses
				// 1 before clamping.
				float ratio            = shadowDiffHeight / m_ShadowScaleBaseHeight;

				float min   = BattleDefine.SHADOW_SCALE_RANGE[0];
				float max   = m_ShadowScaleMax;
				float scale = ( ratio > 0.0f ) ? ( max / ratio ) : 1.0f;
				scale       = Mathf.Clamp( scale, min, max );

				m_ShadowTransform.localScale = new Vector3( scale, scale, 1.0f );
			}
		}

		//------------------------------------------------------
		public void SetupForResult( bool enableRender, Vector3 pos, float scale )
		{
			// Detaches the character from its parent and places it in world space with a uniform
			// scale for the result display, with the shadow off and sorting order 1.
			m_Owner.SetEnableRender( enableRender );

			if( m_Owner.CharaAnim.Shadow != null )
			{
				m_Owner.CharaAnim.Shadow.SetActive(false);
			}
			m_Owner.CharaAnim.SetSortingOrder(1);

			m_Owner.CacheTransform.SetParent(null);
			m_Owner.CacheTransform.position = pos;
			m_Owner.CacheTransform.localScale = new Vector3( scale, scale, scale );

			DetachStunEffect();
		}

		List<Material> m_MaterialList = null;

		//------------------------------------------------------
		public void SetStencilParamForResult( int idx )
		{
			// Runs only while m_MaterialList is still null, so later calls with a different idx
			// change nothing; a null material list lets the next call try again. idx is clamped to
			// 0..255 and written as 255 - idx for both the stencil and the outline, so idx 3 uses
			// 252.
			if( m_MaterialList == null )
			{
				m_MaterialList = m_Owner.CharaAnim.GetMaterials();
				if( m_MaterialList != null )
				{
					idx = Mathf.Clamp( idx, 0, 255 );

					for( int i=0; i<m_MaterialList.Count; ++i )
					{
						GalvitiaShaderUtility.SetOutlineStencilID( m_MaterialList[i], (byte)(255 - idx) );
						GalvitiaShaderUtility.SetOutlineStencilCompare( m_MaterialList[i], eCompareFunc.Equal );
						GalvitiaShaderUtility.SetOutlineStencilOp( m_MaterialList[i], eStencilOp.Keep );
						GalvitiaShaderUtility.SetStencilID( m_MaterialList[i], (byte)(255 - idx) );
						GalvitiaShaderUtility.SetStencilCompare( m_MaterialList[i], eCompareFunc.Equal );
						GalvitiaShaderUtility.SetStencilOp( m_MaterialList[i], eStencilOp.Keep );
					}
				}
			}
		}
	}
}
