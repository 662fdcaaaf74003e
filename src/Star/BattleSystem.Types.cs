/*
 * Holds the nested types of the battle system's partial class and the routine that builds the
 * friend support character. InstantiateFriend turns raw IDs and levels into character, named and
 * weapon parameters through the database manager. It then asks the character manager for a
 * battle-mode handler parented under m_ObjRoot and prepares it fully or lightly, depending on the
 * join state of party slot index 5. The enums name the battle modes and the steps of the main
 * loop, teardown and preparation. The small structs and SortData carry per-character data for
 * member changes, dead characters and priority sorting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using WrapMode = UnityEngine.WrapMode;



namespace Star
{
    /// <summary>
    /// バトル
    /// </summary>
    public partial class BattleSystem : MonoBehaviour
    {
		/// <summary>
		/// 友情支援を生成する
		/// このクラス作成後に生成したいのでここで生成します
		/// 現在のパーティ編成では無理なので外部から情報をもらう使用になっています
		/// </summary>
		CharacterHandler InstantiateFriend(
			CharacterDefine.eFriendType friendType,
			int charaID,
			int charaLv,
			int limitBreak,
			int uniqueSkillLv,
			int[] classSkillLvs,
			int weaponID,
			int weaponLv,
			int weaponSkillLv,
			int friendShip)
        {
			DatabaseManager dbMng = GameSystem.Inst.DbMng;

            // The unique skill and each class skill take their level cap from SkillExpDB.GetMaxLv
            // on the experience table named in the character's list entry, so each passed level is
            // paired with a table-driven maximum.
            CharacterParam charaParam = new CharacterParam();
            {
                // ユニークスキル.
                CharacterListDB_Param charaListParam = dbMng.CharaListDB.GetParam(charaID);
                charaParam.UniqueSkillLearnData = new SkillLearnData(charaListParam.m_CharaSkillID, uniqueSkillLv, dbMng.SkillExpDB.GetMaxLv(charaListParam.m_CharaSkillExpTableID), 0, charaListParam.m_CharaSkillExpTableID, true);

                // クラススキル.
                charaParam.ClassSkillLearnDatas = new List<SkillLearnData>();
                // classSkillLvs[i] and m_ClassSkillExpTableIDs[i] are read at the same index as
                // m_ClassSkillIDs, so both must be at least as long as the ID array or indexing
                // throws; for example, three class skill IDs need at least three entries in
                // classSkillLvs.
                for (int i = 0; i < charaListParam.m_ClassSkillIDs.Length; i++)
                {
                    SkillLearnData classSkill = new SkillLearnData(charaListParam.m_ClassSkillIDs[i], classSkillLvs[i], dbMng.SkillExpDB.GetMaxLv(charaListParam.m_ClassSkillExpTableIDs[i]), 0, charaListParam.m_ClassSkillExpTableIDs[i], true);
                    charaParam.ClassSkillLearnDatas.Add(classSkill);
                }

                // The level cap is derived from charaID and limitBreak first, so that
                // SetupCharacterParam receives charaLv and maxLv together.
                int maxLv = EditUtility.CalcMaxLvFromLimitBreak(charaID, limitBreak);
                CharacterUtility.SetupCharacterParam(charaParam, -1, charaID, charaLv, maxLv, 0, limitBreak);
            }

            NamedParam namedParam = new NamedParam();
            {
                CharacterListDB_Param charaListParam = dbMng.CharaListDB.GetParam(charaID);
                // The friendship value and the named type from the character's list entry fill the
                // NamedParam.
                CharacterUtility.SetupNamedParam(namedParam, friendShip, (eCharaNamedType)charaListParam.m_NamedType);
            }

            // A weaponID of -1 means no weapon: weaponParam stays null, and that null is passed
            // straight into InstantiateCharacter.
            WeaponParam weaponParam = null;
            if (weaponID != -1)
            {
                weaponParam = new WeaponParam();
                CharacterUtility.SetupWeaponParam(weaponParam, -1, weaponID, weaponLv, 0, weaponSkillLv, 0);
            }

            // 生成.
            CharacterListDB_Param listParam = dbMng.CharaListDB.GetParam(charaID);
            // Creates the handler as a Player resource in battle mode with the given friend type,
            // named "PF" and parented to m_ObjRoot; the result may be null, which the code below
            // checks before using it.
            CharacterHandler charaHndl = GameSystem.Inst.CharaMng.InstantiateCharacter(
                charaParam,
                namedParam,
                weaponParam,
                eCharaResourceType.Player,
                listParam.m_ResourceID,
                CharacterDefine.eMode.Battle,
                true,
                friendType,
                "PF",
                m_ObjRoot);

			if (charaHndl != null)
			{
				//参加済みキャラのアルファは見えるときもあるので常時前準備
				bool isEntry = false;
				// Only Join_1 through Join_3 count as an entry for party slot index 5. For
				// example, Join_2 gets a full Prepare, while any other value, such as None, takes
				// PrepareWithoutResourceSetup(true).
				BattleDefine.eJoinMember jn = PlayerParty.SlotIndexToJoin(5);
				if (jn >= BattleDefine.eJoinMember.Join_1 && jn <= BattleDefine.eJoinMember.Join_3)
				{
					isEntry = true;
				}

				if (isEntry)
				{
					charaHndl.Prepare();
				}
				else
				{
					charaHndl.PrepareWithoutResourceSetup(true);
				}


				// Only a successfully created friend records its ID here; on failure the field
				// keeps its earlier value and null is returned.
				m_InstaniatedFriendCharaID = charaID;//生成したFriendのIDを覚えておこう
			}

			return charaHndl;
        }

		/// <summary>
		/// All four stopwatch hooks have empty bodies and carry Conditional("APP_DEBUG"), so calls
		/// to them are left out wherever APP_DEBUG is not defined; int and ePrepareTarget overloads
		/// exist side by side.
		/// </summary>
		[System.Diagnostics.Conditional("APP_DEBUG")]
		private void StartStopwatchForDebugPrepare(int prepareTarget)
		{
		}

		[System.Diagnostics.Conditional("APP_DEBUG")]
		private void StartStopwatchForDebugPrepare(ePrepareTarget prepareTarget)
		{
		}

		[System.Diagnostics.Conditional("APP_DEBUG")]
		private void StopStopwatchForDebugPrepare(int prepareTarget)
		{
		}

		[System.Diagnostics.Conditional("APP_DEBUG")]
		private void StopStopwatchForDebugPrepare(ePrepareTarget prepareTarget)
		{
		}

		// プライオリティ関係の超簡易ソート用
		public class SortData
		{
			public Transform m_Transform	= null;
			public CharacterHandler m_CharaHndl = null;
			public BattleUniqueSkillBaseObjectHandler.CharaRender m_US_CharaRender = null;
			public Renderer				m_Render= null;
			public SortData(Transform transform, CharacterHandler charaHndl, Renderer render,BattleUniqueSkillBaseObjectHandler.CharaRender US_CharaRender)
			{
				m_Transform   = transform;
				m_CharaHndl   = charaHndl;
				m_Render      = render;
				m_US_CharaRender = US_CharaRender;
				// When a unique-skill CharaRender is passed, m_Transform is overwritten with that
				// render's m_Transform, so the transform argument is then ignored.
				if (m_US_CharaRender != null)
				{
					m_Transform = m_US_CharaRender.m_Transform;
				}
			}
		}

		public enum eMode
		{
			None = -1,
			Prepare,//外部から読み込む専用
			BattleMain,//戦闘を行う
			BattleFinished,//戦闘終了
			Destroy,//終了
		}

		public enum eSortMode
		{
			Default = 0,
			DorrivikJumpScene,
			UniqueSkillScene,
		}

		[Serializable]
		public class HogeItems
		{
			public BattleDropItem[] m_Items = null;
		}

		/// <summary>
		/// The teardown runs from First to End, with DestroyOnlyUI_0 and the four Destroy_N values
		/// placed before UnloadUnusedAssets and its wait.
		/// </summary>
		private enum eDestroyStep
		{
			None = -1,
			First,
			DestroyOnlyUI_0,
			Destroy_0,
			Destroy_1,
			Destroy_2,
			Destroy_3,
			UnloadUnusedAssets,
			UnloadUnusedAssets_Wait,
			End,

		}

		/// <summary>
		/// None is -1 and every later value counts up from 0 in declaration order; each phase is
		/// split into _Wait or _N members, for example MemberChangeExecute_0 through _4 are five
		/// consecutive values.
		/// </summary>
		private enum eMainStep
		{
			None = -1,
			First,

			WarningStart,
			WarningStart_Wait,

			WaveInCharacter,
			WaveInCharacter_Wait,

			BattleStart,

			BattleStart_Wait_0,
			BattleStart_Wait_1,
			BattleStart_Wait_2,

			OrderSlide,
			OrderSlide_Wait,
			OrderSlide_AfterWait,

			OrderCheck,
			TurnSkipCheck,
			TurnSkip_Wait,

			CommandInputStartCheck,
			CommandInput_Wait,
			MasterUIInput_Wait,

			MasterSkillExecute_0,
			MasterSkillExecute_1,

			MemberChangeExecute_0,
			MemberChangeExecute_1,
			MemberChangeExecute_2,
			MemberChangeExecute_3,
			MemberChangeExecute_4,

			AutoMemberChangeExecute_0,
			AutoMemberChangeExecute_1,
			AutoMemberChangeExecute_2,
			AutoMemberChangeExecute_3,
			AutoMemberChangeExecute_4,

			GoBackFriendExecute_0,
			GoBackFriendExecute_1,
			GoBackFriendExecute_2,
			GoBackFriendExecute_3,
			GoBackFriendExecute_4,

			InterruptFriendJoinSelect_Wait,
			InterruptFriendExecute_0,
			InterruptFriendExecute_1,
			InterruptFriendExecute_2,
			InterruptFriendExecute_3,
			InterruptFriendExecute_4,
			InterruptFriendExecute_5,
			InterruptFriendExecute_6,
			InterruptFriendExecute_7,
			InterruptFriendExecute_8,

			TogetherAttackInput_Wait,
			TogetherAttackExecute_0,

			DorrivikJumpScenePrepare,
			DorrivikJumpScenePrepare_Wait,
			DorrivikJumpScenePlaying,
			DorrivikJumpSceneDestroy_Wait_0,
			DorrivikJumpSceneDestroy_Wait_1,

			UniqueSkillScenePrepare_Wait,
			UniqueSkillScenePrepare_WaitOnNotEffect_0,
			UniqueSkillScenePrepare_WaitOnNotEffect_1,
			UniqueSkillScenePlaying,
			UniqueSkillSceneDestroy_Wait_0,
			UniqueSkillSceneDestroy_Wait_1,
			UniqueSkillSceneDestroy_Wait_2,
			UniqueSkillSceneDestroy_Wait_3,

			CommandExecute,
			CommandExecute_Wait_0,
			CommandExecute_Wait_1,
			CommandExecute_Wait_2,

			PostCommandExecute,

			StunExecute,
			StunExecute_Wait_0,
			StunExecute_Wait_1,
			StunExecute_Wait_2,
			StunExecute_Wait_3,

			TurnPreEnd,
			TurnPreEnd_Wait,
			TurnEnd,

			WaveOut,
			WaveOut_Wait_0,
			WaveOut_Wait_1,
			WaveOut_Wait_2,
			WaveOut_Wait_3,

			BattleClear,
			BattleClear_Wait_0,
			BattleClear_Wait_1,

			GameOver,
			GameOver_Wait_0,
			GameOver_Wait_1,

			RetrySelect,
			RetrySelect_Wait,
			RetryCancel,
			RetryRequest,
			RetryRequest_Wait,
			Retry,
			Retry_Wait,

			ToResult,
			ToResult_Wait,

			Retire,

			PrepareError,
			PrepareError_Wait,
        }

		private enum ePrepareStep
		{
			None = -1,
			First,

			Prepare_0,
			Prepare_1,

			End,

			PrepareError,
			PrepareError_Wait,
		}

		/// <summary>
		/// Num comes last and equals the count of targets before it: Sound through UI make 8, so
		/// Num is 8.
		/// </summary>
		private enum ePrepareTarget
		{
			Sound,
			BG,
			AlwaysEffect,
			Player,
			PlayerEffect,
			Enemy,
			EnemyEffect,

			UI,

			Num,
		}

		private enum eInterruptFriendOccurredSituation
		{
			None = -1,
			OrderSliding,
			CommandInput,
		}

		/// <summary>
		/// Pairs a join slot with a bench slot, together with an order index and an order value.
		/// </summary>
		private struct AutoMemberChangeData
		{
			public BattleDefine.eJoinMember m_Join;
			public BattleDefine.eJoinMember m_Bench;
			public int						m_OrderIndex;
			public float					m_OrderValue;
		}

        /// <summary>
        /// Carries the same order index and value as AutoMemberChangeData, but for a single join
        /// slot.
        /// </summary>
        private struct DeadCharaData
        {
            public BattleDefine.eJoinMember m_Join;
            public int                      m_OrderIndex;
            public float                    m_OrderValue;
        }
    }
}
