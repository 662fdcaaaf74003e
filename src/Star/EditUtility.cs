/*
 * Gathers the stateless helpers behind character and party editing: level simulation from
 * experience tables, layered stat calculation, party cost sums, party slot edits, a greedy
 * recommended-party builder, skill levels from use counts, and upgrade, limit-break, evolution and
 * weapon checks. Every method reads shared singletons: GameSystem.Inst.DbMng for master tables and
 * GameSystem.Inst.UserDataMng for owned characters, weapons, items and parties. Many public
 * overloads turn a management ID or a user record into plain IDs and hand off to one worker
 * overload. The Assign, Remove and Activate methods write into stored party data. The other
 * methods compute and return values without changing user data.
 */
using System.Collections.Generic;
using Star.Town;
using Star.UI.Edit;
using UnityEngine;

namespace Star {
    public static partial class EditUtility {
        #region パラメータ計算
        // キャラ
        public static SimulateAddExpParam SimulateCharaLv(int charaID, int maxLv, long currentExp, long addExp) {
            // Wraps the out-parameter overload so a caller gets the level reached, the cumulative
            // experience and the experience gained in one object.
            var returnParam = new SimulateAddExpParam();
            SimulateCharaLv(charaID, maxLv, currentExp, addExp, out returnParam.afterLv, out returnParam.afterExp, out returnParam.getExp);

            return returnParam;
        }

        public static void SimulateCharaLv(int charaID, int maxLv, long currentExp, long addExp, out int out_afterLv, out long out_afterExp, out long out_getExp) {
            // The walk starts at level 1 with the combined total, so currentExp must be the
            // cumulative experience, not progress within the current level. Example: currentExp
            // 100 and addExp 500, with the cap reached after 450 in total, give afterExp 450 and a
            // gain of 350, not 500.
            SimulateCharaLv(charaID, maxLv, currentExp + addExp, out out_afterLv, out out_afterExp);
            out_getExp = out_afterExp - currentExp;
        }

        public static SimulateCharaLevelParam SimulateCharaLv(int charaID, int maxLv, long work_RemainExp) {
            var returnParam = new SimulateCharaLevelParam();
            SimulateCharaLv(charaID, maxLv, work_RemainExp, out returnParam.afterLv, out returnParam.afterExp);

            return returnParam;
        }

        public static void SimulateCharaLv(int charaID, int maxLv, long work_RemainExp, out int out_afterLv, out long out_afterExp) {
            // Walks the character experience table up from level 1, spending each level's
            // requirement from the remaining pool until the pool is empty or maxLv is reached.
            // out_afterExp is the cumulative experience consumed, so any surplus past the cap is
            // dropped.
            var characterExpDB = GameSystem.Inst.DbMng.CharaExpDB;

            // A zero or negative pool skips the loop and gives level 1 with 0 experience.
            out_afterLv = 1;
            out_afterExp = 0;
            while (work_RemainExp > 0 && out_afterLv < maxLv) {
                var nextExp = characterExpDB.GetNextExp(out_afterLv);
                // A requirement of zero or less counts as the end of the table, and the level
                // stays where it is.
                if (nextExp <= 0) {
                    break;
                }
                // A remainder smaller than the next requirement becomes progress in the current
                // level. Example: requirements 100 then 200 with 250 experience. Level 1→2 spends
                // 100, the 150 left is below 200, so the result is level 2 with afterExp 250.
                if (work_RemainExp < nextExp) {
                    out_afterExp += work_RemainExp;
                    work_RemainExp = 0;
                } else {
                    // A full level is reached: exactly the requirement is spent, and the rest
                    // carries into the next pass.
                    out_afterLv++;
                    var exp = (long)nextExp;
                    if (exp > work_RemainExp) {
                        exp = work_RemainExp;
                    }
                    out_afterExp += exp;
                    work_RemainExp -= exp;
                }
            }
        }

        /// <summary>
        /// Gives only the level reached when this cumulative experience is spent from level 1 up to
        /// maxLv.
        /// </summary>
        public static int SimulateCharaLvOnly(int charaID, int maxLv, long work_RemainExp) {
            int out_afterLv;
            long out_afterExp;
            SimulateCharaLv(charaID, maxLv, work_RemainExp, out out_afterLv, out out_afterExp);
            return out_afterLv;
        }

        public static long GetCharaNowExp(int currentLv, long exp) {
            // Turns cumulative experience into progress within currentLv by subtracting the
            // requirements of every level below it. Example: requirements 100 and 200, currentLv 3
            // and exp 350 give tmp 300 and a result of 50.
            var characterExpDB = GameSystem.Inst.DbMng.CharaExpDB;

            int tmp = 0;
            // For currentLv 1 or below nothing is summed, so exp comes back unchanged.
            for (int i = 1; i < currentLv; i++) {
                tmp += characterExpDB.GetNextExp(i);
            }
            // An exp below the sum means level and experience disagree, so a log line is written
            // and 0 is returned instead of a negative value.
            if (exp >= tmp) {
                return exp - tmp;
            }
            Debug.Log($"GetCharaNowExp() is error.  exp:{exp}, tmp:{tmp}");
            return 0;
        }

        public static long GetCharaNextMaxExp(int lv) {
            // The experience needed to go from lv to lv+1, read straight from the table. Together
            // with GetCharaNowExp it fills NowExp and NextMaxExp.
            var characterExpDB = GameSystem.Inst.DbMng.CharaExpDB;

            return characterExpDB.GetNextExp(lv);
        }

        /// <summary>
        /// Finds the battle party by its position in the user's party list, then sums its cost
        /// through CalcPartyTotalCost.
        /// </summary>
        public static int CalcPartyTotalCostAt(int partyIndex) {
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;
            UserBattlePartyData partyData = userDataManager.UserBattlePartyDatas[partyIndex];

            return CalcPartyTotalCost(partyData);
        }

        /// <summary>
        /// Finds the party by its management ID; if the lookup yields null, the shared overload
        /// returns 0.
        /// </summary>
        public static int CalcPartyTotalCost(long partyMngID) {
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;
            UserBattlePartyData partyData = userDataManager.GetUserBattlePartyData(partyMngID);

            return CalcPartyTotalCost(partyData);
        }

        public static int CalcPartyTotalCost(UserBattlePartyData userBattlePartyData) {
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;
            // A null party costs 0 and does not fail.
            if (userBattlePartyData == null) {
                return 0;
            }

            int totalCost = 0;
            // Each slot adds the cost stored on its owned character and on its owned weapon. A
            // lookup that yields null, as for an empty slot, adds nothing.
            for (int i = 0, imax = userBattlePartyData.GetSlotNum(); i < imax; i++) {
                // キャラ
                long charaMngId = userBattlePartyData.GetMemberAt(i);
                UserCharacterData charaData = userDataManager.GetUserCharaData(charaMngId);
                if (charaData != null) {
                    totalCost += charaData.Param.Cost;
                }

                // 武器
                long weaponMngId = userBattlePartyData.GetWeaponAt(i);
                UserWeaponData weaponData = userDataManager.GetUserWpnData(weaponMngId);
                if (weaponData != null) {
                    totalCost += weaponData.Param.Cost;
                }
            }
            return totalCost;
        }

        public static int CalcPartyTotalCostFromMngIDs(List<long> charaMngIDs, List<long> weaponMngIDs) {
            // Turns owned management IDs into master character and weapon IDs, then prices them
            // from the master tables through CalcPartyTotalCostFromIDs. IDs whose lookup yields
            // null are skipped, and a null input list stays null and adds nothing.
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;

            List<int> charaIDs = null;
            if (charaMngIDs != null) {
                charaIDs = new List<int>();
                for (int i = 0; i < charaMngIDs.Count; i++) {
                    UserCharacterData charaData = userDataManager.GetUserCharaData(charaMngIDs[i]);
                    if (charaData != null) {
                        charaIDs.Add(charaData.Param.CharaID);
                    }
                }
            }

            List<int> weaponIDs = null;
            if (weaponMngIDs != null) {
                weaponIDs = new List<int>();
                for (int i = 0; i < weaponMngIDs.Count; i++) {
                    UserWeaponData weaponData = userDataManager.GetUserWpnData(weaponMngIDs[i]);
                    if (weaponData != null) {
                        weaponIDs.Add(weaponData.Param.WeaponID);
                    }
                }
            }
            return CalcPartyTotalCostFromIDs(charaIDs, weaponIDs);
        }

        public static int CalcPartyTotalCostFromIDs(List<int> charaIDs, List<int> weaponIDs) {
            // Sums master-table costs for character and weapon IDs, skipping entries equal to
            // NO_ONE; either list may be null. Example: characters costing 5 and 7 plus one weapon
            // costing 3 give 15.
            DatabaseManager databaseManager = GameSystem.Inst.DbMng;

            int totalCost = 0;

            if (charaIDs != null) {
                for (int i = 0; i < charaIDs.Count; i++) {
                    if (charaIDs[i] != (int) ConstantParam.Id.NO_ONE) {
                        CharacterListDB_Param charaListParam = CharacterListDB_Ext.GetParam(databaseManager.CharaListDB, charaIDs[i]);
                        totalCost += charaListParam.m_Cost;
                    }
                }
            }

            if (weaponIDs != null) {
                for (int i = 0; i < weaponIDs.Count; i++) {
                    if (weaponIDs[i] != (int) ConstantParam.Id.NO_ONE) {
                        WeaponListDB_Param weaponListParam = WeaponListDB_Ext.GetParam(databaseManager.WeaponListDB, weaponIDs[i]);
                        totalCost += weaponListParam.m_Cost;
                    }
                }
            }
            return totalCost;
        }

        public static int CalcCharaCostFromIDs(int charaID, int weaponID) {
            // Cost of one character and one weapon from the master tables; either ID may be NO_ONE
            // to leave that part out.
            DatabaseManager databaseManager = GameSystem.Inst.DbMng;

            int totalCost = 0;
            if (charaID != (int) ConstantParam.Id.NO_ONE) {
                CharacterListDB_Param charaListParam = CharacterListDB_Ext.GetParam(databaseManager.CharaListDB, charaID);
                totalCost += charaListParam.m_Cost;
            }
            totalCost += CalcWeaponCostFromIDs(weaponID);

            return totalCost;
        }

        public static int CalcWeaponCostFromIDs(int weaponID) {
            // Master-table cost of one weapon, or 0 when the ID is NO_ONE.
            DatabaseManager databaseManager = GameSystem.Inst.DbMng;

            int totalCost = 0;
            if (weaponID != (int) ConstantParam.Id.NO_ONE) {
                WeaponListDB_Param weaponListParam = WeaponListDB_Ext.GetParam(databaseManager.WeaponListDB, weaponID);
                totalCost = weaponListParam.m_Cost;
            }

            return totalCost;
        }

        public static int CalcCharaCostFromUserSupportData(UserSupportData userSupportData, bool appliedWeapon = false) {
            // Prices a support entry's character and weapon from the master tables by their IDs.
            var weaponID = userSupportData.WeaponID;
            return CalcCharaCostFromIDs(userSupportData.CharaID, weaponID);
        }

        public static int CalcCharaCostFromUserSupportData(UserSupportDataWrapper userSupportData, bool appliedWeapon = false) {
            // The wrapped weapon is counted only when appliedWeapon is true; otherwise -1 is
            // passed as the weapon ID.
            var weaponID = appliedWeapon ? userSupportData.GetWeaponId() : -1;
            return CalcCharaCostFromIDs(userSupportData.GetCharaId(), weaponID);
        }

        public static int CalcMaxLv(int charaID){
            // The highest level the character can reach once fully limit broken: its initial level
            // cap plus every cap raise in its limit-break recipe.
            var charaListParam = CharacterListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaListDB, charaID);
            return CalcMaxLv(ref charaListParam);
        }

        public static int CalcMaxLv(ref CharacterListDB_Param charaListParam){
            // Example: initial cap 40 and recipe raises {5, 5, 10} give 60.
            var totalLvUpValue = CalcTotalLvUpValuByLimitBreak(charaListParam.m_CharaID);
            return charaListParam.m_InitLimitLv + totalLvUpValue;
        }

        public static int CalcMaxLvFromLimitBreak(int charaID, int limitBreak){
            // Level cap after a given number of limit breaks: the initial cap plus the first
            // limitBreak raises of the character's recipe.
            var dbMng = GameSystem.Inst.DbMng;
            var charaListParam = CharacterListDB_Ext.GetParam(dbMng.CharaListDB, charaID);
            var recipeParams = CharacterLimitBreakListDB_Ext.GetParam(dbMng.CharaLimitBreakListDB, charaListParam.m_LimitBreakRecipeID);

            var charaLimitBreakLength = limitBreak;
            // A count above the recipe length is clamped so the loop stays in bounds, and a
            // negative count adds nothing. Example: raises {5, 5, 10} give +10 for limitBreak 2,
            // while limitBreak 7 is clamped to 3 and gives +20.
            if(charaLimitBreakLength >= recipeParams.m_CharaMaxLvUps.Length){
                charaLimitBreakLength = recipeParams.m_CharaMaxLvUps.Length;
            }

            int limitBreakLvUpValue = 0;
            for(int i = 0; i < charaLimitBreakLength; i++){
                limitBreakLvUpValue += recipeParams.m_CharaMaxLvUps[i];
            }

            return charaListParam.m_InitLimitLv + limitBreakLvUpValue;
        }

        // ステータスを計算
        private static OutputCharaParam CalcCaharaParam(int currentLv, long exp, BasedCharaParamParams basedParams) {
            // Unpacks the gathered inputs. A null input, which GetBasedCharaParamParams returns
            // for unsupported controllers, gives an all-zero result, level included.
            if (basedParams == null) {
                return new OutputCharaParam();
            }
            return CalcCaharaParam(currentLv, exp, basedParams.lvBaseCharaParam, basedParams.weaponParam, basedParams.friendShipPercentageParam, basedParams.townBuffPercentageParam);
        }
        /// <summary>
        /// Combines the stat layers, then fills the experience fields from currentLv and the
        /// cumulative exp. Lv itself passes through from lvBaseCharaParam.
        /// </summary>
        private static OutputCharaParam CalcCaharaParam(int currentLv, long exp, OutputCharaParam lvBaseCharaParam, OutputCharaParam weaponParam, OutputPercentageParam friendShipPercentageParam, OutputPercentageParam townBuffPercentageParam) {
            OutputCharaParam beforeParams = CalcCaharaParam(lvBaseCharaParam, weaponParam, friendShipPercentageParam, townBuffPercentageParam);
            beforeParams.NowExp = EditUtility.GetCharaNowExp(currentLv, exp);
            beforeParams.NextMaxExp = EditUtility.GetCharaNextMaxExp(currentLv);
            return beforeParams;
        }
        /// <summary>
        /// Applies modifiers in a fixed order: friendship percentage, then town percentage, each
        /// rounded up, then the weapon's flat Atk, Mgc, Def and MDef. Each percentage step rounds,
        /// so the order affects the result. Example: Atk 100, friendship 5, town 10 and weapon 20
        /// give 100→105→ceil(115.5)=116→136. Weapon Hp, Spd and Luck are not added.
        /// </summary>
        public static OutputCharaParam CalcCaharaParam(OutputCharaParam lvBaseCharaParam, OutputCharaParam weaponParam, OutputPercentageParam friendShipPercentageParam, OutputPercentageParam townBuffPercentageParam) {

            // The struct is copied, so the caller's lvBaseCharaParam is untouched. Lv, NowExp and
            // NextMaxExp carry over as given.
            OutputCharaParam characterParams = lvBaseCharaParam;


            characterParams.Hp = CalcParamCorrect(characterParams.Hp, friendShipPercentageParam.Hp);
            characterParams.Atk = CalcParamCorrect(characterParams.Atk, friendShipPercentageParam.Atk);
            characterParams.Def = CalcParamCorrect(characterParams.Def, friendShipPercentageParam.Def);
            characterParams.MDef = CalcParamCorrect(characterParams.MDef, friendShipPercentageParam.MDef);
            characterParams.Mgc = CalcParamCorrect(characterParams.Mgc, friendShipPercentageParam.Mgc);
            characterParams.Spd = CalcParamCorrect(characterParams.Spd, friendShipPercentageParam.Spd);
            characterParams.Luck = CalcParamCorrect(characterParams.Luck, friendShipPercentageParam.Luck);

            characterParams.Hp = CalcParamCorrect(characterParams.Hp, townBuffPercentageParam.Hp);
            characterParams.Atk = CalcParamCorrect(characterParams.Atk, townBuffPercentageParam.Atk);
            characterParams.Def = CalcParamCorrect(characterParams.Def, townBuffPercentageParam.Def);
            characterParams.MDef = CalcParamCorrect(characterParams.MDef, townBuffPercentageParam.MDef);
            characterParams.Mgc = CalcParamCorrect(characterParams.Mgc, townBuffPercentageParam.Mgc);
            characterParams.Spd = CalcParamCorrect(characterParams.Spd, townBuffPercentageParam.Spd);
            characterParams.Luck = CalcParamCorrect(characterParams.Luck, townBuffPercentageParam.Luck);

            characterParams.Atk += weaponParam.Atk;
            characterParams.Mgc += weaponParam.Mgc;
            characterParams.Def += weaponParam.Def;
            characterParams.MDef += weaponParam.MDef;
            return characterParams;
        }

        /// <summary>
        /// 上限が上がる前のパラメータ計算を計算する前提のメソッド / 注意 : 街補正の計算を無視した計算式
        /// </summary>
        public static OutputCharaParam CalcCharaParamIgnoreTownBuff(int charaID, int currentLv, long exp, UserNamedData userNamedData, UserWeaponData userWeaponData) {
            // Builds table stats for a character at any level, with the given weapon and
            // friendship record, and an all-zero town modifier so town bonuses drop out. The
            // upgrade and evolution simulations use it for their before and after values.
            OutputCharaParam charaLvParam = CalcCharaParamLevelOnly(charaID, currentLv);
            OutputCharaParam weaponParam = CalcWeaponParam(userWeaponData);
            OutputPercentageParam friendShipPercentageParam = new OutputPercentageParam();
            // With no named record the friendship modifier stays zero, which multiplies every stat
            // by 1.
            if (userNamedData != null) {
                friendShipPercentageParam = GetFriendshipIncreaseRate(charaID, userNamedData.FriendShip);
            }
            // 街補正は考えない
            OutputCharaParam characterParams = CalcCaharaParam(charaLvParam, weaponParam, friendShipPercentageParam, new OutputPercentageParam());
            // The experience fields use the level set by CalcCharaParamLevelOnly, which equals
            // currentLv, and exp is read as cumulative.
            characterParams.NowExp = EditUtility.GetCharaNowExp(characterParams.Lv, exp);
            characterParams.NextMaxExp = EditUtility.GetCharaNextMaxExp(characterParams.Lv);
            return characterParams;
        }

        public static OutputCharaParam CalcCharaParam(UserCharacterData userCharaData, UserWeaponData userWeaponData) {
            // Fetches the friendship record for the character's named type, then hands off.
            return CalcCharaParam(userCharaData, GameSystem.Inst.UserDataMng.GetUserNamedData(userCharaData.Param.NamedType), userWeaponData);
        }

        public static OutputCharaParam CalcCharaParam(UserCharacterData userCharaData, UserNamedData userNamedData, UserWeaponData userWeaponData) {
            // Wraps the owned character and weapon in an unmanaged controller. It then runs the
            // full calculation with friendship, town and weapon layers all turned on.
            var member = new EquipWeaponUnmanagedUserCharacterDataController().Setup(userCharaData, userWeaponData);
            return CalcCharaParam(member);
        }

        public static OutputCharaParam CalcCharaParam(UserSupportData userSupportData) {
            // The same full calculation for a support entry, through a controller built from the
            // support data.
            var member = new EquipWeaponUnmanagedSupportPartyMemberController().Setup(userSupportData);
            return CalcCharaParam(member);
        }

        public static OutputCharaParam CalcCharaParam(EquipWeaponCharacterDataController partyMember, bool appliedFriendship = true, bool appliedTownBuff = true, bool appliedWeapon = true) {
            // A null controller writes an error log and gives all-zero stats.
            if (partyMember == null) {
                Debug.LogError("Invalid Character Data.");
                return new OutputCharaParam();
            }

            // Level and cumulative experience come from the controller. The flags let a caller
            // drop the friendship, town or weapon layer from the result.
            return CalcCaharaParam(partyMember.GetCharaLv(), partyMember.GetCharaExp(), GetBasedCharaParamParams(partyMember, appliedFriendship, appliedTownBuff, appliedWeapon));
        }

        /// <summary>
        /// Accepts any CharacterDataController and never adds a weapon layer. The weapon field of
        /// the gathered inputs keeps its zero default.
        /// </summary>
        public static OutputCharaParam CalcCharaParamNoWeapon(CharacterDataController cdc, bool appliedFriendship = true, bool appliedTownBuff = true) {
            if (cdc == null) {
                Debug.LogError("Invalid Character Data.");
                return new OutputCharaParam();
            }

            return CalcCaharaParam(cdc.GetCharaLv(), cdc.GetCharaExp(), GetBasedCharaParamParamsNoWeapon(cdc, appliedFriendship, appliedTownBuff));
        }

        private static BasedCharaParamParams GetBasedCharaParamParams(EquipWeaponCharacterDataController partyMember, bool appliedFriendship = true, bool appliedTownBuff = true, bool appliedWeapon = true) {
            if (partyMember == null) {
                Debug.LogError("Invalid Character Data.");
                return null;
            }

            // Only the two managed party types and the unmanaged support and user-data types get a
            // weapon layer. Any other type returns null, which becomes all-zero stats.
            switch(partyMember.GetCharacterDataControllerType()){
                case eCharacterDataControllerType.ManagedBattleParty:
                case eCharacterDataControllerType.ManagedSupportParty:
                case eCharacterDataControllerType.UnmanagedSupportParty:
                case eCharacterDataControllerType.UnmanagedUserCharacterData:
                    var returnParam = GetBasedCharaParamParamsNoWeapon(partyMember, appliedFriendship, appliedTownBuff);
                    if (returnParam == null) {
                        return null;
                    }
                    // With appliedWeapon false the weapon layer is a zeroed struct, so only base
                    // stats and percentage layers remain.
                    if (appliedWeapon) {
                        returnParam.weaponParam = partyMember.GetWeaponParam();
                    } else {
                        returnParam.weaponParam = new OutputCharaParam();
                    }
                    return returnParam;
            }

            return null;
        }

        private static BasedCharaParamParams GetBasedCharaParamParamsNoWeapon(CharacterDataController cdc, bool appliedFriendship = true, bool appliedTownBuff = true) {
            if (cdc == null) {
                Debug.LogError("Invalid Character Data.");
                return null;
            }

            // Six controller types are accepted, including the wrapper and after-limit-break types
            // that the weapon variant turns away. Any other type returns null.
            switch(cdc.GetCharacterDataControllerType()){
                case eCharacterDataControllerType.ManagedBattleParty:
                case eCharacterDataControllerType.ManagedSupportParty:
                case eCharacterDataControllerType.UnmanagedSupportParty:
                case eCharacterDataControllerType.UnmanagedUserCharacterData:
                case eCharacterDataControllerType.UnmanagedCharacterDataWrapper:
                case eCharacterDataControllerType.AfterLimitBreakParam:
                    var returnParam = new BasedCharaParamParams();
                    // Base stats at the controller's level, before any percentage or weapon layer.
                    returnParam.lvBaseCharaParam = cdc.GetCharaParamLvOnly();
                    // A layer that is turned off becomes a zero-percent modifier, which
                    // CalcParamCorrect maps to a multiplier of 1.
                    if (appliedFriendship) {
                        returnParam.friendShipPercentageParam = GetFriendshipIncreaseRate(cdc);
                    }
                    else {
                        returnParam.friendShipPercentageParam = new OutputPercentageParam();
                    }
                    if (appliedTownBuff) {
                        returnParam.townBuffPercentageParam = GetTownBuffIncreaseRate(cdc);
                    }
                    else {
                        returnParam.townBuffPercentageParam = new OutputPercentageParam();
                    }
                    return returnParam;
            }

            return null;
        }

        public static OutputCharaParam CalcCharaParamLevelOnly(CharacterDataController cdc){
            // Hands off with the controller's character ID and level.
            return CalcCharaParamLevelOnly(cdc.GetCharaId(), cdc.GetCharaLv());
        }

        public static OutputCharaParam CalcCharaParamLevelOnly(long charaMngID){
            // The next overload reads the record's Param with no null check, so the ID must belong
            // to an owned character.
            return CalcCharaParamLevelOnly(GameSystem.Inst.UserDataMng.GetUserCharaData(charaMngID));
        }

        public static OutputCharaParam CalcCharaParamLevelOnly(UserCharacterData userCharacterData){
            return CalcCharaParamLevelOnly(userCharacterData.Param.CharaID, userCharacterData.Param.Lv);
        }

        /// <summary>
        /// テーブルの情報だけで計算。
        /// 街補正,友好度補正,武器補正などは含まれない
        /// </summary>
        public static OutputCharaParam CalcCharaParamLevelOnly(UserSupportData userSupportData){
            // Uses the support entry's own character ID and level.
            return CalcCharaParamLevelOnly(userSupportData.CharaID, userSupportData.Lv);
        }

        public static OutputCharaParam CalcCharaParamLevelOnly(int charaID, int currentLv) {
            DatabaseManager databaseManager = GameSystem.Inst.DbMng;

            OutputCharaParam characterParams;
            characterParams = new OutputCharaParam();
            // Each stat starts from the character's initial value in the character list and is
            // grown to currentLv through the growth table named by m_GrowthTableID. NowExp and
            // NextMaxExp stay 0.
            CharacterListDB_Param param = CharacterListDB_Ext.GetParam(databaseManager.CharaListDB, charaID);
            characterParams.Lv = currentLv;
            var paramGrowthListDB = databaseManager.CharaParamGrowthListDB;
            characterParams.Hp = CharacterParamGrowthListDB_Ext.CalcHp(paramGrowthListDB, param.m_InitHp, currentLv, param.m_GrowthTableID);
            characterParams.Atk = CharacterParamGrowthListDB_Ext.CalcAtk(paramGrowthListDB, param.m_InitAtk, currentLv, param.m_GrowthTableID);
            characterParams.Mgc = CharacterParamGrowthListDB_Ext.CalcMgc(paramGrowthListDB, param.m_InitMgc, currentLv, param.m_GrowthTableID);
            characterParams.Def = CharacterParamGrowthListDB_Ext.CalcDef(paramGrowthListDB, param.m_InitDef, currentLv, param.m_GrowthTableID);
            characterParams.MDef = CharacterParamGrowthListDB_Ext.CalcMDef(paramGrowthListDB, param.m_InitMDef, currentLv, param.m_GrowthTableID);
            characterParams.Spd = CharacterParamGrowthListDB_Ext.CalcSpd(paramGrowthListDB, param.m_InitSpd, currentLv, param.m_GrowthTableID);
            characterParams.Luck = CharacterParamGrowthListDB_Ext.CalcLuck(paramGrowthListDB, param.m_InitLuck, currentLv, param.m_GrowthTableID);

            return characterParams;
        }

        public static int CalcParamCorrect(int val, float correct) {
            // correct is a percentage, so 0 keeps val and 20 multiplies it by 1.2. The product is
            // rounded up: 55 with 10 percent gives ceil(60.5) = 61.
            float ratio = 1.0f + correct * 0.01f;
            int ret = (int)Mathf.Ceil(val * ratio);
            return ret;
        }

        public static int CalcParamCorrectLv(int initVal, int maxVal, int initLv, int maxLv, int currentLv) {
            // Interpolates in a straight line from initVal at initLv to maxVal at maxLv and rounds
            // the gain up. Example: 10 to 50 over levels 1 to 41, at level 21, gives ratio 1 −
            // 20/40 = 0.5 and a result of 10 + 20 = 30.
            float ratio = 1.0f;
            // When maxLv is 1 or less the ratio stays 1 and maxVal is returned, which avoids a
            // zero divisor when initLv and maxLv are both 1. A currentLv above maxLv gives a ratio
            // above 1 and goes past maxVal.
            if (maxLv > 1)
                ratio = 1.0f - (float)(maxLv - currentLv) / (float)(maxLv - initLv);
            int ret = initVal + (int)Mathf.Ceil((maxVal - initVal) * ratio);
            return ret;
        }

        // ステータスの計算に必要なパラメーター群
        private class BasedCharaParamParams{
            /// <summary>
            /// Table-grown stats at the current level; the result's Lv comes from here.
            /// </summary>
            public OutputCharaParam lvBaseCharaParam;
            /// <summary>
            /// Flat weapon bonus, of which only Atk, Mgc, Def and MDef are added.
            /// </summary>
            public OutputCharaParam weaponParam;
            /// <summary>
            /// A default struct here, or in the town field below, means no percentage change.
            /// </summary>
            public OutputPercentageParam friendShipPercentageParam;
            public OutputPercentageParam townBuffPercentageParam;
        }

        /// <summary>
        /// 友好度による補正率
        /// </summary>
        public static OutputPercentageParam GetFriendshipIncreaseRate(CharacterDataController partyMember) {
            // Uses the controller's character ID and current friendship level.
            return GetFriendshipIncreaseRate(partyMember.GetCharaId(), partyMember.GetFriendship());
        }

        public static OutputPercentageParam GetFriendshipIncreaseRate(int charaID, int friendShip) {
            DatabaseManager databaseManager = GameSystem.Inst.DbMng;

            // Goes from character to named type to friendship table, then reads the row for this
            // friendship level. All seven stats, Luck included, get a percentage.
            OutputPercentageParam param = new OutputPercentageParam();
            CharacterListDB_Param cparam = CharacterListDB_Ext.GetParam(databaseManager.CharaListDB, charaID);
            NamedListDB_Param nparam = NamedListDB_Ext.GetParam(databaseManager.NamedListDB, (eCharaNamedType)cparam.m_NamedType);
            NamedFriendshipExpDB_Param fparam = NamedFriendshipExpDB_Ext.GetParam(databaseManager.NamedFriendshipExpDB, friendShip, nparam.m_FriendshipTableID);
            param.Hp = fparam.m_CorrectHp;
            param.Atk = fparam.m_CorrectAtk;
            param.Def = fparam.m_CorrectDef;
            param.MDef = fparam.m_CorrectMDef;
            param.Mgc = fparam.m_CorrectMgc;
            param.Spd = fparam.m_CorrectSpd;
            param.Luck = fparam.m_CorrectLuck;
            return param;
        }

        /// <summary>
        /// 街による補正率
        /// </summary>
        public static OutputPercentageParam GetTownBuffIncreaseRate(CharacterDataController partyMember) {
            return GetTownBuffIncreaseRate(partyMember.GetCharaId());
        }

        public static OutputPercentageParam GetTownBuffIncreaseRate(int charaID) {
            DatabaseManager databaseManager = GameSystem.Inst.DbMng;


            CharacterListDB_Param cparam = CharacterListDB_Ext.GetParam(databaseManager.CharaListDB, charaID);
            NamedListDB_Param nparam = NamedListDB_Ext.GetParam(databaseManager.NamedListDB, (eCharaNamedType)cparam.m_NamedType);
            // TownBuff.CalcTownBuff() supplies the bonus set, which is queried with the
            // character's title, class and element.
            var rates = TownBuff.CalcTownBuff().GetStatusBuff((eTitleType)nparam.m_TitleType, (eClassType)cparam.m_Class, (eElementType)cparam.m_Element);

            // The returned array follows eState order, Hp, Atk, Mgc, Def, MDef, Spd, so Mgc is
            // index 2 and Def is index 3. Luck gets no town bonus and stays 0.
            return new OutputPercentageParam() {
                Hp = rates[0],
                Atk = rates[1],
                Def = rates[3],
                MDef = rates[4],
                Mgc = rates[2],
                Spd = rates[5]
            };
        }
        #endregion

        #region 友好度
        public static bool IsFriendShipMax(int charaID, int friendShip) {
            // Maps the character to its named type and checks that type.
            DatabaseManager databaseManager = GameSystem.Inst.DbMng;
            return IsFriendShipMax((eCharaNamedType) CharacterListDB_Ext.GetParam(databaseManager.CharaListDB, charaID).m_NamedType, friendShip);
        }
        /// <summary>
        /// Checks a stored friendship record against the cap of its named type's table.
        /// </summary>
        public static bool IsFriendShipMax(UserNamedData userNamedData) {
            return IsFriendShipMax(userNamedData.NamedType, userNamedData.FriendShip);
        }

        /// <summary>
        /// The same check for a party member controller's named type and friendship.
        /// </summary>
        public static bool IsFriendshipMax(EquipWeaponCharacterDataController partyMember) {
            return IsFriendShipMax(partyMember.GetCharaNamedType(), partyMember.GetFriendship());
        }

        public static bool IsFriendShipMax(eCharaNamedType namedType, int friendShip) {
            // Each named type points to one friendship table, and the cap belongs to that table.
            DatabaseManager databaseManager = GameSystem.Inst.DbMng;
            var friendShipTableID = NamedListDB_Ext.GetFriendshipTableID(databaseManager.NamedListDB, namedType);
            return IsFriendshipMax(friendShipTableID, friendShip);
        }

        /// <summary>
        /// True once friendship reaches or passes the table's maximum, so a value above the cap
        /// still counts as maxed.
        /// </summary>
        public static bool IsFriendshipMax(sbyte friendShipTableID, int friendShip) {
            DatabaseManager databaseManager = GameSystem.Inst.DbMng;
            int maxFriendFriend = NamedFriendshipExpDB_Ext.GetFriendShipMax(databaseManager.NamedFriendshipExpDB, friendShipTableID);

            if (friendShip >= maxFriendFriend) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Predicts the friendship level and leftover experience after adding addExp. It also lists
        /// the per-level requirements crossed, from the starting level through the final one.
        /// </summary>
        public static void SimulateFriendship(eCharaNamedType namedType, int maxFriendship, int currentFriendship, long currentExp, long addExp, out int afterFriendship, out long afterExp, out long[] nextMaxExps) {
            var namedFriendshipExpDB = GameSystem.Inst.DbMng.NamedFriendshipExpDB;
            var namedParam = NamedListDB_Ext.GetParam(GameSystem.Inst.DbMng.NamedListDB, namedType);

            afterFriendship = currentFriendship;
            afterExp = currentExp;
            nextMaxExps = null;

            // Here currentExp is progress within the current friendship level, not a cumulative
            // total. The pool is currentExp plus addExp, spent level by level from
            // currentFriendship.
            int workFriend = currentFriendship;
            long workCurExp = currentExp;
            long workAddExp = workCurExp + addExp;

            // A zero or negative addExp skips the loop and keeps the starting values. Otherwise
            // the loop runs until the pool falls below a requirement.
            while (addExp > 0) {
                long need = namedFriendshipExpDB.GetNextExp(workFriend, namedParam.m_FriendshipTableID);
                if (workAddExp >= need) {
                    // Each level-up is clamped to the range 1 to maxFriendship. At the cap the
                    // level stops rising, and the cap level's requirement is looked up again.
                    afterFriendship = Mathf.Clamp(afterFriendship + 1, 1, maxFriendship);
                    workAddExp = workAddExp - need;
                    workFriend = afterFriendship;
                    workCurExp = 0; // 上がったあとの現在の値は0で
                } else {
                    // Leftover below the next requirement becomes progress in the new level.
                    // Example: level 2, currentExp 30 and addExp 100 with requirements 80 then
                    // 100. 130 − 80 = 50 reaches level 3, and 50 < 100 gives afterExp 50.
                    afterExp = workAddExp;
                    break;
                }
            }
            // At the cap there is no progress left to show, so the leftover is dropped.
            if (maxFriendship <= afterFriendship) {
                afterExp = 0;
            }

            // One requirement per level from the start through the final level. Example: going
            // from 2 to 4 gives three entries, for levels 2, 3 and 4.
            int curLv = (afterFriendship - currentFriendship) + 1;
            nextMaxExps = new long[curLv];
            for (int i = 0; i < curLv; i++) {
                nextMaxExps[i] = namedFriendshipExpDB.GetNextExp(currentFriendship + i, namedParam.m_FriendshipTableID);
            }
        }
        #endregion

        #region 編成
        #region EquipWeaponCharacterDataController 以外の機能
        /// <summary>
        /// 持っているCharaをリストで返す
        /// </summary>
        public static List<long> GetHaveCharaList(eCharaNamedType namedType) {
            // Scans every owned character in list order and collects the management IDs whose
            // named type matches. The list is empty when none match.
            List<long> haveCharaMngIDs = new List<long>();
            List<UserCharacterData> userCharacterDatas = GameSystem.Inst.UserDataMng.UserCharaDatas;

            for (int i = 0; i < userCharacterDatas.Count; i++) {
                CharacterParam charaParam = userCharacterDatas[i].Param;
                if (charaParam.NamedType == namedType) {
                    haveCharaMngIDs.Add(charaParam.MngID);
                }
            }

            return haveCharaMngIDs;
        }

        /// <summary>
        /// 所有している中から、該当名前のキャラでレアリティが高く、同じならキャラIDが小さいもののIDを返す
        /// </summary>
        public static int GetHaveNamedToCharaID(eCharaNamedType namedType) {
            // Keeps the best so far: higher rarity wins, and at equal rarity the smaller character
            // ID wins. Returns -1 when no owned character has this named type. Example: (rarity 3,
            // ID 20), (4, 30) and (4, 25) give 25.
            int targetCharaID = -1;
            int rare = 0;
            List<UserCharacterData> userCharacterDatas = GameSystem.Inst.UserDataMng.UserCharaDatas;
            for (int i = 0; i < userCharacterDatas.Count; i++) {
                if (userCharacterDatas[i].Param.NamedType == namedType) {
                    if ((int)(userCharacterDatas[i].Param.RareType) > rare || ((int)(userCharacterDatas[i].Param.RareType) == rare && (targetCharaID == -1 || targetCharaID > userCharacterDatas[i].Param.CharaID))) {
                        targetCharaID = userCharacterDatas[i].Param.CharaID;
                        rare = (int)(userCharacterDatas[i].Param.RareType);
                    }
                }
            }
            return targetCharaID;
        }

        /// <summary>
        /// 該当名前の所持キャラのIDをソートしてリストで返す
        /// </summary>
        public static List<int> GetHaveNamedToCharaIDList(eCharaNamedType namedType){
            // Collects the character IDs of owned characters with this named type and sorts them
            // ascending. The same ID appears more than once if that character is owned more than
            // once.
            List<int> charaIDs = new List<int>();
            var haveCharaMngIDs = GetHaveCharaList(namedType);
            UserDataManager umng = GameSystem.Inst.UserDataMng;
            for(int i = 0; i < haveCharaMngIDs.Count; i++){
                charaIDs.Add(umng.GetUserCharaData(haveCharaMngIDs[i]).Param.CharaID);
            }
            charaIDs.Sort();
            return charaIDs;
        }
        #endregion

        #region 持つキャラ
        /// <summary>
        /// パーティメンバーの現在のUserCharacterDataを返す
        /// </summary>
        public static UserCharacterData GetManagedPartyUserCharacterData(EquipWeaponManagedPartyMemberController managedPartyMember){
            // Reads the controller's party and slot position, then looks in the battle or support
            // party list to match its type. Other controller types return null.
            var partyIndex = managedPartyMember.GetPartyIndex();
            var partySlotIndex = managedPartyMember.GetPartySlotIndex();

            if (managedPartyMember.GetCharacterDataControllerType() == eCharacterDataControllerType.ManagedBattleParty) {
                return GetBattlePartyUserCharacterData(partyIndex, partySlotIndex);
            } else if(managedPartyMember.GetCharacterDataControllerType() == eCharacterDataControllerType.ManagedSupportParty) {
                return GetSupportPartyUserCharacterData(partyIndex, partySlotIndex);
            }

            return null;
        }

        /// <summary>
        /// パーティメンバーの現在のUserWeaponDataを返す
        /// </summary>
        public static UserWeaponData GetManagedPartyUserWeaponData(EquipWeaponManagedPartyMemberController managedPartyMember){
            // Same routing as the character lookup, but returns the slot's weapon.
            var partyIndex = managedPartyMember.GetPartyIndex();
            var partySlotIndex = managedPartyMember.GetPartySlotIndex();

            if(managedPartyMember.GetCharacterDataControllerType() == eCharacterDataControllerType.ManagedBattleParty){
                return GetBattlePartyUserWeaponData(partyIndex, partySlotIndex);
            } else if(managedPartyMember.GetCharacterDataControllerType() == eCharacterDataControllerType.ManagedSupportParty) {
                return GetSupportPartyUserWeaponData(partyIndex, partySlotIndex);
            }

            return null;
        }

        /// <summary>
        /// 戦闘パーティメンバーの現在のUserCharacterDataを返す
        /// </summary>
        public static UserCharacterData GetBattlePartyUserCharacterData(int partyIndex, int partySlotIndex){
            // Goes through the checked party lookup, so a bad party index writes a log and returns
            // null. partySlotIndex must be a valid slot for that party.
            UserDataManager umng = GameSystem.Inst.UserDataMng;
            UserBattlePartyData partyData = GetBattlePartyUserBattlePartyData(partyIndex);
            if (partyData == null){
                Debug.LogError("Invalid BattlePartyData");
                return null;
            }

            var mngID = partyData.GetMemberAt(partySlotIndex);

            return umng.GetUserCharaData(mngID);
        }

        /// <summary>
        /// パーティメンバーの現在のUserWeaponDataを返す
        /// </summary>
        public static UserWeaponData GetBattlePartyUserWeaponData(int partyIndex, int partySlotIndex){
            // Same checked lookup, reading the slot's weapon management ID.
            UserDataManager umng = GameSystem.Inst.UserDataMng;
            UserBattlePartyData partyData = GetBattlePartyUserBattlePartyData(partyIndex);
            if (partyData == null){
                Debug.LogError("Invalid BattlePartyData");
                return null;
            }

            var mngID = partyData.GetWeaponAt(partySlotIndex);
            return umng.GetUserWpnData(mngID);
        }

        public static UserBattlePartyData GetBattlePartyUserBattlePartyData(int partyIndex){
            // Checks the manager, the list and the index in turn, writing a log and returning null
            // at the first failure. Valid indices run from 0 to Count − 1.
            UserDataManager umng = GameSystem.Inst.UserDataMng;
            if(umng == null){
                Debug.LogError("Invalid UserDataMng");
                return null;
            }
            if(umng.UserBattlePartyDatas == null){
                Debug.LogError("Invalid UserDataMng");
                return null;
            }
            if(partyIndex < 0){
                Debug.LogError("Invalid PartyIndex");
                return null;
            }
            if(umng.UserBattlePartyDatas.Count <= partyIndex){
                Debug.LogError("Invalid PartyIndex");
                return null;
            }

            return umng.UserBattlePartyDatas[partyIndex];
        }

        /// <summary>
        /// 戦闘パーティが空かどうか
        /// </summary>
        public static bool IsEmptyBattleParty(int partyIndex){
            // Empty means GetAvailableMemberMngIDs reports no member. The party is indexed
            // directly, so partyIndex must be in range.
            UserDataManager umng = GameSystem.Inst.UserDataMng;
            UserBattlePartyData partyData = umng.UserBattlePartyDatas[partyIndex];
            var memberIDs = partyData.GetAvailableMemberMngIDs();
            if (0 == memberIDs.Count) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 戦闘パーティが利用可能な状態かどうか
        /// </summary>
        public static bool IsAvailableParty(int partyIndex){
            // A party is usable when at least one of the first three slots is filled and its cost
            // is within the limit.
            UserDataManager umng = GameSystem.Inst.UserDataMng;
            UserBattlePartyData partyData = umng.UserBattlePartyDatas[partyIndex];

            // 3人とも未設定の場合には使用不能
            if (-1 == partyData.GetMemberAt(0) &&
               -1 == partyData.GetMemberAt(1) &&
               -1 == partyData.GetMemberAt(2)) {
                return false;
            }

            // The cost counts characters and weapons. A total equal to the player's cost limit is
            // still allowed.
            int cost = CalcPartyTotalCostAt(partyIndex);
            if(cost > umng.UserData.PartyCost){
                return false;
            }

            return true;
        }

        /// <summary>
        /// 外すことができるかどうか
        /// </summary>
        public static bool CanBeRemoveFromParty(int partyIndex, int memberIndex) {
            // Only an occupied slot can be cleared; an empty slot gives false.
            UserDataManager umng = GameSystem.Inst.UserDataMng;
            UserBattlePartyData partyData = umng.UserBattlePartyDatas[partyIndex];
            if (partyData.GetMemberAt(memberIndex) == (int)ConstantParam.Id.NO_ONE) {
                return false;
            }
            return true;
        }

        public static bool IsSameNamedOnChange(int partyIndex, int memberIndex, long changeCharaMngID){
            // Reports whether putting changeCharaMngID into memberIndex would leave two members
            // with the same named type. A changeCharaMngID with no owned record gives false.
            UserDataManager umng = GameSystem.Inst.UserDataMng;
            UserCharacterData ucData = umng.GetUserCharaData(changeCharaMngID);
            if (null == ucData) {
                return false;
            }
            UserBattlePartyData partyData = umng.UserBattlePartyDatas[partyIndex];
            var  partyNum = partyData.GetSlotNum();
            for (var i = 0; i < partyNum; ++i) {
                if (i == memberIndex) {
                    // 入れ替えるメンバー
                    continue;
                }

                long haveMemberCharMngID = partyData.GetMemberAt(i);
                // Empty slots are skipped. Every occupied slot must resolve to an owned character,
                // because the result is dereferenced.
                if (haveMemberCharMngID == (int)ConstantParam.Id.NO_ONE) {
                    continue;
                }

                if (umng.GetUserCharaData(haveMemberCharMngID).Param.NamedType == ucData.Param.NamedType) {
                    return true;
                }
            }
            return false;
        }

        public static void AssignPartyMember(int partyIndex, int memberIndex, long assignCharaMngID) {
            // Works on the stored battle party object directly, so the changes below are made in
            // place.
            UserBattlePartyData partyData = GameSystem.Inst.UserDataMng.UserBattlePartyDatas[partyIndex];
            // -1 means the character is not yet in this party.
            int targetPartyMemberIndex = partyData.GetMemberIdx(assignCharaMngID);
            if (targetPartyMemberIndex == -1) {
                // パーティに存在していない。
                partyData.SetMemberAt(memberIndex, assignCharaMngID);

                // 装備していい武器がなければ外す
                long parentWeaponMngID = partyData.GetWeaponAt(memberIndex);
                // The slot keeps its old weapon only if the weapon's class matches the new
                // character. An empty weapon slot also fails the check and is simply emptied
                // again.
                bool canEquip = CanEquipWeapon(parentWeaponMngID, assignCharaMngID);
                if (!canEquip) {
                    partyData.EmptyWeaponAt(memberIndex);
                }
            } else {
                // パーティーに存在している場合は相手と武器ごと入れ替える
                long targetWeapondMngID = partyData.GetWeaponAt(targetPartyMemberIndex);
                // Both slots trade members and weapons, so each weapon stays with its character
                // and no class check is needed. Assigning a character to the slot it already holds
                // trades the slot with itself and changes nothing.
                long parentMemberMngID = partyData.GetMemberAt(memberIndex);
                long parentWeaponMngID = partyData.GetWeaponAt(memberIndex);

                partyData.SetMemberAt(memberIndex, assignCharaMngID);
                partyData.SetMemberAt(targetPartyMemberIndex, parentMemberMngID);
                partyData.SetWeaponAt(memberIndex, targetWeapondMngID);
                partyData.SetWeaponAt(targetPartyMemberIndex, parentWeaponMngID);
            }
        }

        public static void RemovePartyMember(int partyIndex, int memberIndex) {
            // Clears member and weapon together, so no weapon is left in an empty slot.
            UserBattlePartyData partyData = GameSystem.Inst.UserDataMng.UserBattlePartyDatas[partyIndex];
            partyData.EmptyMemberAt(memberIndex);
            partyData.EmptyWeaponAt(memberIndex);
        }

        public static void AssignPartyWeapon(int partyIndex, int memberIndex, long assignWeaponMngID) {
            // No class or ownership check is made here; CanEquipWeapon is the method that runs
            // that test.
            UserBattlePartyData partyData = GameSystem.Inst.UserDataMng.UserBattlePartyDatas[partyIndex];
            partyData.SetWeaponAt(memberIndex, assignWeaponMngID);
        }

        /// <summary>
        /// The same write, on a party object the caller passes in.
        /// </summary>
        public static void AssignPartyWeapon(UserBattlePartyData partyData, int memberIndex, long assignWeaponMngID) {
            partyData.SetWeaponAt(memberIndex, assignWeaponMngID);
        }

        /// <summary>
        /// Empties only the weapon and leaves the member in place.
        /// </summary>
        public static void RemovePartyWeapon(int partyIndex, int memberIndex) {
            UserBattlePartyData partyData = GameSystem.Inst.UserDataMng.UserBattlePartyDatas[partyIndex];
            partyData.EmptyWeaponAt(memberIndex);
        }
        public static void RemovePartyWeapon(UserBattlePartyData partyData, int memberIndex) {
            partyData.EmptyWeaponAt(memberIndex);
        }

        public static int CheckPartyChara(int partyIndex, long charaMngID) {
            // Returns the index of the first slot holding charaMngID, or -1 when the character is
            // not in that battle party.
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;
            UserBattlePartyData partyData = userDataManager.UserBattlePartyDatas[partyIndex];

            for (int i = 0; i < partyData.CharaMngIDs.Length; i++) {
                if (partyData.CharaMngIDs[i] == charaMngID) {
                    return i;
                }
            }
            return -1;
        }

        public static bool CheckPartyContainTitle(int partyIndex, eTitleType title) {
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;
            UserBattlePartyData partyData = userDataManager.UserBattlePartyDatas[partyIndex];
            if (null == partyData) {
                return false;
            }

            // Checks whether any available member's title equals the given one. It goes from
            // management ID to character ID, then to named type, then to title.
            CharacterListDB charaListDB = GameSystem.Inst.DbMng.CharaListDB;
            NamedListDB namedListDB = GameSystem.Inst.DbMng.NamedListDB;

            var memberData = partyData.GetAvailableMemberMngIDs();
            for (var i = 0; i < memberData.Count; ++i) {
                long charaMngID = memberData[i];
                var charaID = userDataManager.GetUserCharaData(charaMngID).Param.CharaID;
                if (title == NamedListDB_Ext.GetTitleType(namedListDB, (eCharaNamedType)CharacterListDB_Ext.GetParam(charaListDB, charaID).m_NamedType)) {
                    return true;
                }
            }
            return false;
        }

        public static bool CheckPartyContainWeapon(int partyIndex, long weaponMngID) {
            // A straight scan of the slots' weapon management IDs for an exact match.
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;
            UserBattlePartyData partyData = userDataManager.UserBattlePartyDatas[partyIndex];
            if (null == partyData) {
                return false;
            }

            for (var i = 0; i < partyData.GetSlotNum(); ++i) {
                long slotWeaponMngID = partyData.GetWeaponAt(i);
                if (weaponMngID == slotWeaponMngID) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches the battle parties in order and stops at the first one that holds the weapon.
        /// </summary>
        public static bool CheckPartyContainWeapon(long weaponMngID) {
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;
            for (var i = 0; i < userDataManager.UserBattlePartyDatas.Count; ++i) {
                bool hit = CheckPartyContainWeapon(i, weaponMngID);
                if (hit) {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region おすすめ編成取得関連
        /// <summary>
        /// One recommended slot: the character's management ID and the weapon's, with -1 when no
        /// weapon was chosen.
        /// </summary>
        public class EquipWeaponCharacterReferenceData { 
            public long m_CharaMngId;
            public long m_WeaponMngId;
        }

        public static List<EquipWeaponCharacterReferenceData> GetRecommendedOrganizationEquipWeaponCharacterReferenceDatas() {
            // Uses the global UI settings as the filter source.
            return GetRecommendedOrganizationEquipWeaponCharacterReferenceDatas(GameSystem.Inst.UISettings);
        }

        public static List<EquipWeaponCharacterReferenceData> GetRecommendedOrganizationEquipWeaponCharacterReferenceDatas(Star.UI.UISettings UISettings) {
            // Reads the Recommend filter flags for class, rarity, element, title and stat priority
            // from GameSystem.Inst.UISettings.
            Star.UI.UISettings settings = GameSystem.Inst.UISettings;
            return GetRecommendedOrganizationEquipWeaponCharacterReferenceDatas(settings.GetFilterFlagsWithAll(Star.UI.UISettings.eUsingType_Filter.Recommend, Star.UI.UISettings.eFilterCategory.Class)
               , settings.GetFilterFlagsWithAll(Star.UI.UISettings.eUsingType_Filter.Recommend, Star.UI.UISettings.eFilterCategory.Rare)
               , settings.GetFilterFlagsWithAll(Star.UI.UISettings.eUsingType_Filter.Recommend, Star.UI.UISettings.eFilterCategory.Element)
               , settings.GetFilterFlagsWithAll(Star.UI.UISettings.eUsingType_Filter.Recommend, Star.UI.UISettings.eFilterCategory.Title)
               , settings.GetFilterFlagsWithAll(Star.UI.UISettings.eUsingType_Filter.Recommend, Star.UI.UISettings.eFilterCategory.StatusPriority)
                );
        }

        /// <summary>
        /// 所持しているキャラクターと武器のデータから本日のおすすめ編成を返す
        /// </summary>
        /// <returns>おすすめ編成</returns>
        public static List<EquipWeaponCharacterReferenceData> GetRecommendedOrganizationEquipWeaponCharacterReferenceDatas(bool[] bClassTypes, bool[] bRareTypes, bool[] bElementTypes, bool[] bTitles, bool[] bPriorityStates) {
            // Uses the first set StatusPriority flag as the ranking stat, cast to eState by its
            // index, so the flag order must follow eState. With no array, or no flag set, Hp is
            // used.
            eState priorityState = eState.Hp;
            bool[] statusFlagArray = GameSystem.Inst.UISettings.GetFilterFlagsWithAll(Star.UI.UISettings.eUsingType_Filter.Recommend, Star.UI.UISettings.eFilterCategory.StatusPriority);
            if (null != statusFlagArray) {
                for (int i = 0; i < statusFlagArray.Length; i++) {
                    if (statusFlagArray[i]) {
                        priorityState = (eState)i;
                        break;
                    }
                }
            }
            return GetRecommendedOrganizationEquipWeaponCharacterReferenceDatas(bClassTypes, bRareTypes, bElementTypes, bTitles, priorityState);
        }

        public static List<EquipWeaponCharacterReferenceData> GetRecommendedOrganizationEquipWeaponCharacterReferenceDatas(bool[] bClassTypes, bool[] bRareTypes, bool[] bElementTypes, bool[] bTitles, eState priorityState) {

            // フィルター、プライオリティ指定したキャラを取得
            List<UserCharacterData> ownedCharacters = FilterUserCharacterDatas(bClassTypes, bRareTypes, bElementTypes, bTitles);
            // Owned characters that pass the filters are grouped by class, and each group is
            // sorted by the ranking stat with the best first.
            List<UserCharacterData>[] separatedCharacters = SplitUserCharacterDataForClass(ownedCharacters);
            List<KeyValuePair<UserCharacterData, float>>[] sortedStatusCharactersAt = new List<KeyValuePair<UserCharacterData, float>>[(int)eClassType.MAX];
            for (int i = 0; i < sortedStatusCharactersAt.Length; i++) {
                sortedStatusCharactersAt[i] = SortUserCharacterDataCostParStateParameter(separatedCharacters[i], priorityState);
            }

            // プライオリティ指定した武器を取得
            List<UserWeaponData>[] separatedWeapons = SplitUserWeaponDataForClassFromUserData();
            // All owned weapons, unfiltered, are grouped by their master-table class and sorted
            // the same way. A weapon can only pair with characters of its own class.
            List<KeyValuePair<UserWeaponData, float>>[] sortedStatusWeaponsAt = new List<KeyValuePair<UserWeaponData, float>>[(int)eClassType.MAX];
            for (int i = 0; i < sortedStatusWeaponsAt.Length; i++) {
                sortedStatusWeaponsAt[i] = SortUserWeaponDataCostParStateParameter(separatedWeapons[i], priorityState);
            }

            // totalCostUp is the running cost of the picks so far, and it bounds every later
            // choice.
            int totalCostUp = 0;
            List<EquipWeaponCharacterReferenceData> ret = new List<EquipWeaponCharacterReferenceData>();
            List<KeyValuePair<UserCharacterData, float>> dameReason1 = new List<KeyValuePair<UserCharacterData, float>>();
            List<KeyValuePair<UserWeaponData, float>> dameReason2 = new List<KeyValuePair<UserWeaponData, float>>();

            int target_class = -1;      // ここからcharaListの配列
            int target_weapon = -1;     // ここからwList配列

            // 5クラス(武器、キャラ)から順に作る。
            for (int i = 0; i < 5; i++) {
                // Up to five rounds, each picking at most one character and one weapon. Each round
                // weighs every class's best remaining character with its best affordable weapon
                // and keeps the highest-scoring class.
                target_class = -1;
                target_weapon = -1;

                // どのクラスキャラを取るかを選択する
                for (int j = 0; j < 5; j++) {
                    // フィルタを全部外すと、個体数がなくなるクラスが出来る
                    if (0 < sortedStatusCharactersAt[j].Count) {
                        // コスト的に選べるなら
                        if (totalCostUp + sortedStatusCharactersAt[j][0].Key.Param.Cost < GameSystem.Inst.UserDataMng.UserData.PartyCost) {
                            // 候補以降の装備を選択
                            int tempTarget_weapon = -1;
                            // Among this class's weapons that keep the total strictly below the
                            // cost limit, the highest score wins. Ties keep the earlier, already
                            // higher-sorted weapon.
                            if (null != sortedStatusWeaponsAt[j]) {
                                for (int k = 0; k < sortedStatusWeaponsAt[j].Count; k++) {
                                    if (totalCostUp + sortedStatusCharactersAt[j][0].Key.Param.Cost + sortedStatusWeaponsAt[j][k].Key.Param.Cost < GameSystem.Inst.UserDataMng.UserData.PartyCost) {
                                        float newWeaponStaw = sortedStatusWeaponsAt[j][k].Value;
                                        float oldWeaponStaw = -1;

                                        if (0 <= tempTarget_weapon) {
                                            oldWeaponStaw = sortedStatusWeaponsAt[j][tempTarget_weapon].Value;
                                        }

                                        if (oldWeaponStaw < newWeaponStaw) {
                                            tempTarget_weapon = k;
                                        }
                                    }
                                }
                            }

                            // This class's candidate pair is scored against the round's best pair.
                            // Example: a character scoring 120 with a 30 weapon (150) beats a best
                            // of 140 with no weapon.
                            float charaAndWeaponVal = 0f;
                            if (0 <= tempTarget_weapon) {
                                charaAndWeaponVal += sortedStatusWeaponsAt[j][tempTarget_weapon].Value;
                            }
                            charaAndWeaponVal += sortedStatusCharactersAt[j][0].Value;

                            float allMemberVal = 0f;
                            // The round's best score is worked out again from target_class and
                            // target_weapon each time, not stored.
                            if (0 <= target_weapon) {
                                allMemberVal += sortedStatusWeaponsAt[target_class][target_weapon].Value;
                            }
                            if (0 <= target_class) {
                                allMemberVal += sortedStatusCharactersAt[target_class][0].Value;
                            }
                            
                            // Only a strictly higher score replaces the choice, so on ties the
                            // lower class index stays. The round starts from 0, so a pair scoring
                            // 0 or less is never picked first.
                            if (allMemberVal < charaAndWeaponVal) {
                                target_class = j;
                                target_weapon = tempTarget_weapon;
                            }
                        } else {
                            // 今コストに収まらないならもう放棄、クラスで生成する文は生成自体がなくなる
                            sortedStatusCharactersAt[j].RemoveAt(0);
                            // The class's top character did not fit below the limit, so it was
                            // dropped, and j goes back to retry the same class with its next
                            // character. totalCostUp only grows across rounds, so a dropped
                            // character could never fit in a later round either.
                            j--;
                        }
                    }
                }

                // どのクラスが選ばれたか
                if (0 <= target_class) {
                    // Records the pick, with -1 for the weapon when none was affordable.
                    long charaMngID = -1, weaponMngID = -1;

                    charaMngID = sortedStatusCharactersAt[target_class][0].Key.MngID;
                    if (0 <= target_weapon) {
                        weaponMngID = sortedStatusWeaponsAt[target_class][target_weapon].Key.MngID;
                    }
                    ret.Add(new EquipWeaponCharacterReferenceData() { m_CharaMngId = charaMngID, m_WeaponMngId = weaponMngID });

                    // 選んだキャラのコストを加算
                    totalCostUp += sortedStatusCharactersAt[target_class][0].Key.Param.Cost;
                    // The chosen character stays in its list until the named-type sweep below
                    // removes it.
                    dameReason1.Add(sortedStatusCharactersAt[target_class][0]);

                    // The chosen weapon is removed from its class list so later rounds cannot pick
                    // it again.
                    if (0 <= target_weapon) {
                        totalCostUp += sortedStatusWeaponsAt[target_class][target_weapon].Key.Param.Cost;
                        dameReason2.Add(sortedStatusWeaponsAt[target_class][target_weapon]);

                        sortedStatusWeaponsAt[target_class].RemoveAt(target_weapon);
                    }

                    // 読み込んだキャラだけでなく、名前のかぶっている子も他クラスから削除、生成文も入らないように
                    eCharaNamedType namedType = sortedStatusCharactersAt[target_class][0].Key.Param.NamedType;
                    // Removes every remaining entry that shares the picked character's named type
                    // from all classes, the pick included, so no two recommendations share a name.
                    // namedType is captured before this sweep removes the entry it was read from.
                    for (int j = 0; j < 5; j++) {
                        for (int k = 0; k < sortedStatusCharactersAt[j].Count; k++) {
                            if (sortedStatusCharactersAt[j][k].Key.Param.NamedType == namedType) {
                                sortedStatusCharactersAt[j].RemoveAt(k);
                                k--;
                            }
                        }
                    }
                }
            }

            // The list can hold fewer than five entries when filters, cost or shared names leave
            // no candidate.
            return ret;
        }

        /// <summary>
        /// クラスで区分け
        /// </summary>
        public static List<UserCharacterData>[] SplitUserCharacterDataForClass( List<UserCharacterData> userCharacterData ) {
            // Returns one list per class, indexed by class value, with empty lists for classes
            // that have no characters. Input order is kept within each list.
            DatabaseManager dm = GameSystem.Inst.DbMng;
            List<UserCharacterData>[] ret = new List<UserCharacterData>[(int)eClassType.MAX];
            for (int i = 0; i < ret.Length; i++)
                ret[i] = new List<UserCharacterData>();

            NamedListDB namedListDB = dm.NamedListDB;
            for (int i = 0; i < userCharacterData.Count; i++) {
                ret[(int)userCharacterData[i].Param.ClassType].Add(userCharacterData[i]);
            }

            return ret;
        }

        /// <summary>
        /// 所属している全キャラクターをUI設定を参考に絞り込み
        /// </summary>
        public static List<UserCharacterData> FilterUserCharacterDatas(Star.UI.UISettings UISettings) {
            // Reads the Recommend filter flags for class, rarity, element and title from
            // GameSystem.Inst.UISettings.
            Star.UI.UISettings settings = GameSystem.Inst.UISettings;
            return FilterUserCharacterDatas(settings.GetFilterFlagsWithAll(Star.UI.UISettings.eUsingType_Filter.Recommend, Star.UI.UISettings.eFilterCategory.Class)
               , settings.GetFilterFlagsWithAll(Star.UI.UISettings.eUsingType_Filter.Recommend, Star.UI.UISettings.eFilterCategory.Rare)
               , settings.GetFilterFlagsWithAll(Star.UI.UISettings.eUsingType_Filter.Recommend, Star.UI.UISettings.eFilterCategory.Element)
               , settings.GetFilterFlagsWithAll(Star.UI.UISettings.eUsingType_Filter.Recommend, Star.UI.UISettings.eFilterCategory.Title)
                );
        }

        public static List<UserCharacterData> FilterUserCharacterDatas(bool[] bClassTypes, bool[] bRareTypes, bool[] bElementTypes, bool[] bTitles) {
            // Filters the user's full owned character list.
            return FilterUserCharacterDatas(GameSystem.Inst.UserDataMng.UserCharaDatas, bClassTypes, bRareTypes, bElementTypes, bTitles);
        }

        public static List<UserCharacterData> FilterUserCharacterDatas(List<UserCharacterData> userCharacterData, bool[] bClassTypes, bool[] bRareTypes, bool[] bElementTypes, bool[] bTitles) {
            DatabaseManager dm = GameSystem.Inst.DbMng;
            // Each flag array needs an entry for every value it will be indexed by. A shorter
            // array makes the whole filter return null, not a partial list.
            if (bClassTypes.Length < (int)eClassType.MAX) return null;
            if (bRareTypes.Length < (int)eCharaRareType.MAX) return null;
            if (bElementTypes.Length < (int)eElementType.MAX) return null;
            int titleLength = new eTitleTypeConverter().Setup().HowManyTitles();
            if (bTitles.Length < titleLength) return null;

            List<UserCharacterData> dataSource = GameSystem.Inst.UserDataMng.UserCharaDatas;
            List<UserCharacterData> ret = new List<UserCharacterData>();
            NamedListDB namedListDB = dm.NamedListDB;
            // A character is kept only if its rarity, element, title and class flags are all set.
            // The flags act as an allow list, so an all-false array excludes everyone.
            for( int i = 0; i < dataSource.Count; i++ ) {
                if (!bRareTypes[(int)dataSource[i].Param.RareType]) {
                    // レアリティ不一致
                    continue;
                }
                if (!bElementTypes[(int)dataSource[i].Param.ElementType]) {
                    // 属性不一致
                    continue;
                }
                // The title is not on the character record, so it is read from the named type's
                // row in the named list.
                if (!bTitles[NamedListDB_Ext.GetParam(namedListDB, dataSource[i].Param.NamedType).m_TitleType]) {
                    continue;
                }
                if (!bClassTypes[(int)dataSource[i].Param.ClassType]) {
                    // クラス不一致
                    continue;
                }
                ret.Add(dataSource[i]);
            }
            return ret;
        }

        

        /// <summary>
        /// ユーザーデータをステータスでソート
        /// </summary>
        public static List<KeyValuePair<UserCharacterData, float>> SortUserCharacterDataCostParStateParameter(List<UserCharacterData> ucds, eState priorityState) {
            // Pairs each character with its ranking-stat score, worked out with friendship and
            // town layers and a null weapon.
            List<KeyValuePair<UserCharacterData, float>> ret = new List<KeyValuePair<UserCharacterData, float>>();
            for (int i = 0; i < ucds.Count; i++) {
                ret.Add(new KeyValuePair<UserCharacterData, float>(ucds[i], (float)GetUserCharacterDataStateParameter(ucds[i], priorityState)));
            }

            // とりあえずBabbleSortしとくか
            for (int i = 0; i < ret.Count; i++) {
                // Exchange sort in descending score order: after pass i, slot i holds the highest
                // remaining score. It takes quadratic time and is not stable, so equal scores can
                // change their relative order.
                for (int j = i + 1; j < ret.Count; j++) {
                    if (ret[i].Value < ret[j].Value) {
                        KeyValuePair<UserCharacterData, float> temp = ret[i];
                        ret[i] = ret[j];
                        ret[j] = temp;
                    }
                }
            }

            return ret;
        }

        public static List<KeyValuePair<UserWeaponData, float>> SortUserWeaponDataCostParStateParameter(List<UserWeaponData> uwds, eState priorityState) {
            // The same descending exchange sort for weapons, scored by each weapon's stored stats.
            List<KeyValuePair<UserWeaponData, float>> ret = new List<KeyValuePair<UserWeaponData, float>>();
            for (int i = 0; i < uwds.Count; i++) {
                ret.Add(new KeyValuePair<UserWeaponData, float>(uwds[i], (float)GetUserCharacterDataStateParameter(uwds[i], priorityState)));
            }

            for (int i = 0; i < ret.Count; i++) {
                for (int j = i + 1; j < ret.Count; j++) {
                    if (ret[i].Value < ret[j].Value) {
                        KeyValuePair<UserWeaponData, float> temp = ret[i];
                        ret[i] = ret[j];
                        ret[j] = temp;
                    }
                }
            }

            return ret;
        }

        private static int GetUserCharacterDataStateParameter(UserCharacterData userCharacterData, eState state) {
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;
            UserNamedData namedData = userDataManager.GetUserNamedData(userCharacterData.Param.NamedType);
            UserWeaponData weaponData = null;
            OutputCharaParam charaParam = EditUtility.CalcCharaParam(userCharacterData, namedData, weaponData);

            // The score is the stat named by state; any other value, such as Num, gives -1.
            switch (state) {
                case eState.Hp:
                return charaParam.Hp;
                case eState.Atk:
                return charaParam.Atk;
                case eState.Mgc:
                return charaParam.Mgc;
                case eState.Def:
                return charaParam.Def;
                case eState.MDef:
                return charaParam.MDef;
                case eState.Spd:
                return charaParam.Spd;
            }

            return -1;
        }

        private static int GetUserCharacterDataStateParameter(UserWeaponData userWeaponData, eState state) {
            // Weapon scores use the stored flat stats, where Hp and Spd are always 0. Ranking
            // weapons by Hp or Spd therefore scores every weapon 0.
            OutputCharaParam charaParam = EditUtility.CalcWeaponParam(userWeaponData);

            switch (state) {
                case eState.Hp:
                return charaParam.Hp;
                case eState.Atk:
                return charaParam.Atk;
                case eState.Mgc:
                return charaParam.Mgc;
                case eState.Def:
                return charaParam.Def;
                case eState.MDef:
                return charaParam.MDef;
                case eState.Spd:
                return charaParam.Spd;
            }
            return -1;
        }
        #endregion
        #region SupportParty
        public static int CheckSupportPartyChara(int partyIndex, long charaMngID) {
            // Returns the index of the first support slot holding charaMngID, or -1 when it is
            // absent.
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;
            UserSupportPartyData supportPartyData = userDataManager.UserSupportPartyDatas[partyIndex];

            for (int i = 0; i < supportPartyData.CharaMngIDs.Count; i++) {
                if (supportPartyData.CharaMngIDs[i] == charaMngID) {
                    return i;
                }
            }
            return -1;
        }

        public static UserCharacterData GetSupportPartyUserCharacterData(int partyIndex, int partySlotIndex){
            // Goes through the checked support-party lookup, then finds the slot's management ID
            // among the owned characters.
            UserDataManager umng = GameSystem.Inst.UserDataMng;
            UserSupportPartyData supportPartyData = GetSupportPartyUserSupportPartyData(partyIndex);
            if (supportPartyData == null){
                Debug.LogError("Invalid SupportPartyData");
                return null;
            }

            long mngID = supportPartyData.GetMemberAt(partySlotIndex);

            return umng.GetUserCharaData(mngID);
        }

        /// <summary>
        /// サポートパーティメンバーの現在のUserWeaponDataを返す
        /// </summary>
        public static UserWeaponData GetSupportPartyUserWeaponData(int partyIndex, int partySlotIndex){
            UserDataManager umng = GameSystem.Inst.UserDataMng;
            UserSupportPartyData supportPartyData = GetSupportPartyUserSupportPartyData(partyIndex);
            if (supportPartyData == null){
                Debug.LogError("Invalid SupportPartyData");
                return null;
            }

            long mngID = supportPartyData.GetWeaponAt(partySlotIndex);
            return umng.GetUserWpnData(mngID);
        }

        public static UserSupportPartyData GetSupportPartyUserSupportPartyData(int partyIndex) {
            // The same step-by-step checks as the battle-party lookup, run against the support
            // party list.
            UserDataManager umng = GameSystem.Inst.UserDataMng;
            if (umng == null) {
                Debug.LogError("Invalid UserDataMng");
                return null;
            }
            if (umng.UserSupportPartyDatas == null) {
                Debug.LogError("Invalid UserDataMng");
                return null;
            }
            if (partyIndex < 0) {
                Debug.LogError("Invalid PartyIndex");
                return null;
            }
            if (umng.UserSupportPartyDatas.Count <= partyIndex) {
                Debug.LogError("Invalid PartyIndex");
                return null;
            }

            return umng.UserSupportPartyDatas[partyIndex];
        }

        /// <summary>
        /// サポートパーティが空かどうか
        /// </summary>
        public static bool IsEmptySupportParty(int partyIndex) {
            // Only the first UserData.SupportLimit slots are checked, and the party is empty when
            // all of them are NO_ONE. A limit of 0 makes every support party empty.
            UserDataManager umng = GameSystem.Inst.UserDataMng;
            UserSupportPartyData supportPartyData = umng.UserSupportPartyDatas[partyIndex];
            for (int i = 0; i < umng.UserData.SupportLimit; i += 1) {
                if (supportPartyData.GetMemberAt(i) != (int)ConstantParam.Id.NO_ONE) {
                    return false;
                }
            }
            return true;
        }

        public static void ActivateSupportParty(int partyIndex) {
            
            // Sets IsActive on every non-null support party, true only for the one at partyIndex.
            // An index outside the list turns them all off.
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;
            for (int i = 0; i < userDataManager.UserSupportPartyDatas.Count; i++) {
                if (userDataManager.UserSupportPartyDatas[i] != null) {
                    userDataManager.UserSupportPartyDatas[i].IsActive = (partyIndex == i);
                }
            }
        }

        /// <summary>
        /// サポートパーティのこのキャラが入れ替えれるかどうかの確認（称号被りの確認）
        /// </summary>
        public static bool CanBeAssignToSupportParty(int partyIndex, int memberIndex, long assignCharaMngID) {
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;
            UserSupportPartyData supportPartyData = userDataManager.UserSupportPartyDatas[partyIndex];
            if (supportPartyData == null) {
                // そもそもパーティが存在しない
                return false;
            }
            UserCharacterData assignCharaData = userDataManager.GetUserCharaData(assignCharaMngID);
            if (assignCharaData == null) {
                // セットしようとしているキャラを持っていない
                return false;
            }

            // The title is read from the named list, so two different named characters conflict
            // when they share a title.
            DatabaseManager dm = GameSystem.Inst.DbMng;

            var namedParam = NamedListDB_Ext.GetParam(dm.NamedListDB, assignCharaData.Param.NamedType);
            eTitleType bindTitle = (eTitleType)namedParam.m_TitleType;

            // Any other slot holding a character of the same title rejects the assignment.
            // Skipping the target slot lets a character replace another of the same title there.
            for (int i = 0; i < supportPartyData.CharaMngIDs.Count; i++) {
                if (i == memberIndex) { continue; }// 入れ替え先の枠なので確認する必要はない。
                UserCharacterData oldAssignCharaData = userDataManager.GetUserCharaData(supportPartyData.CharaMngIDs[i]);
                if (oldAssignCharaData == null) {
                    // 編成にセットしていない。
                    continue;
                }

                // Slots whose management ID has no owned record were skipped above, so only filled
                // slots are compared.
                if (NamedListDB_Ext.GetParam(dm.NamedListDB, oldAssignCharaData.Param.NamedType).m_TitleType == (int)bindTitle){
                    // 同じタイトルのキャラがすでにセットされている
                    return false;
                }
            }

            return true;
        }

        public static void AssignSupportPartyMember(int partyIndex, int memberIndex, long assignCharaMngID) {
            UserSupportPartyData supportPartyData = GameSystem.Inst.UserDataMng.UserSupportPartyDatas[partyIndex];
            // The slot is overwritten without checking whether the character already sits in
            // another slot of this support party.
            supportPartyData.SetMemberAt(memberIndex, assignCharaMngID);

            // 装備していい武器がなければ外す
            long parentWeaponMngID = supportPartyData.GetWeaponAt(memberIndex);
            // The slot keeps its weapon only if the weapon's class matches the new character; an
            // empty weapon slot is emptied again.
            bool canEquip = CanEquipWeapon(parentWeaponMngID, assignCharaMngID);
            if (!canEquip) {
                supportPartyData.EmptyWeaponAt(memberIndex);
            }
        }

        public static void RemoveSupportPartyMember(int partyIndex, int memberIndex) {
            // Clears member and weapon together, as the battle-party version does.
            UserSupportPartyData supportPartyData = GameSystem.Inst.UserDataMng.UserSupportPartyDatas[partyIndex];
            supportPartyData.EmptyMemberAt(memberIndex);
            supportPartyData.EmptyWeaponAt(memberIndex);
        }

        public static void AssignSupportPartyWeapon(int partyIndex, int memberIndex, long assignWeaponMngID) {
            // Writes the weapon with no class check; CanEquipWeapon runs that test.
            UserSupportPartyData supportPartyData = GameSystem.Inst.UserDataMng.UserSupportPartyDatas[partyIndex];
            supportPartyData.SetWeaponAt(memberIndex, assignWeaponMngID);
        }

        public static void AssignSupportPartyWeapon(UserSupportPartyData supportPartyData, int memberIndex, long assignWeaponMngID) {
            supportPartyData.SetWeaponAt(memberIndex, assignWeaponMngID);
        }

        public static void RemoveSupportPartyWeapon(int partyIndex, int memberIndex) {
            UserSupportPartyData supportPartyData = GameSystem.Inst.UserDataMng.UserSupportPartyDatas[partyIndex];
            supportPartyData.EmptyWeaponAt(memberIndex);
        }
        public static void RemoveSupportPartyWeapon(UserSupportPartyData supportPartyData, int memberIndex) {
            supportPartyData.EmptyWeaponAt(memberIndex);
        }
        #endregion

        #endregion

        #region スキル
        public static int CalcSkillLvFromTotalUseNum(int maxLv, long totalUseNum, sbyte expTableID) {
            // Spends the cumulative use count on each level's requirement from level 1 upward,
            // then clamps to maxLv afterward, not during the walk. Example: requirements 10, 20,
            // 30 and 45 uses. 45→35 gives level 2, 35→15 gives level 3, and 15 < 30 stops, so the
            // result is 3, or maxLv if that is lower.
            SkillExpDB skillExpDB = GameSystem.Inst.DbMng.SkillExpDB;

            // スキルの使用回数からLvを計算する。
            int work_skillLv = 1;
            long work_skillUseNum = totalUseNum;
            while (work_skillUseNum > 0) {
                // A step of 0 or less would never lower the count, so the loop exits here to
                // avoid running forever.
                var nextExp = (int)skillExpDB.GetNextExp(work_skillLv, expTableID);
                if (nextExp <= 0) {
                    break;
                }
                // Partial progress toward the next level is dropped; only finished levels count.
                if (work_skillUseNum >= nextExp) {
                    work_skillUseNum -= nextExp;
                    work_skillLv += 1;
                } else {
                    work_skillUseNum = 0;
                }
            }
            if (work_skillLv > maxLv) {
                work_skillLv = maxLv;
            }
            return work_skillLv;
        }

        /// <summary>
        /// 現在レベル上昇まで残りの使用回数を計算する
        /// </summary>
        public static int GetSkillNowRemainExp(int currentLv, long totalUseNum, sbyte expTableID) {
            // Sums the requirements GetNextMaxExps returns for levels 1 to currentLv and subtracts
            // totalUseNum, giving the uses still needed. If those are 10, 20 and 30 and 45 uses
            // have been made, 15 remain.
            SkillExpDB skillExpDB = GameSystem.Inst.DbMng.SkillExpDB;

            long[] exps = skillExpDB.GetNextMaxExps(1, currentLv, expTableID);
            // A missing table result writes a warning and reports 0 remaining.
            if (exps == null) {
                Debug.LogWarning("exps is null.");
                return 0;
            }
            long levelMaxRemainExp = 0;
            for (int i = 0; i < exps.Length; i++) {
                levelMaxRemainExp += exps[i];
            }

            return (int)(levelMaxRemainExp - totalUseNum);
        }
        #endregion

        #region 強化

        /// <summary>
        /// 強化できるかどうか
        /// </summary>
        public static bool CanUpgrade(long charaMngID){
            // Upgradable while the level is below the current cap. The owned record must exist,
            // because it is dereferenced directly.
            UserCharacterData charaData = GameSystem.Inst.UserDataMng.GetUserCharaData(charaMngID);
            if(charaData.Param.Lv >= charaData.Param.MaxLv){
                return false;
            }
            return true;
        }

        /// <summary>
        /// エレメントに応じたキャラ用強化素材の一覧を返す
        /// </summary>
        public static List<ItemListDB_Param> GetUpgradeItemParams(eElementType elementType) {
            // Keeps item rows of type 0 whose first type argument equals the element value.
            // SimulateUpgrade reads that argument as the element and the second as experience per
            // item.
            List<ItemListDB_Param> ret = new List<ItemListDB_Param>();

            ItemListDB itemListDB = GameSystem.Inst.DbMng.ItemListDB;
            for (int i = 0; i < itemListDB.m_Params.Length; i++) {
                var param = itemListDB.m_Params[i];
                if (param.m_Type == 0) {
                    if (param.m_TypeArgs[0] == (int)elementType) {
                        ret.Add(param);
                    }
                }
            }

            return ret;
        }

        public static SimulateUpgradeParam SimulateUpgrade(long charaMngID, SelectItemPanel.UseItemInfos itemInfos) {
            // Bundles the owned record with the worker overload's outputs into one object.
            var returnParam = new SimulateUpgradeParam();

            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;

            // まだ強化していない状態でのキャラクターの状態を取得
            UserCharacterData userCharaData = userDataManager.GetUserCharaData(charaMngID);
            returnParam.nowUserCharaData = userCharaData;
            SimulateUpgrade(returnParam.nowUserCharaData, itemInfos, out returnParam.amount, out returnParam.exp, out returnParam.before, out returnParam.after);

            return returnParam;
        }

        public static bool SimulateUpgrade(long charaMngID, SelectItemPanel selectItem, out int out_amount, out long out_exp, out OutputCharaParam out_beforeParam, out OutputCharaParam out_afterParam) {
            // Reads the current selection from the panel and hands off.
            return SimulateUpgrade(charaMngID, selectItem.GetUseItemInfos(), out out_amount, out out_exp, out out_beforeParam, out out_afterParam);
        }

        public static bool SimulateUpgrade(long charaMngID, SelectItemPanel.UseItemInfos itemInfos, out int out_amount, out long out_exp, out OutputCharaParam out_beforeParam, out OutputCharaParam out_afterParam) {
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;

            // まだ強化していない状態でのキャラクターの状態を取得
            UserCharacterData userCharaData = userDataManager.GetUserCharaData(charaMngID);

            return SimulateUpgrade(userCharaData, itemInfos, out out_amount, out out_exp, out out_beforeParam, out out_afterParam);
        }

        /// <summary>
        /// Works out the gold cost, the experience gained, and table stats before and after feeding
        /// the selected items, without changing user data. The only return value is true.
        /// </summary>
        public static bool SimulateUpgrade(
            UserCharacterData userCharaData,
            SelectItemPanel.UseItemInfos itemInfos,
            out int out_amount,
            out long out_exp,
            out OutputCharaParam out_beforeParam,
            out OutputCharaParam out_afterParam) {

            DatabaseManager databaseManager = GameSystem.Inst.DbMng;
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;

            UserNamedData beforeNamedData = userDataManager.GetUserNamedData(userCharaData.Param.NamedType);
            // With no weapon, and town dropped by CalcCharaParamIgnoreTownBuff, both stat sets
            // show base growth plus friendship only.
            UserWeaponData beforeWeaponData = null;
            // Multiplier for items whose element matches the character's element.
            float elementBonus = StarDefineDB_Ext.GetValue( databaseManager.StarDefineDB, eStarDefineDB.UpgradeSameElementBonus );

            // 必要な経験値を求める
            out_exp = 0L;
            out_amount = 0;
            if (itemInfos != null) {
                ItemListDB itemListDB = databaseManager.ItemListDB;
                CharacterExpDB characterExpDB = databaseManager.CharaExpDB;
                for (int i = 0; i < itemInfos.HowManyAdapters(); i++) {
                    SelectItemPanel.UseItemInfo aitem = itemInfos.GetInfo(i);
                    // Empty selection slots are skipped.
                    if (aitem.GetId() == (int)ConstantParam.Id.NO_ONE) {
                        continue;
                    }
                    ItemListDB_Param param = ItemListDB_Ext.GetParam(itemListDB, aitem.GetId());
                    // Experience per item line is the second type argument times the count, times
                    // the bonus when the first argument matches the character's element, then
                    // truncated. Example: 100 per item, 3 items and bonus 1.5 give 450.
                    float bonus = ((int)userCharaData.Param.ElementType == param.m_TypeArgs[0]) ? elementBonus : 1.0f;
                    out_exp += (int)(param.m_TypeArgs[1] * aitem.GetNum() * bonus);

                    // The gold cost per item is priced at the character's starting level, not the
                    // level reached.
                    int need = characterExpDB.GetUpgradeAmount(userCharaData.Param.Lv);
                    out_amount += need * aitem.GetNum();
                }
            }

            // それぞれの理論値を計算する
            out_beforeParam = new OutputCharaParam();
            // Before values: the current level and progress in it, plus table stats with
            // friendship and without town or weapon.
            out_beforeParam.Lv = userCharaData.Param.Lv;
            out_beforeParam.NowExp = EditUtility.GetCharaNowExp(out_beforeParam.Lv, userCharaData.Param.Exp);
            out_beforeParam.NextMaxExp = EditUtility.GetCharaNextMaxExp(out_beforeParam.Lv);
            OutputCharaParam workBeforeCharacterParams = EditUtility.CalcCharaParamIgnoreTownBuff(userCharaData.Param.CharaID, out_beforeParam.Lv, userCharaData.Param.Exp, beforeNamedData, beforeWeaponData as UserWeaponData);
            out_beforeParam.Hp = workBeforeCharacterParams.Hp;
            out_beforeParam.Atk = workBeforeCharacterParams.Atk;
            out_beforeParam.Mgc = workBeforeCharacterParams.Mgc;
            out_beforeParam.Def = workBeforeCharacterParams.Def;
            out_beforeParam.MDef = workBeforeCharacterParams.MDef;
            out_beforeParam.Spd = workBeforeCharacterParams.Spd;
            out_beforeParam.Luck = workBeforeCharacterParams.Luck;

            int out_afterLv;
            long out_afterExp;
            long out_getExp;
            // Adds the item experience to the cumulative total and caps it at MaxLv. out_exp is
            // then replaced by the amount that fit, so overflow is not reported: 500 offered with
            // only 350 fitting gives out_exp 350.
            EditUtility.SimulateCharaLv(userCharaData.Param.CharaID, userCharaData.Param.MaxLv, userCharaData.Param.Exp, out_exp, out out_afterLv, out out_afterExp, out out_getExp);
            out_exp = out_getExp;

            out_afterParam = new OutputCharaParam();
            out_afterParam.Lv = out_afterLv;
            // After values use the simulated level and cumulative experience the same way the
            // before values do.
            out_afterParam.NowExp = EditUtility.GetCharaNowExp(out_afterParam.Lv, out_afterExp);
            out_afterParam.NextMaxExp = EditUtility.GetCharaNextMaxExp(out_afterLv);

            OutputCharaParam workAfterCharacterParams = EditUtility.CalcCharaParamIgnoreTownBuff(userCharaData.Param.CharaID, out_afterParam.Lv, out_afterExp, beforeNamedData, beforeWeaponData as UserWeaponData);
            out_afterParam.Hp = workAfterCharacterParams.Hp;
            out_afterParam.Atk = workAfterCharacterParams.Atk;
            out_afterParam.Mgc = workAfterCharacterParams.Mgc;
            out_afterParam.Def = workAfterCharacterParams.Def;
            out_afterParam.MDef = workAfterCharacterParams.MDef;
            out_afterParam.Spd = workAfterCharacterParams.Spd;
            out_afterParam.Luck = workAfterCharacterParams.Luck;
            return true;
        }
        #endregion

        #region 限界突破

        /// <summary>
        /// 限界突破が最大に達しているか
        /// </summary>
        public static bool IsMaxLimitBreak(long charaMngID){
            // The number of possible limit breaks is the length of the recipe's cap-raise array,
            // and reaching it means maxed.
            UserCharacterData charaData = GameSystem.Inst.UserDataMng.GetUserCharaData(charaMngID);
            CharacterListDB_Param charaParam = CharacterListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaListDB, charaData.Param.CharaID);

            CharacterLimitBreakListDB_Param limitBreakParam = CharacterLimitBreakListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaLimitBreakListDB, charaParam.m_LimitBreakRecipeID);
            int maxLimitBreak = limitBreakParam.m_CharaMaxLvUps.Length;

            if(charaData.Param.LimitBreak >= maxLimitBreak){
                return true;
            }
            return false;
        }

        public static bool CanLimitBreak(long charaMngID) {
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;
            DatabaseManager databaseManager = GameSystem.Inst.DbMng;

            UserCharacterData charaData = userDataManager.GetUserCharaData(charaMngID);
            CharacterListDB_Param charaParam = CharacterListDB_Ext.GetParam(databaseManager.CharaListDB, charaData.Param.CharaID);
            CharacterLimitBreakListDB_Param limitBreakParam = CharacterLimitBreakListDB_Ext.GetParam(databaseManager.CharaLimitBreakListDB, charaParam.m_LimitBreakRecipeID);

            int maxLimitBreak = limitBreakParam.m_CharaMaxLvUps.Length;
            if (charaData.Param.LimitBreak >= maxLimitBreak) {
                return false;
            }

            // 金額を調べる
            int index = charaData.Param.LimitBreak;
            // The recipe arrays are indexed by the current limit-break count, so index is the next
            // break. The bound check above keeps it inside m_CharaMaxLvUps, and the other recipe
            // arrays must be at least as long.
            if (userDataManager.UserData.IsShortOfGold(limitBreakParam.m_Amounts[index])) {
                return false;
            }

            // 素材を調べる
            int itemID = -1;

            itemID = limitBreakParam.m_ItemIDs_1[index];
            // Once gold is enough, one material source is sufficient. The three item slots and
            // then the title's own item are tried in turn, and the first with a positive
            // requirement the player can cover returns true.
            if (itemID != -1
                && limitBreakParam.m_ItemNums_1[index] > 0
                && limitBreakParam.m_ItemNums_1[index] <= userDataManager.GetItemNum(itemID)) {
                return true;
            }
            itemID = limitBreakParam.m_ItemIDs_2[index];
            if (itemID != -1
                && limitBreakParam.m_ItemNums_2[index] > 0
                && limitBreakParam.m_ItemNums_2[index] <= userDataManager.GetItemNum(itemID)) {
                return true;
            }
            itemID = limitBreakParam.m_ItemIDs_3[index];
            if (itemID != -1
                && limitBreakParam.m_ItemNums_3[index] > 0
                && limitBreakParam.m_ItemNums_3[index] <= userDataManager.GetItemNum(itemID)) {
                return true;
            }
            // The title item's ID comes from the title list through the character's named type,
            // and its required count from m_TitleItemNums.
            eTitleType eT = NamedListDB_Ext.GetTitleType(databaseManager.NamedListDB, charaData.Param.NamedType);
            itemID = TitleListDB_Ext.GetParam(databaseManager.TitleListDB, eT).m_LimitBreakItemID;
            if (itemID != -1
                && limitBreakParam.m_TitleItemNums[index] > 0
                && limitBreakParam.m_TitleItemNums[index] <= userDataManager.GetItemNum(itemID)) {
                return true;
            }

            return false;
        }

        public static SimulateLimitBreakParam SimulateLimitBreak(long charaMngID) {
            // Copies the worker overload's outputs into one result object.
            var returnParam = new SimulateLimitBreakParam();
            var userDataManager = GameSystem.Inst.UserDataMng;
            // まだ限界突破していない状態でのキャラクターの状態を取得
            UserCharacterData userCharaData = userDataManager.GetUserCharaData(charaMngID);
            returnParam.nowUserCharaData = userCharaData;
            SimulateLimitBreak(returnParam.nowUserCharaData, out returnParam.beforeMaxLv, out returnParam.afterMaxLv, out returnParam.beforeUniqueSkillMaxLv, out returnParam.afterUniqueSkillMaxLv, out returnParam.beforeClassSkillMaxLvs, out returnParam.afterClassSkillMaxLvs);

            return returnParam;
        }

        /// <summary>
        /// Finds the owned character and hands off.
        /// </summary>
        public static bool SimulateLimitBreak(
            long charaMngID,
            out int out_beforeMaxLv, out int out_afterMaxLv,
            out int out_beforeUniqueSkillMaxLv, out int out_afterUniqueSkillMaxLv,
            out int[] out_beforeClassSkillMaxLvs, out int[] out_afterClassSkillMaxLvs) {

            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;
            // まだ限界突破していない状態でのキャラクターの状態を取得
            UserCharacterData userCharaData = userDataManager.GetUserCharaData(charaMngID);

            return SimulateLimitBreak(userCharaData, out out_beforeMaxLv, out out_afterMaxLv, out out_beforeUniqueSkillMaxLv, out out_afterUniqueSkillMaxLv, out out_beforeClassSkillMaxLvs, out out_afterClassSkillMaxLvs);
        }

        /// <summary>
        /// Predicts the level cap and skill caps after the next limit break. A null character or a
        /// fully broken one returns false, with -1 and null outputs.
        /// </summary>
        public static bool SimulateLimitBreak(
            UserCharacterData userCharacterData,
            out int out_beforeMaxLv, out int out_afterMaxLv,
            out int out_beforeUniqueSkillMaxLv, out int out_afterUniqueSkillMaxLv,
            out int[] out_beforeClassSkillMaxLvs, out int[] out_afterClassSkillMaxLvs) {

            if (userCharacterData == null) {
                out_beforeMaxLv = -1;
                out_afterMaxLv = -1;
                out_beforeUniqueSkillMaxLv = -1;
                out_afterUniqueSkillMaxLv = -1;
                out_beforeClassSkillMaxLvs = null;
                out_afterClassSkillMaxLvs = null;

                return false;
            }

            DatabaseManager databaseManager = GameSystem.Inst.DbMng;

            CharacterListDB_Param charaListParam = CharacterListDB_Ext.GetParam(databaseManager.CharaListDB, userCharacterData.Param.CharaID);
            CharacterLimitBreakListDB_Param limitBreakListParam = CharacterLimitBreakListDB_Ext.GetParam(databaseManager.CharaLimitBreakListDB, charaListParam.m_LimitBreakRecipeID);

            if (userCharacterData.Param.LimitBreak >= limitBreakListParam.m_CharaMaxLvUps.Length) {
                out_beforeMaxLv = -1;
                out_afterMaxLv = -1;
                out_beforeUniqueSkillMaxLv = -1;
                out_afterUniqueSkillMaxLv = -1;
                out_beforeClassSkillMaxLvs = null;
                out_afterClassSkillMaxLvs = null;

                return false;
            }

            out_beforeMaxLv = userCharacterData.Param.MaxLv;
            // The next break's raise is read at the current count. Example: MaxLv 50, LimitBreak 1
            // and raises {5, 10, 10} give an after cap of 60.
            out_afterMaxLv = userCharacterData.Param.MaxLv + limitBreakListParam.m_CharaMaxLvUps[userCharacterData.Param.LimitBreak];
            // One skill raise applies equally to the unique skill and to every class skill.
            int skillUp = limitBreakListParam.m_SkillMaxLvUps[userCharacterData.Param.LimitBreak];
            out_beforeUniqueSkillMaxLv = userCharacterData.Param.UniqueSkillLearnData.SkillMaxLv;
            out_afterUniqueSkillMaxLv = userCharacterData.Param.UniqueSkillLearnData.SkillMaxLv + skillUp;
            out_beforeClassSkillMaxLvs = new int[userCharacterData.Param.ClassSkillLearnDatas.Count];
            for (int i = 0; i < out_beforeClassSkillMaxLvs.Length; i++) {
                out_beforeClassSkillMaxLvs[i] = userCharacterData.Param.ClassSkillLearnDatas[i].SkillMaxLv;
            }
            out_afterClassSkillMaxLvs = new int[userCharacterData.Param.ClassSkillLearnDatas.Count];
            for (int i = 0; i < out_afterClassSkillMaxLvs.Length; i++) {
                out_afterClassSkillMaxLvs[i] = userCharacterData.Param.ClassSkillLearnDatas[i].SkillMaxLv + skillUp;
            }

            return true;
        }

        public static int CalcTotalLvUpValuByLimitBreak(int charaID) {

            // Sum of every level-cap raise in the character's recipe, the total gained by breaking
            // all the way.
            var charaListParam = CharacterListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaListDB, charaID);
            var limitBreakListParam = CharacterLimitBreakListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaLimitBreakListDB, charaListParam.m_LimitBreakRecipeID);

            int total = 0;
            for (int i = 0; i < limitBreakListParam.m_CharaMaxLvUps.Length;i++){
                total += limitBreakListParam.m_CharaMaxLvUps[i];
            }
            return total;
        }

        public static int CalcTotalSkillLvUpValuByLimitBreak(int charaID) {

            // The same total, for skill-cap raises.
            var charaListParam = CharacterListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaListDB, charaID);
            var limitBreakListParam = CharacterLimitBreakListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaLimitBreakListDB, charaListParam.m_LimitBreakRecipeID);

            int total = 0;
            for (int i = 0; i < limitBreakListParam.m_SkillMaxLvUps.Length; i++) {
                total += limitBreakListParam.m_SkillMaxLvUps[i];
            }
            return total;
        }

        public static int GetSkillMaxLv(int charaID , int lb) {
            // Skill cap after lb breaks: the base skill limit plus the first lb skill raises. lb
            // is not clamped here, so it must not exceed the recipe length.
            var charaListParam = CharacterListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaListDB, charaID);
            var limitBreakListParam = CharacterLimitBreakListDB_Ext.GetParam(GameSystem.Inst.DbMng.CharaLimitBreakListDB, charaListParam.m_LimitBreakRecipeID);

            int total = 0;
            for (int i = 0; i < lb; i++) {
                total += limitBreakListParam.m_SkillMaxLvUps[i];
            }
            return charaListParam.m_SkillLimitLv + total;
        }


        #region 進化
        /// <summary>
        /// Reasons CanEvolution can report. Several can apply at once, and GetEvolutionFailString
        /// maps each one to a message.
        /// </summary>
        public enum eEvolutionFailureReason {
            RecipeNotFound,   // レシピが存在しない。
            LimitBreakFail,// 限界突破が最大値に達していない。
            CharaLvFail,   // Lvが最大値に達していない。
            MaterialFail,  // 素材が足りない。
            AmountFail,    // 所持金が足りない。
        }

        /// <summary>
        /// キャラクターが進化対象かどうか
        /// </summary>
        public static bool IsExistEvolution(long charaMngID) {
            // True when the evolution list has an entry for the owned character's ID; a null
            // record gives false.
            var userSystem = GameSystem.Inst.UserDataMng;
            var dbSystem = GameSystem.Inst.DbMng;

            var userCharaData = userSystem.GetUserCharaData(charaMngID);
            if (userCharaData == null) {
                return false;
            }

            return CharacterEvolutionListDB_Ext.IsExistParam(dbSystem.CharaEvolutionListDB, userCharaData.Param.CharaID);
        }

        /// <summary>
        /// 進化先を持っているかどうか
        /// </summary>
        public static bool IsHaveEvolutionChara(long charaMngID) {
            // Finds this character's evolution target and checks whether any owned character
            // already has that target ID.
            var userSystem = GameSystem.Inst.UserDataMng;
            var dbSystem = GameSystem.Inst.DbMng; 

            var userCharaData = userSystem.GetUserCharaData(charaMngID);
            if (userCharaData == null) {
                return false;
            }

            CharacterEvolutionListDB_Param evoParam;
            if (!CharacterEvolutionListDB_Ext.GetParamBySrcCharaID(dbSystem.CharaEvolutionListDB, userCharaData.Param.CharaID, out evoParam)) {
                return false;
            }

            var userCharaDatas = userSystem.UserCharaDatas;
            for (int i = 0; i < userCharaDatas.Count; i++) {
                if (userCharaDatas[i].Param.CharaID == evoParam.m_DestCharaID) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 進化対象ならtrue
        /// </summary>
        public static bool CanEvolutionListup(long charaMngID) {
            // Lists the character as a candidate whenever a recipe exists, whatever its level,
            // limit break or materials.
            var userSystem = GameSystem.Inst.UserDataMng;
            var dbSystem = GameSystem.Inst.DbMng;

            var userCharaData = userSystem.GetUserCharaData(charaMngID);
            if (userCharaData == null) {
                return false;
            }
            
            if (!CharacterEvolutionListDB_Ext.IsExistParam(dbSystem.CharaEvolutionListDB, userCharaData.Param.CharaID)) {
                return false;
            }

            return true;
        }


        public static bool CanEvolution(long charaMngID, bool isSpecify) {
            // Runs the full check and throws the reasons away.
            List<eEvolutionFailureReason> reasons = new List<eEvolutionFailureReason>();
            return CanEvolution(charaMngID, isSpecify, reasons);
        }
        /// <summary>
        /// 進化可能かどうか
        /// </summary>
        public static bool CanEvolution(long charaMngID, bool isSpecify, List<eEvolutionFailureReason> out_reasons) {
            
            // Collects every failing condition instead of stopping at the first one. out_reasons
            // must be empty on entry, because the result is whether it ends empty.
            var userSystem = GameSystem.Inst.UserDataMng;
            var dbSystem = GameSystem.Inst.DbMng;
            var userCharaData = userSystem.GetUserCharaData(charaMngID);
            // A null record returns false without adding a reason, so an empty list alone does not
            // mean success.
            if (userCharaData == null) {
                return false;
            }

            // レシピ
            if (!CharacterEvolutionListDB_Ext.IsExistParam(dbSystem.CharaEvolutionListDB, userCharaData.Param.CharaID)) {
                out_reasons.Add(eEvolutionFailureReason.RecipeNotFound);
            }
            // The limit-break and level checks run even when no recipe exists.
            var charaListParam = CharacterListDB_Ext.GetParam(dbSystem.CharaListDB, userCharaData.Param.CharaID);
            var limitBreakListParam = CharacterLimitBreakListDB_Ext.GetParam(dbSystem.CharaLimitBreakListDB, charaListParam.m_LimitBreakRecipeID);
            var maxLimitBreak = limitBreakListParam.m_CharaMaxLvUps.Length;
            // Evolution needs every limit break done and the character at its current level cap.
            if (userCharaData.Param.LimitBreak < maxLimitBreak) {
                out_reasons.Add(eEvolutionFailureReason.LimitBreakFail);
            }
            // Lv
            if (userCharaData.Param.Lv < userCharaData.Param.MaxLv) {
                out_reasons.Add(eEvolutionFailureReason.CharaLvFail);
            }

            // 素材
            CharacterEvolutionListDB_Param evoParam;
            bool isExistMaterialParam = false;
            // isSpecify picks between two material recipes for the same source character. The
            // material and gold checks run only when that recipe exists.
            if (isSpecify) {
                isExistMaterialParam = CharacterEvolutionListDB_Ext.GetSpecifyMaterialParamBySrcCharaID(dbSystem.CharaEvolutionListDB, userCharaData.Param.CharaID, out evoParam);
            } else {
                isExistMaterialParam = CharacterEvolutionListDB_Ext.GetNormalMaterialParamBySrcCharaID(dbSystem.CharaEvolutionListDB, userCharaData.Param.CharaID, out evoParam);
            }
            if(isExistMaterialParam) {
                for (int i = 0; i < evoParam.m_ItemIDs.Length; i++) {
                    // Slots set to NO_ONE are ignored. Any shortage adds a single MaterialFail,
                    // however many items are short.
                    if (evoParam.m_ItemIDs[i] != (int)ConstantParam.Id.NO_ONE && userSystem.GetItemNum(evoParam.m_ItemIDs[i]) < evoParam.m_ItemNums[i]) {
                        out_reasons.Add(eEvolutionFailureReason.MaterialFail);
                        break;
                    }
                }

                if (userSystem.UserData.IsShortOfGold(evoParam.m_Amount)) {
                    out_reasons.Add(eEvolutionFailureReason.AmountFail);
                }
            }
            return out_reasons.Count <= 0;
        }

        public static SimulateEvolutionParam SimulateEvolution(long charaMngID) {

            var userSystem = GameSystem.Inst.UserDataMng;
            var dbSystem = GameSystem.Inst.DbMng;

            var returnParam = new SimulateEvolutionParam();
            returnParam.nowUserCharaData = userSystem.GetUserCharaData(charaMngID);
            if (returnParam.nowUserCharaData == null) {
                return null;
            }

            var beforeCharaParam = CharacterListDB_Ext.GetParam(dbSystem.CharaListDB, returnParam.nowUserCharaData.Param.CharaID);
            CharacterEvolutionListDB_Param evoParam;
            // The lookup's success flag is not read, so a recipe for this character must exist
            // before calling.
            CharacterEvolutionListDB_Ext.GetParamBySrcCharaID(dbSystem.CharaEvolutionListDB, returnParam.nowUserCharaData.Param.CharaID, out evoParam);
            returnParam.afterCharaId = evoParam.m_DestCharaID;
            var afterCharaParam = CharacterListDB_Ext.GetParam(dbSystem.CharaListDB, evoParam.m_DestCharaID);

            // Both stat sets use the current level and experience with no friendship, weapon or
            // town layer, so they differ only by the two characters' tables. Afterward the cap
            // resets to the target's initial cap and the limit break to 0.
            returnParam.before = CalcCharaParamIgnoreTownBuff(beforeCharaParam.m_CharaID, returnParam.nowUserCharaData.Param.Lv, returnParam.nowUserCharaData.Param.Exp, null, null);
            returnParam.after = CalcCharaParamIgnoreTownBuff(afterCharaParam.m_CharaID, returnParam.nowUserCharaData.Param.Lv, returnParam.nowUserCharaData.Param.Exp, null, null);
            returnParam.afterMaxLv = afterCharaParam.m_InitLimitLv;
            returnParam.afterLimitBreak = 0;

            return returnParam;
        }


        public static string GetEvolutionFailString(long charaMngID, bool isSpecify){
            // Runs the eligibility check again to gather reasons, then joins their text-table
            // messages with newlines. An eligible character gives an empty string.
            List<eEvolutionFailureReason> reasons = new List<eEvolutionFailureReason>();
            CanEvolution(charaMngID, isSpecify, reasons);

            var dbSystem = GameSystem.Inst.DbMng;
            var failureString = new System.Text.StringBuilder();
            for (int i = 0; i < reasons.Count; i++) {
                if (i > 0) {
                    failureString.Append("\n");
                }
                switch (reasons[i]) {
                    case eEvolutionFailureReason.RecipeNotFound:
                        failureString.Append(dbSystem.GetTextCommon(eText_CommonDB.CharacterEvolveFailedRecipeNotFound));
                        break;
                    case eEvolutionFailureReason.LimitBreakFail:
                        failureString.Append(dbSystem.GetTextCommon(eText_CommonDB.CharacterEvolveFailedLimitBreak));
                        break;
                    case eEvolutionFailureReason.CharaLvFail:
                        failureString.Append(dbSystem.GetTextCommon(eText_CommonDB.CharacterEvolveFailedCharaLv));
                        break;
                    case eEvolutionFailureReason.MaterialFail:
                        failureString.Append(dbSystem.GetTextCommon(eText_CommonDB.CharacterEvolveFailedMaterial));
                        break;
                    case eEvolutionFailureReason.AmountFail:
                        failureString.Append(dbSystem.GetTextCommon(eText_CommonDB.CharacterEvolveFailedAmount));
                        break;
                }
            }

            return failureString.ToString();
        }
        #endregion
        #endregion

        #region 武器
        /// <summary>
        /// Groups every owned weapon by class.
        /// </summary>
        public static List<UserWeaponData>[] SplitUserWeaponDataForClassFromUserData() {
            return SplitUserWeaponDataForClass(GameSystem.Inst.UserDataMng.UserWeaponDatas);
        }
        /// <summary>
        /// Returns one list per class, indexed by the class from the weapon master table and
        /// keeping input order. Classes without weapons get empty lists.
        /// </summary>
        public static List<UserWeaponData>[] SplitUserWeaponDataForClass(List<UserWeaponData> userWeaponData) {
            DatabaseManager dm = GameSystem.Inst.DbMng;
            List<UserWeaponData>[] ret = new List<UserWeaponData>[(int)eClassType.MAX];
            for (int i = 0; i < ret.Length; i++)
                ret[i] = new List<UserWeaponData>();

            NamedListDB namedListDB = dm.NamedListDB;
            for (int i = 0; i < userWeaponData.Count; i++) {
                int classType = WeaponListDB_Ext.GetParam(dm.WeaponListDB, userWeaponData[i].Param.WeaponID).m_ClassType;
                ret[classType].Add(userWeaponData[i]);
            }

            return ret;
        }

        /// <summary>
        /// Owned weapons of one class.
        /// </summary>
        public static List<UserWeaponData> GetUserWeaponDataRefineClassFromUserData(eClassType classType) {
            return GetUserWeaponDataRefineClass( GameSystem.Inst.UserDataMng.UserWeaponDatas, classType );
        }

        public static List<UserWeaponData> GetUserWeaponDataRefineClass(List<UserWeaponData> userWeaponDatas, eClassType classType) {
            // Splits the whole list and keeps one bucket, so every call is a full pass.
            return SplitUserWeaponDataForClass( userWeaponDatas )[(int)classType];
        }

        /// <summary>
        /// 一覧取得
        /// </summary>
        public static List<ItemListDB_Param> GetWeaponUpgradeItemParams() {
            // Keeps item rows of type 3. SimulateWeaponUpgrade reads their first type argument as
            // experience per item.
            List<ItemListDB_Param> ret = new List<ItemListDB_Param>();

            ItemListDB itemListDB = GameSystem.Inst.DbMng.ItemListDB;
            for (int i = 0; i < itemListDB.m_Params.Length; i++) {
                var param = itemListDB.m_Params[i];
                if (param.m_Type == 3) {
                    ret.Add(param);
                }
            }

            return ret;
        }

        /// <summary>
        /// Result of CanCreateWeapon.
        /// </summary>
        public enum eWeaponCreateResult {
            OK,  // OK。作れます
            NotEnoughMoney,  // 足りない。所持金
            NotEnoughItem,   // 足りない。アイテム
        }

        /// <summary>
        /// この武器が作れるかどうか
        /// </summary>
        public static eWeaponCreateResult CanCreateWeapon(int weaponID) {
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;

            // Gold is checked before items, so a player short of both gets NotEnoughMoney. Gold
            // equal to the price passes.
            WeaponRecipeListDB_Param recipeParam = WeaponRecipeListDB_Ext.GetParam(GameSystem.Inst.DbMng.WeaponRecipeListDB, weaponID);

            if (recipeParam.m_Amount > userDataManager.UserData.Gold) {
                return eWeaponCreateResult.NotEnoughMoney;
            }

            // Every recipe material must be held in at least the required number, and the first
            // shortfall ends the check.
            for (int i = 0; i < recipeParam.m_ItemIDs.Length; i++) {
                int num = userDataManager.GetItemNum(recipeParam.m_ItemIDs[i]);
                if (recipeParam.m_ItemNums[i] > num) {
                    return eWeaponCreateResult.NotEnoughItem;
                }
            }
            return eWeaponCreateResult.OK;
        }

        /// <summary>
        /// 現在の所持武器を集計、指定IDのウェポンが何本か返す
        /// </summary>
        public static int CalcWeaponNum(int weaponID) {
            // Counts owned weapon instances with this master ID.
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;

            int num = 0;
            for (int i = 0, imax = userDataManager.UserWeaponDatas.Count; i < imax; i++) {
                if (userDataManager.UserWeaponDatas[i].Param.WeaponID == weaponID) {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// 装備できるかどうか
        /// </summary>
        public static bool CanEquipWeapon(long weaponMngID, long charaMngID) {
            // False when either management ID has no owned record. The assign methods therefore
            // treat an empty weapon slot as not equippable.
            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;

            UserWeaponData userWeaponData = userDataManager.GetUserWpnData(weaponMngID);
            if (null == userWeaponData) {
                return false;
            }
            UserCharacterData userCharaData = userDataManager.GetUserCharaData(charaMngID);
            if (null == userCharaData) {
                return false;
            }

            // クラスタイプは同じ必要がある
            var weaponParam = WeaponListDB_Ext.GetParam(GameSystem.Inst.DbMng.WeaponListDB, userWeaponData.Param.WeaponID);
            // Compares the weapon's master-table class with the character's class.
            if (weaponParam.m_ClassType == (int)userCharaData.Param.ClassType) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ユーザーデータから、初期装備の武器かどうか
        /// </summary>
        public static bool CheckDefaultWeapon(long weaponMngID) {
            // The owned weapon must exist, because its record is dereferenced directly.
            UserWeaponData weaponData = GameSystem.Inst.UserDataMng.GetUserWpnData(weaponMngID);
            return CheckDefaultWeaponNaked(weaponData.Param.WeaponID);
        }

        /// <summary>
        /// 素のデータから初期装備の武器かどうか
        /// </summary>
        public static bool CheckDefaultWeaponNaked(int weaponID) {
            // A weapon is a default when any class names it as its default weapon.
            DatabaseManager dm = GameSystem.Inst.DbMng;
            ClassListDB classListDB = dm.ClassListDB;
            for (int i = 0; i < classListDB.m_Params.Length; i++) {
                if (classListDB.m_Params[i].m_DefaultWeaponID == weaponID) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ユーザーデータから、レベル頭打ち武器かどうか
        /// </summary>
        public static bool IsMaxLevelWeapon(long weaponMngID) {
            // Maxed when the level reaches or passes the weapon's cap.
            UserWeaponData currentWeaponData = GameSystem.Inst.UserDataMng.GetUserWpnData(weaponMngID);
            if (currentWeaponData.Param.Lv >= currentWeaponData.Param.MaxLv) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 強化したときのシミュレート
        /// </summary>
        public static bool SimulateWeaponUpgrade(
            long weaponMngID,
            SelectItemPanel selectItem,
            out int out_amount,
            out long out_exp,
            out OutputCharaParam out_beforeParam,
            out OutputCharaParam out_afterParam
            ) {

            // Outputs are zeroed first, so a missing weapon returns false with zero values.
            out_exp = 0L;
            out_amount = 0;
            out_beforeParam = new OutputCharaParam();
            out_afterParam = new OutputCharaParam();

            UserDataManager userDataManager = GameSystem.Inst.UserDataMng;

            // まだ強化していない状態の武器の状態を取得
            UserWeaponData userWeaponData = userDataManager.GetUserWpnData(weaponMngID);
            if (userWeaponData == null) {
                return false;
            }

            DatabaseManager databaseManager = GameSystem.Inst.DbMng;
            WeaponExpDB weaponExpDB = databaseManager.WeaponExpDB;

            WeaponListDB_Param weaponListParam = WeaponListDB_Ext.GetParam(databaseManager.WeaponListDB, userWeaponData.Param.WeaponID);
            // Multiplier for items that WeaponListDB_Ext.IsBonusItem marks as bonus materials for
            // this weapon.
            float bonus = StarDefineDB_Ext.GetValue(databaseManager.StarDefineDB, eStarDefineDB.UpgradeWeaponMaterialBonus);

            // 必要な経験値を求める
            if (selectItem != null) {
                ItemListDB itemListDB = databaseManager.ItemListDB;
                // Reads the panel slot by slot up to its item limit, skipping empty slots.
                for (int i = 0; i < selectItem.GetItemsLimit(); i++) {
                    int itemIndex = selectItem.GetUseItemId(i);
                    if (itemIndex == (int)ConstantParam.Id.NO_ONE) {
                        continue;
                    }
                    int needNum = selectItem.GetUseItemNumIndex(i);

                    ItemListDB_Param param = ItemListDB_Ext.GetParam(itemListDB, itemIndex);
                    bool bBonus = WeaponListDB_Ext.IsBonusItem(databaseManager.WeaponListDB, weaponListParam.m_ID, itemIndex);
                    float bonusValue = (bBonus) ? bonus : 1.0f;
                    // Experience per item line is the first type argument times the count times
                    // the bonus, then truncated. Example: 50 per item, 4 items and bonus 1.2 give
                    // 240.
                    out_exp += (int)(param.m_TypeArgs[0] * needNum * bonusValue);

                    // Gold per item is priced at the weapon's current level in its own exp table.
                    int need = weaponExpDB.GetUpgradeAmount(userWeaponData.Param.Lv, weaponListParam.m_ExpTableID);
                    out_amount += need * needNum;
                }
            }

            // それぞれの理論値を計算する
            out_beforeParam = new OutputCharaParam();
            out_beforeParam.Lv = userWeaponData.Param.Lv;
            // Before values take the weapon's stored stats, and Hp, Spd and Luck are set to 0.
            out_beforeParam.NowExp = EditUtility.GetWeaponNowExp(userWeaponData.Param.WeaponID, out_beforeParam.Lv, userWeaponData.Param.Exp);
            out_beforeParam.NextMaxExp = weaponExpDB.GetNextExp(out_beforeParam.Lv, weaponListParam.m_ExpTableID);
            out_beforeParam.Hp = 0;
            out_beforeParam.Atk = userWeaponData.Param.Atk;
            out_beforeParam.Mgc = userWeaponData.Param.Mgc;
            out_beforeParam.Def = userWeaponData.Param.Def;
            out_beforeParam.MDef = userWeaponData.Param.MDef;
            out_beforeParam.Spd = 0;
            out_beforeParam.Luck = 0;

            int out_afterLv;
            long out_afterExp;
            long out_getExp;
            // As for characters, out_exp becomes the amount that fits under MaxLv.
            EditUtility.SimulateWeaponLv(userWeaponData.Param.WeaponID, userWeaponData.Param.MaxLv, userWeaponData.Param.Exp, out_exp, out out_afterLv, out out_afterExp, out out_getExp);
            out_exp = out_getExp;

            out_afterParam = new OutputCharaParam();
            out_afterParam.Lv = out_afterLv;
            out_afterParam.NowExp = EditUtility.GetWeaponNowExp(userWeaponData.Param.WeaponID, out_afterParam.Lv, out_afterExp);
            out_afterParam.NextMaxExp = weaponExpDB.GetNextExp(out_afterLv, weaponListParam.m_ExpTableID);
            out_afterParam.Hp = 0;
            // After stats are interpolated between the master table's initial and maximum values,
            // across levels 1 to m_LimitLv, at the simulated level.
            out_afterParam.Atk = EditUtility.CalcParamCorrectLv(weaponListParam.m_InitAtk, weaponListParam.m_MaxAtk, 1, weaponListParam.m_LimitLv, out_afterLv);
            out_afterParam.Mgc = EditUtility.CalcParamCorrectLv(weaponListParam.m_InitMgc, weaponListParam.m_MaxMgc, 1, weaponListParam.m_LimitLv, out_afterLv);
            out_afterParam.Def = EditUtility.CalcParamCorrectLv(weaponListParam.m_InitDef, weaponListParam.m_MaxDef, 1, weaponListParam.m_LimitLv, out_afterLv);
            out_afterParam.MDef =EditUtility.CalcParamCorrectLv(weaponListParam.m_InitMDef, weaponListParam.m_MaxMDef, 1, weaponListParam.m_LimitLv, out_afterLv);
            out_afterParam.Spd = 0;
            out_afterParam.Luck = 0;
            return true;
        }

        /// <summary>
        /// 武器を強化したときのLv計算
        /// </summary>
        public static void SimulateWeaponLv(int weaponID, int maxLv, long currentExp, long addExp, out int out_afterLv, out long out_afterExp, out long out_getExp) {
            // The same walk as the character simulation, using the weapon's own exp table. It
            // starts at level 1 with cumulative plus added experience, stops at maxLv, and keeps
            // any leftover as progress.
            DatabaseManager databaseManager = GameSystem.Inst.DbMng;
            sbyte expTableID = WeaponListDB_Ext.GetParam(databaseManager.WeaponListDB, weaponID).m_ExpTableID;
            WeaponExpDB weaponExpDB = databaseManager.WeaponExpDB;
           
            long work_RemainExp = currentExp + addExp;

            out_afterLv = 1;
            out_afterExp = 0;
            while (work_RemainExp > 0 && out_afterLv < maxLv) {
                var nextExp = weaponExpDB.GetNextExp(out_afterLv, expTableID);
                if (nextExp <= 0) {
                    break;
                }
                if (work_RemainExp < nextExp) {
                    out_afterExp += work_RemainExp;
                    work_RemainExp = 0;
                } else {
                    out_afterLv++;
                    var exp = (long)nextExp;
                    if (exp > work_RemainExp) {
                        exp = work_RemainExp;
                    }
                    out_afterExp += exp;
                    work_RemainExp -= exp;
                }
            }
            // The gain is what fit under the cap, measured from the cumulative currentExp.
            out_getExp = out_afterExp - currentExp;
        }

        /// <summary>
        /// 現時点でのレベルでの武器の経験値を取得する。
        /// </summary>
        public static long GetWeaponNowExp(int weaponID, int currentLv, long exp) {
            // Turns cumulative weapon experience into progress within currentLv using the weapon's
            // exp table. Inconsistent input gives 0 with no log.
            WeaponExpDB weaponExpDB = GameSystem.Inst.DbMng.WeaponExpDB;
            sbyte expTableID = WeaponListDB_Ext.GetParam(GameSystem.Inst.DbMng.WeaponListDB, weaponID).m_ExpTableID;

            int tmp = 0;
            for (int i = 1; i < currentLv; i++) {
                tmp += weaponExpDB.GetNextExp(i, expTableID);
            }
            if (exp >= tmp) {
                return exp - tmp;
            }
            return 0;
        }
        #endregion

        #region 計算
        /// <summary>
        /// 現在のメンバーからステータスを計算して返す
        /// </summary>
        public static OutputCharaParam CalcWeaponParam(EquipWeaponCharacterDataController partyMember){
            // A null member gives zero stats; otherwise the controller supplies its weapon's
            // stats.
            if (partyMember == null) {
                return new OutputCharaParam();
            }

            return partyMember.GetWeaponParam();
        }

        public static OutputCharaParam CalcWeaponParam(int weaponID, int weaponLv) {
            OutputCharaParam weaponParams;
            weaponParams = new OutputCharaParam();

            // An ID of -1 and any default weapon add nothing. Others get Atk, Mgc, Def and MDef
            // interpolated from level 1 to the weapon's cap: Atk 10 to 50 with cap 41 gives 30 at
            // level 21.
            if (weaponID != -1 && !CheckDefaultWeaponNaked(weaponID)) {
                WeaponListDB_Param weaponParam = WeaponListDB_Ext.GetParam(GameSystem.Inst.DbMng.WeaponListDB, weaponID);
                weaponParams.Atk += EditUtility.CalcParamCorrectLv(weaponParam.m_InitAtk, weaponParam.m_MaxAtk, 1, weaponParam.m_LimitLv, weaponLv);
                weaponParams.Mgc += EditUtility.CalcParamCorrectLv(weaponParam.m_InitMgc, weaponParam.m_MaxMgc, 1, weaponParam.m_LimitLv, weaponLv);
                weaponParams.Def += EditUtility.CalcParamCorrectLv(weaponParam.m_InitDef, weaponParam.m_MaxDef, 1, weaponParam.m_LimitLv, weaponLv);
                weaponParams.MDef += EditUtility.CalcParamCorrectLv(weaponParam.m_InitMDef, weaponParam.m_MaxMDef, 1, weaponParam.m_LimitLv, weaponLv);
            }

            return weaponParams;
        }

        /// <summary>
        /// Uses the owned weapon's stored stats; a null weapon gives zeros.
        /// </summary>
        public static OutputCharaParam CalcWeaponParam(UserWeaponData userWeaponData){
            OutputCharaParam weaponParams;
            weaponParams = new OutputCharaParam();

            if (userWeaponData != null) {
                weaponParams.Atk += userWeaponData.Param.Atk;
                weaponParams.Mgc += userWeaponData.Param.Mgc;
                weaponParams.Def += userWeaponData.Param.Def;
                weaponParams.MDef += userWeaponData.Param.MDef;
            }

            return weaponParams;
        }
        #endregion

        #region シミュレートパラメーター
        /// <summary>
        /// フィールド情報保持オブジェクト
        /// </summary>

        public class SimulateParam{
        }

        /// <summary>
        /// Result of a level simulation: the level reached and the cumulative experience consumed.
        /// </summary>
        public class SimulateCharaLevelParamBase : SimulateParam {
            public int afterLv;
            public long afterExp;
        }
        public class SimulateCharaLevelParam : SimulateCharaLevelParamBase{
        }
        /// <summary>
        /// The experience that actually fit under the level cap.
        /// </summary>
        public class SimulateAddExpParam : SimulateCharaLevelParamBase {
            public long getExp;
        }

        /// <summary>
        /// フィールド情報保持オブジェクト
        /// </summary>
       
        public class CharacterEditSimulateParam : SimulateParam {
            /// <summary>
            /// The owned record the simulation started from.
            /// </summary>
            public UserCharacterData nowUserCharaData;
        }

        /// <summary>
        /// Adds the stats before and after the simulated change.
        /// </summary>
        public class HaveBeforeAfterCharaParamSimulateParam : CharacterEditSimulateParam{
            public OutputCharaParam before;
            public OutputCharaParam after;
        }


        /// <summary>
        /// キャラ強化シミュレート用のフィールド
        /// </summary>
        public class SimulateUpgradeParam : HaveBeforeAfterCharaParamSimulateParam{
            /// <summary>
            /// Gold cost for the selected items.
            /// </summary>
            public int amount;
            /// <summary>
            /// Experience actually gained after the level cap.
            /// </summary>
            public long exp;
        }

        /// <summary>
        /// キャラ限界突破シミュレート用のフィールド
        /// </summary>
        public class SimulateLimitBreakParam : CharacterEditSimulateParam{
            public int beforeMaxLv;
            public int afterMaxLv;
            public int beforeUniqueSkillMaxLv;
            public int afterUniqueSkillMaxLv; 
            /// <summary>
            /// One entry per class skill, in the order of the character's class skill list.
            /// </summary>
            public int[] beforeClassSkillMaxLvs;
            public int[] afterClassSkillMaxLvs;
        }

        /// <summary>
        /// キャラクター進化シミュレート用のフィールド
        /// </summary>
        public class SimulateEvolutionParam : HaveBeforeAfterCharaParamSimulateParam {
            /// <summary>
            /// The evolution target's character ID.
            /// </summary>
            public int afterCharaId;
            /// <summary>
            /// The target character's initial level cap.
            /// </summary>
            public int afterMaxLv;
            /// <summary>
            /// Set to 0 by SimulateEvolution.
            /// </summary>
            public int afterLimitBreak;
        }
        #endregion
    }
}
