/*
 * Fills CharacterParam, NamedParam and WeaponParam from the master tables in GameSystem's
 * DatabaseManager, and builds the resource paths and animation settings used to load a character.
 * Player stats are base values scaled by the growth table. Enemy stats are copied from the quest
 * enemy row. Weapon stats move from initial toward max values by level. The SkillActionGraphics
 * and SkillActionPlan ID arrays come from one shared, ordered skill lookup, so both arrays line up
 * entry for entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Star
{
	/// <summary>
	/// キャラクター・武器のパラメータ設定と、モデル・アニメのリソースパス.
	/// </summary>
	public static class CharacterUtility
	{
		// Battle モードで使う共通アニメ (CharacterResourceManager の常駐パック).
		private const string BATTLE_ANIM_PACK_PATH = "anim/player/common_battle_body.muast";
		/// <summary>
		/// These shared keys come first in both the player and enemy lists below, which extend this
		/// array and keep its order.
		/// </summary>
		private static readonly string[] BATTLE_ANIM_KEYS = { "idle", "battle_in", "battle_out", "battle_run", "damage", "dead", "abnormal", "win_st_0", "win_lp_0", "attack", "class_skill_0", "skill_0" };
		// 味方はキラりんジャンプ (BattleDorrivikJumpScene) の並び順のアニメも持つ.
		private static readonly string[] PLAYER_BATTLE_ANIM_KEYS = BATTLE_ANIM_KEYS.Concat(new[] { "kirarajump_0", "kirarajump_1", "kirarajump_2" }).ToArray();
		// 敵はボスの技 (BattleCommandData) の charge_skill も持つ.
		private static readonly string[] ENEMY_BATTLE_ANIM_KEYS = BATTLE_ANIM_KEYS.Concat(new[] { "charge_skill" }).ToArray();

		/// <summary>
		/// 表とレベルから能力値を求めて書く. スキルは呼び出し側が設定する.
		/// </summary>
		public static void SetupCharacterParam(CharacterParam param, long mngID, int charaID, int lv, int maxLv, long exp, int limitBreak)
		{
			// GameSystem's database must be prepared. The list row for charaID supplies the type,
			// cost, base stats and the growth table to use.
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			CharacterListDB_Param p = dbMng.CharaListDB.GetParam(charaID);
			CharacterParamGrowthListDB growth = dbMng.CharaParamGrowthListDB;
			param.MngID = mngID;
			param.CharaID = charaID;
			param.NamedType = (eCharaNamedType)p.m_NamedType;
			param.RareType = (eRare)p.m_Rare;
			param.ClassType = (eClassType)p.m_Class;
			param.ElementType = (eElementType)p.m_Element;
			param.Cost = p.m_Cost;
			param.Lv = lv;
			param.MaxLv = maxLv;
			param.Exp = exp;
			param.LimitBreak = limitBreak;
			// All seven stats use the same lv and growth table. Each one is its base value times
			// that table's factor from the highest row at or below lv.
			param.Hp = growth.CalcHp(p.m_InitHp, lv, p.m_GrowthTableID);
			param.Atk = growth.CalcAtk(p.m_InitAtk, lv, p.m_GrowthTableID);
			param.Mgc = growth.CalcMgc(p.m_InitMgc, lv, p.m_GrowthTableID);
			param.Def = growth.CalcDef(p.m_InitDef, lv, p.m_GrowthTableID);
			param.MDef = growth.CalcMDef(p.m_InitMDef, lv, p.m_GrowthTableID);
			param.Spd = growth.CalcSpd(p.m_InitSpd, lv, p.m_GrowthTableID);
			param.Luck = growth.CalcLuck(p.m_InitLuck, lv, p.m_GrowthTableID);
		}

		/// <summary>
		/// クエストの敵. 属性・能力・スキルは表から.
		/// </summary>
		public static void SetupCharacterParamFromQuestEnemyParam(CharacterParam param, ref QuestEnemyListDB_Param enemyParam, int lv)
		{
			// -1 marks the enemy as not an owned unit. MaxLv equals lv. Luck, rarity, class and
			// cost keep whatever values the instance already had.
			param.MngID = -1;
			param.CharaID = enemyParam.m_ID;
			param.ElementType = (eElementType)enemyParam.m_Element;
			param.Lv = lv;
			param.MaxLv = lv;
			param.Hp = enemyParam.m_Hp;
			param.Atk = enemyParam.m_Atk;
			param.Mgc = enemyParam.m_Mgc;
			param.Def = enemyParam.m_Def;
			param.MDef = enemyParam.m_MDef;
			param.Spd = enemyParam.m_Spd;
			param.AIID = enemyParam.m_AIID;
			// Enemy skills are created at level 1 of 1 with exp 0, and -1 sits in the slot where
			// weapons pass their skill exp table ID.
			param.UniqueSkillLearnData = new SkillLearnData(enemyParam.m_UniqueSkillID, 1, 1, 0, -1, false);
			for (int i = 0; i < enemyParam.m_SkillIDs.Length; i++)
			{
				// Entries are appended, not replaced, so the param should be fresh; one entry is
				// added per ID in m_SkillIDs, in table order.
				param.ClassSkillLearnDatas.Add(new SkillLearnData(enemyParam.m_SkillIDs[i], 1, 1, 0, -1, false));
			}
		}

		public static void SetupNamedParam(NamedParam param, int friendShip, eCharaNamedType namedType)
		{
			param.NamedType = namedType;
			param.FriendShip = friendShip;
		}

		/// <summary>
		/// 武器の能力は初期値から最大値へ、レベルに比例して伸びる.
		/// </summary>
		public static void SetupWeaponParam(WeaponParam param, long mngID, int weaponID, int lv, long exp, int skillLv, long skillExp)
		{
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			WeaponListDB_Param p = dbMng.WeaponListDB.GetParam(weaponID);
			param.MngID = mngID;
			param.WeaponID = weaponID;
			param.Lv = lv;
			// The weapon's limit level serves both as MaxLv and as the top level of the stat
			// interpolation below.
			param.MaxLv = p.m_LimitLv;
			param.Exp = exp;
			param.ClassType = (eClassType)p.m_ClassType;
			param.Cost = p.m_Cost;
			param.Atk = LerpByLv(p.m_InitAtk, p.m_MaxAtk, lv, p.m_LimitLv);
			param.Mgc = LerpByLv(p.m_InitMgc, p.m_MaxMgc, lv, p.m_LimitLv);
			param.Def = LerpByLv(p.m_InitDef, p.m_MaxDef, lv, p.m_LimitLv);
			param.MDef = LerpByLv(p.m_InitMDef, p.m_MaxMDef, lv, p.m_LimitLv);
			// The skill's max level is read from SkillExpDB for the weapon's skill exp table, and
			// that table ID is kept in the learn data.
			param.SkillLearnData = new SkillLearnData(p.m_SkillID, skillLv, dbMng.SkillExpDB.GetMaxLv(p.m_SkillExpTableID), skillExp, p.m_SkillExpTableID, false);
		}

		// クラスの既定武器 (未所持扱い).
		public static void SetupDefaultWeaponParam(WeaponParam param, eClassType classType)
		{
			ClassListDB_Param p = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ClassListDB.GetParam(classType);
			// Uses -1 as the management ID, level 1, exp 0, and skill level 1 with no skill exp.
			// If the class has no row, ClassListDB returns the all-zero row, so weapon ID 0 is
			// looked up.
			SetupWeaponParam(param, -1, p.m_DefaultWeaponID, 1, 0, 1, 0);
		}

		private static int LerpByLv(int init, int max, int lv, int maxLv)
		{
			// A limit of 1 or less leaves no level range to interpolate over, so the initial value
			// is returned unchanged.
			if (maxLv <= 1)
			{
				return init;
			}
			// 強化画面の予測 (EditUtility.SimulateWeaponUpgrade) と同じ切り上げの式
			return EditUtility.CalcParamCorrectLv(init, max, 1, maxLv, lv);
		}

		// 使うスキルの SkillActionGraphics の ID.
		public static string[] GetSAGIDs(CharacterParam charaParam, WeaponParam weaponParam, bool isUserControll)
		{
			List<string> ids = new List<string>();
			foreach (SkillListDB_Param p in GetSkillParams(charaParam, weaponParam, isUserControll))
			{
				ids.Add(p.m_SAG);
			}
			return ids.ToArray();
		}

		// 使うスキルの SkillActionPlan の ID.
		public static string[] GetSAPIDs(CharacterParam charaParam, WeaponParam weaponParam, bool isUserControll)
		{
			List<string> ids = new List<string>();
			foreach (SkillListDB_Param p in GetSkillParams(charaParam, weaponParam, isUserControll))
			{
				ids.Add(p.m_SAP);
			}
			return ids.ToArray();
		}

		private static List<SkillListDB_Param> GetSkillParams(CharacterParam charaParam, WeaponParam weaponParam, bool isUserControll)
		{
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			// Player-controlled characters read their unique and class skills from the player
			// table, and all others from the enemy table. The weapon skill always comes from the
			// weapon table.
			SkillListDB charaDB = isUserControll ? dbMng.SkillListDB_PL : dbMng.SkillListDB_EN;
			List<SkillListDB_Param> list = new List<SkillListDB_Param>();
			// The order is the unique skill, then class skills in list order, then the weapon
			// skill. A null weaponParam or missing learn data leaves that part out.
			if (charaParam.UniqueSkillLearnData != null)
			{
				AddSkillParam(list, charaDB, charaParam.UniqueSkillLearnData.SkillID);
			}
			if (charaParam.ClassSkillLearnDatas != null)
			{
				for (int i = 0; i < charaParam.ClassSkillLearnDatas.Count; i++)
				{
					AddSkillParam(list, charaDB, charaParam.ClassSkillLearnDatas[i].SkillID);
				}
			}
			if (weaponParam != null && weaponParam.SkillLearnData != null)
			{
				AddSkillParam(list, dbMng.SkillListDB_WPN, weaponParam.SkillLearnData.SkillID);
			}
			return list;
		}

		private static void AddSkillParam(List<SkillListDB_Param> list, SkillListDB db, int skillID)
		{
			SkillListDB_Param p = db.GetParam(skillID);
			// IDs with no row are skipped, so the result can be shorter than the learned skill
			// count. The SAG and SAP arrays still match, because both are built from this same
			// list.
			if (p != null)
			{
				list.Add(p);
			}
		}

		/// <summary>
		/// fbx から作ったプレハブの中のモデルのオブジェクト名. isResourcePath ならパスのファイル名部分を使う.
		/// </summary>
		public static string ConvertGalvitiaFbx2PrefabObjPath(string name, bool isResourcePath = true)
		{
			// Example: "pl_0012(Clone)" becomes "pl_0012". With isResourcePath,
			// "model/player/pl_0012.muast" also becomes "pl_0012", because the folder and
			// extension are stripped.
			name = name.Replace("(Clone)", string.Empty);
			if (isResourcePath)
			{
				name = Path.GetFileNameWithoutExtension(name);
			}
			return name;
		}

		public static string GetModelResourcePath(eCharaResourceType resourceType, int resourceID)
		{
			switch (resourceType)
			{
				case eCharaResourceType.Player:
					// IDs are zero-padded to four digits, so Player 12 gives
					// "model/player/pl_0012.muast". Any other resource type falls through to null.
					return string.Format("model/player/pl_{0:D4}.muast", resourceID);
				case eCharaResourceType.Enemy:
					return string.Format("model/enemy/en_{0:D4}.muast", resourceID);
			}
			return null;
		}

		public static string GetWeaponModelResourcePath(int weaponID)
		{
			return string.Format("model/weapon/wpn_{0:D4}.muast", weaponID);
		}

		// 左右の付け先に置く武器モデルのオブジェクト名.
		public static string[] GetWeaponModelObjectPaths(int weaponID)
		{
			WeaponListDB_Param p = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam(weaponID);
			// The left and right names use separate resource IDs: with L 5 and R 6 the result is
			// "wpn_0005_l" and "wpn_0006_r".
			return new string[]
			{
				string.Format("wpn_{0:D4}_l", p.m_ResourceID_L),
				string.Format("wpn_{0:D4}_r", p.m_ResourceID_R),
			};
		}

		public static string GetCharacterFacialAnimSetting(eCharaNamedType namedType)
		{
			// The named type's integer value, padded to three digits, picks the facial animation
			// file.
			return string.Format("anim/player/facial_{0:D3}.muast", (int)namedType);
		}

		public static string GetBattleShadowResourcePath()
		{
			return "model/battle/shadow.muast";
		}

		/// <summary>
		/// モデルの部位 setsIdx のアニメ. プレイヤーの胴体は共通パックの中、その他は1アニメ1ファイル.
		/// </summary>
		public static List<AnimSettings> GetCharacterAnimSettingsFromCurrentState(eCharaResourceType resourceType, int resourceID, int setsIdx, CharacterDefine.eMode mode, CharacterHandler owner, bool isPreload)
		{
			List<AnimSettings> list = new List<AnimSettings>();
			// Room mode hands everything to RoomUtility and skips the battle keys entirely.
			if (mode == CharacterDefine.eMode.Room)
			{
				// 部屋では部屋用の共通アニメ
				RoomUtility.GetRoomCharacterAnimSettings(list, resourceType, resourceID, setsIdx, owner.CharaParam);
				return list;
			}
			// バトルのアニメは向きを持たない (向きは ChangeDir で反転). 左向きのクリップを使う.
			string[] keys = resourceType == eCharaResourceType.Player ? PLAYER_BATTLE_ANIM_KEYS : ENEMY_BATTLE_ANIM_KEYS;
			for (int i = 0; i < keys.Length; i++)
			{
				string key = keys[i];
				// Only the player's body part uses the shared pack. There the clip is named
				// "GalvitiaAC_Common_body@", then the key, then "_L".
				if (resourceType == eCharaResourceType.Player && setsIdx == (int)CharacterDefine.eModelPartsIndex.Body)
				{
					list.Add(new AnimSettings(key, BATTLE_ANIM_PACK_PATH, "GalvitiaAC_Common_body@" + key + "_L"));
				}
				else
				{
					string part = resourceType == eCharaResourceType.Player ? "pl_head" : "en";
					list.Add(new AnimSettings(key, string.Format("anim/{0}/{1}_{2:D4}@{3}_l.muast", resourceType == eCharaResourceType.Player ? "player" : "enemy", part, resourceID, key)));
				}
			}
			return list;
		}
	}
}
