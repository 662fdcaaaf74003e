/*
 * Defines the integer keys for a table of common display texts, with one named constant per
 * string. Every member except the closing one has an explicit value. Values fall into numeric
 * bands by screen or topic, for example 1000–1036 for generic buttons, counts, time words and
 * weekdays, 2000–2206 for status, class and element names, and 55000–55043 for abnormal states and
 * buffs. Gaps are left between bands. Several families repeat the same internal order in different
 * bands, so a fixed offset moves between parallel members. The closing member takes the next value
 * after the highest explicit one, so it sits above every key.
 */
namespace Star
{
    /// <summary>
    /// The underlying type is the default int, so a stored int key converts with a plain cast. A
    /// value in a gap, such as 1025, still casts without error but matches no named member, and
    /// Enum.IsDefined reports false for it.
    /// </summary>
    public enum eText_CommonDB
    {

        /// <summary>
        /// Because its value is 0, this is also the value of default(eText_CommonDB) and of any
        /// field of this type that has not been assigned.
        /// </summary>
        GameTitle = 0,

/// <summary>
/// CommonType heads the band, and its categories follow at 11 to 19, so CommonType plus one to nine
/// reaches each of them. For example, 10 + 3 = 13 is CommonType_Weapon.
/// </summary>
CommonType = 10,
CommonType_Character = 11,
CommonType_Item = 12,
CommonType_Weapon = 13,
CommonType_TownFacility = 14,
CommonType_RoomObject = 15,
CommonType_MasterOrb = 16,
CommonType_Dorrivik = 17,
CommonType_Gold = 18,
CommonType_Gem = 19,

/// <summary>
/// These currency names in the 100 band are separate keys from the CommonType_Gold and
/// CommonType_Gem category entries at 18 and 19.
/// </summary>
Gold = 100,
Gem = 101,
GemStoneUnlimited = 102,
GemStoneLimit = 103,
DorrivikPoint = 104,

/// <summary>
/// Level, experience, friendship, rarity and skill-level words take 200–208 with no gap.
/// </summary>
Lv = 200,
Exp = 201,
NextExp = 202,
Friendship = 203,
LevelText = 204,
Rare = 205,
ContentTitle = 206,
SkillLvUpRemain = 207,
SkillNoExist = 208,

/// <summary>
/// The generic dialog and list buttons at 1000–1014 run straight on into the count and time keys at
/// 1015–1021.
/// </summary>
CommonOK = 1000,
CommonYES = 1001,
CommonNo = 1002,
CommonDecide = 1003,
CommonCancel = 1004,
CommonClose = 1005,
CommonRetry = 1006,
CommonGoNext = 1007,
CommonGoBack = 1008,
CommonDefault = 1009,
CommonFilter = 1010,
CommonSort = 1011,
CommonAll = 1012,
CommonEtc = 1013,
CommonSkip = 1014,

CommonNum = 1015,
CommonTicketNum = 1016,

/// <summary>
/// The remaining-time word and its day, hour and minute units are consecutive from 1017 to 1021.
/// </summary>
CommonTimeRemain = 1017,
CommonTimeDay = 1018,
CommonTimeHour = 1019,
CommonTimeMinute = 1020,
CommonTimeMin = 1021,

/// <summary>
/// The seven days are consecutive in the order of System.DayOfWeek, where Sunday is 0. CommonSunday
/// plus a DayOfWeek value therefore lands on the matching member, e.g. 1030 + 3 = 1033 for
/// CommonWednesday.
/// </summary>
CommonSunday = 1030,
CommonMonday = 1031,
CommonTuesday = 1032,
CommonWednesday = 1033,
CommonThursday = 1034,
CommonFriday = 1035,
CommonSaturday = 1036,

/// <summary>
/// Sort direction and recommendation keys share the 1200 band with the filter headers at 1210–1215,
/// the filter keys at 1220–1231 and RecommendStatusPriority at 1240.
/// </summary>
SortOrderASC = 1200,
SortOrderDESC = 1201,
RecommendParty = 1202,
RecommendPriority = 1203,
FilterHeaderChara = 1210,
FilterHeaderWeapon = 1211,
FilterHeaderPresent = 1212,
FilterHeaderSupport = 1213,
FilterTitleSelectTitle= 1214,
FilterHeaderSelectTitle= 1215,
FilterRecommendParty = 1220,

FilterRandom= 1225,
FilterDeadline = 1230,
FilterPresentType = 1231,
RecommendStatusPriority = 1240,

/// <summary>
/// The stat sort keys at 1305–1310 list Hp, Atk, Mgc, Def, MDef and Spd in the same order as
/// StatusHp to StatusSpd at 2001–2006. Adding 696 maps one onto the other, e.g. SortOrderAtk 1306 +
/// 696 = 2002, StatusAtk.
/// </summary>
SortOrderLv = 1300,
SortOrderRare = 1301,
SortOrderCost = 1302,
SortOrderTitle = 1303,
/// <summary>
/// Each member carries an explicit value, so its place in the source changes nothing. This one is
/// 1204, the number after RecommendPriority, not a value in the 1300 run around it.
/// </summary>
SortOrderHaveNum = 1204,
SortOrderGetTime = 1304,
SortOrderHp = 1305,
SortOrderAtk = 1306,
SortOrderMgc = 1307,
SortOrderDef = 1308,
SortOrderMDef = 1309,
SortOrderSpd = 1310,

/// <summary>
/// Status heads the 2000 band. StatusHp to StatusLuck fill 2001–2007, and CharaCost sits apart at
/// 2010.
/// </summary>
Status = 2000,
StatusHp = 2001,
StatusAtk = 2002,
StatusMgc = 2003,
StatusDef = 2004,
StatusMDef = 2005,
StatusSpd = 2006,
StatusLuck = 2007,
CharaCost = 2010,

/// <summary>
/// The five classes at 2101–2105 keep the order Fighter, Magician, Priest, Knight, Alchemist.
/// TownBuffWindowClassFighter to TownBuffWindowClassAlchemist repeat that order at 33030–33034, a
/// fixed 30929 apart: 2101 + 30929 = 33030.
/// </summary>
Class = 2100,
ClassFighter = 2101,
ClassMagician = 2102,
ClassPriest = 2103,
ClassKnight = 2104,
ClassAlchemist = 2105,

/// <summary>
/// Fire, Water, Earth, Wind, Moon and Sun at 2201–2206 recur in that order at 33040–33045,
/// 55020–55025 and 55026–55031. For example, Wind is Fire plus 3 in each run: 2204, 33043 and 55029
/// (BuffElementWindDown).
/// </summary>
Element = 2200,
ElementFire = 2201,
ElementWater = 2202,
ElementEarth = 2203,
ElementWind = 2204,
ElementMoon = 2205,
ElementSun = 2206,

/// <summary>
/// DownloadCaption is 9999, one below the GlobalUI header. It therefore lies outside the 10000 band
/// even though it precedes it.
/// </summary>
DownloadCaption = 9999,

GlobalUI = 10000,

/// <summary>
/// The login texts take 10001–10003, directly after the GlobalUI header.
/// </summary>
TotalLoginTitle = 10001,
TotalLoginText = 10002,
LoginBonusText = 10003,

/// <summary>
/// The information categories and the web-view titles share 14000–14007, and ItemDetail sits alone
/// at 14100.
/// </summary>
Info = 14000,
InfoUpdate = 14001,
InfoEvent = 14002,
InfoBug = 14003,
WVGem0Title = 14004,
WVGem1Title = 14005,
WVRightTitle = 14006,
WVAgreementTitle = 14007,

ItemDetail = 14100,

/// <summary>
/// The stamina shop's screen keys run 15000–15003, and its confirmation dialog keys run
/// 15010–15014, with before and after values at 15012 and 15013.
/// </summary>
StaminaShop = 15000,
StaminaShopDetail = 15001,
StaminaShopHaveNum = 15002,
StaminaShopRecipeDetail = 15003,
StaminaShopConfirm = 15010,
StaminaShopConfirmSub = 15011,
StaminaShopBefore = 15012,
StaminaShopAfter = 15013,
StaminaShopValue = 15014,

/// <summary>
/// The gem shop screen keys take 16000–16006, and the age confirmation keys start at 16010.
/// </summary>
GemShopUI = 16000,
GemShopPlanTitle = 16001,
GemShopAmount = 16002,
GemShopURLButton0 = 16003,
GemShopURLButton1 = 16004,
GemShopHaveNum = 16005,
GemShopExecuteButton = 16006,

GemShopAgeConfirm = 16010,
GemShopAgeConfirmDetail = 16011,
GemShopAgeConfirmHeader = 16012,
/// <summary>
/// The three age brackets at 16020–16022 pair by index with the limit texts at 16030–16032. A
/// bracket's limit key is its age key plus 10, e.g. GemShopAgeConfirmAge2 16022 + 10 = 16032.
/// </summary>
GemShopAgeConfirmAge0 = 16020,
GemShopAgeConfirmAge1 = 16021,
GemShopAgeConfirmAge2 = 16022,
GemShopAgeConfirmLimit0 = 16030,
GemShopAgeConfirmLimit1 = 16031,
GemShopAgeConfirmLimit2 = 16032,

/// <summary>
/// The present box uses 20100 for its screen, 20200 for item fields, 20300 for the deadline filter
/// choices and 20400 for the result dialog.
/// </summary>
PresentTitle = 20100,
PresentDescript = 20101,
PresentHistory = 20102,
PresentGetAll = 20103,
PresentReturn = 20104,

PresentGet = 20200,
PresentDeadLine = 20201,
PresentGetDate = 20202,
PresentDate = 20203,
PresentNoExistDeadLine = 20204,
/// <summary>
/// The two filter keys are consecutive: the deadline-exists choice is 20300 and its negation is
/// 20301.
/// </summary>
PresentFilterExistDeadLine = 20300,
PresentFilterNotExistDeadLine = 20301,

PresentGetResult = 20400,
PresentGetResultDescript = 20401,

/// <summary>
/// TownMenuBuild opens the town band, which runs up to TownGetProductTitle at 39010.
/// </summary>
TownMenuBuild = 31000,

/// <summary>
/// The nine object menu entries take 31100–31108 in display-name-first order.
/// </summary>
TownSelectMenuObjName = 31100,
TownSelectMenuRoomIn = 31101,
TownSelectMenuSchedule = 31102,
TownSelectMenuInfo = 31103,
TownSelectMenuLevelUp = 31104,
TownSelectMenuQuick = 31105,
TownSelectMenuStore = 31106,
TownSelectMenuMove = 31107,
TownSelectMenuSwap = 31108,

/// <summary>
/// Each confirmation here is a pair in which the title has an even value and its text the next odd
/// value, e.g. TownConfirmSellTitle 31208 and TownConfirmSellText 31209.
/// </summary>
TownConfirmBuildTitle = 31200,
TownConfirmBuildText = 31201,
TownConfirmPlacementTitle = 31202,
TownConfirmPlacementText = 31203,
TownConfirmQuickTitle = 31204,
TownConfirmQuickText = 31205,
TownConfirmLvupTitle = 31206,
TownConfirmLvupText = 31207,
TownConfirmSellTitle = 31208,
TownConfirmSellText = 31209,
TownConfirmContentPlacementTitle = 31210,
TownConfirmContentPlacementText = 31211,
TownConfirmContentSwapTitle = 31212,
TownConfirmContentSwapText = 31213,

TownBuildContentCheckTitle = 31250,
TownBuildContentCheckText = 31251,
TownBuildContentCheckButton = 31252,
TownBuildContentTitle = 31253,
TownBuildContentQuestion = 31254,
TownBuildContentSwapTitle = 31255,
TownBuildContentSwapQuestion = 31256,

TownBuildStockTitle = 31260,
TownBuildStockText = 31261,
TownBuildStockSubText = 31262,
TownBuildStockResultText = 31263,
TownBuildQuickResultTitle = 31264,
TownBuildQuickResultText = 31265,
TownBuildQuickResultErrTitle = 31266,
TownBuildQuickResultErrText = 31267,
TownBuildMoveTitle = 31268,
TownBuildAreaMoveText = 31269,
TownBuildAreaSwapText = 31270,
TownBuildObjMoveText = 31271,
TownBuildObjSwapText = 31272,
TownQuickFinalConfirmTitle = 31273,
TownQuickFinalConfirm = 31274,

/// <summary>
/// TownBuildInfoTitle to TownBuildInfoRoom take 31220–31224, between the confirm pairs ending at
/// 31213 and the content-check keys from 31250, although they are listed after 31274.
/// </summary>
TownBuildInfoTitle = 31220,
TownBuildInfoBuffTarget = 31221,
TownBuildInfoGold = 31222,
TownBuildInfoItem = 31223,
TownBuildInfoRoom = 31224,
/// <summary>
/// The level-up condition keys are 31299, 31300 and 31301. The None case is one below the
/// user-level key, which keeps the three consecutive.
/// </summary>
TownBuildLevelUpConditionNone = 31299,
TownBuildLevelUpConditionUserLv = 31300,
TownBuildLevelUpConditionChapter = 31301,

/// <summary>
/// The remaining-time units for town building are consecutive from days at 31411 down to seconds at
/// 31414.
/// </summary>
TownBuildRemainDays = 31411,
TownBuildRemainHour = 31412,
TownBuildRemainMinute = 31413,
TownBuildRemainSec = 31414,

/// <summary>
/// The build top menu takes 31500–31504, and each category's title and message pair follows at
/// 31510–31515.
/// </summary>
TownBuildTopTitle = 31500,
TownBuildTopCategorySelect = 31501,
TownBuildTopProduct = 31502,
TownBuildTopBuff = 31503,
TownBuildTopWarehouse = 31504,
TownMenuProductTitle = 31510,
TownMenuProductMessage = 31511,
TownMenuBuffTitle = 31512,
TownMenuBuffMessage = 31513,
TownMenuWarehouseTitle = 31514,
TownMenuWarehouseMessage = 31515,
TownMenuBuildEffectTitle = 31516,
TownMenuWarehouseStockNum = 31517,

/// <summary>
/// The buff window band groups by tens: categories at 33010–33013, gold and minute units at
/// 33020–33021, classes at 33030, elements at 33040 and content upgrade at 33050. Single entries
/// sit at 33060, 33070 and 33080.
/// </summary>
TownBuffWindowNone = 33000,
TownBuffWindowCategoryProduction = 33010,
TownBuffWindowCategoryClass = 33011,
TownBuffWindowCategoryElement= 33012,
TownBuffWindowCategoryContent= 33013,
TownBuffWindowGold = 33020,
TownBuffWindowMinute = 33021,
TownBuffWindowClassFighter = 33030,
TownBuffWindowClassMagician = 33031,
TownBuffWindowClassPriest = 33032,
TownBuffWindowClassKnight = 33033,
TownBuffWindowClassAlchemist = 33034,
TownBuffWindowElementFire = 33040,
TownBuffWindowElementWater = 33041,
TownBuffWindowElementEarth = 33042,
TownBuffWindowElementWind = 33043,
TownBuffWindowElementMoon = 33044,
TownBuffWindowElementSun = 33045,
TownBuffWindowContentUpgrade = 33050,
TownBuffWindowParamHP = 33060,
TownBuffWindowValHP = 33070,
TownBuffWindowValFire = 33080,

/// <summary>
/// TownSignboard_Start is the only member between 33080 and 39000.
/// </summary>
TownSignboard_Start = 34000,

/// <summary>
/// The five item-up targets take 39000–39004, just before the product title at 39010.
/// </summary>
TownItemUpToItem = 39000,
TownItemUpToMoney = 39001,
TownItemUpToStamina = 39002,
TownItemUpToKRRPoint = 39003,
TownItemUpToFriendShip = 39004,

TownGetProductTitle = 39010,

/// <summary>
/// The thirteen room object categories run without a gap from Desk at 40000 to Background at 40012.
/// </summary>
RoomObjectCategoryDesk = 40000,
RoomObjectCategoryChair = 40001,
RoomObjectCategoryStorage = 40002,
RoomObjectCategoryBedding = 40003,
RoomObjectCategoryAppliances = 40004,
RoomObjectCategoryGoods = 40005,
RoomObjectCategoryHobby = 40006,
RoomObjectCategoryWallDecoration = 40007,
RoomObjectCategoryCarpet = 40008,
RoomObjectCategoryScreen = 40009,
RoomObjectCategoryFloor = 40010,
RoomObjectCategoryWall = 40011,
RoomObjectCategoryBackground = 40012,

/// <summary>
/// The room object menu keys take 41100–41105, and the object list modes follow at 41110–41112.
/// </summary>
RoomSelectMenuMove = 41100,
RoomSelectMenuStore = 41101,
RoomSelectMenuPlacement = 41102,
RoomSelectMenuFlip = 41103,
RoomSelectMenuBuy = 41104,
RoomChangeBedding = 41105,

RoomObjListBuy = 41110,
RoomObjListPlacement = 41111,
RoomObjListSell = 41112,

RoomStore = 41500,
RoomShop = 41501,

/// <summary>
/// Buy and sell each have a title and a message at consecutive values, 41600/41601 and 41602/41603.
/// </summary>
RoomBuyTitle = 41600,
RoomBuyMessage = 41601,
RoomSellTitle = 41602,
RoomSellMessage = 41603,

/// <summary>
/// The buy result keys take 41610–41613, and the store result pair continues at 41614–41615.
/// </summary>
RoomBuyResultTitle = 41610,
RoomBuyResultText = 41611,
RoomBuyResultPlacement = 41612,
RoomBuyResultNextPlacement = 41613,
RoomStoreResultTitle = 41614,
RoomStoreResultText = 41615,

RoomMainRoom = 42000,
RoomSubRoom = 42001,
RoomSchdeduleRoomInChara = 42002,

/// <summary>
/// The battle HUD keys are 50000–50002, with the miss popup at 50010.
/// </summary>
BattleWave = 50000,
BattleMenuButton = 50001,
BattleAutoButton = 50002,
BattleMiss = 50010,

BattleMasterSkillTitle = 51000,
BattleMasterSkillConfirmTitle = 51001,
BattleSkillConfirm = 51002,
BattleSkillTargetTitle = 51003,
BattleMenuTitle = 51004,
BattleElementType = 51005,
BattleHelp = 51006,
BattleOption = 51007,
/// <summary>
/// BattleTownBuff is 51012, one past BattleMasterNoOrb at 51011, although it is listed among the
/// 51000–51007 menu keys.
/// </summary>
BattleTownBuff = 51012,

BattleRetire = 51008,
BattleMenuDescriptAbnormalTitle = 51009,
BattleMenuDescriptBuffTitle = 51010,
BattleMasterNoOrb = 51011,


BattleTogetherDescript = 51100,
BattleFriendInterruptDescript = 51101,

/// <summary>
/// The battle notices run 53000–53010. Sleep recovery has a single-target key and a multiple-target
/// key at 53003 and 53004.
/// </summary>
BattleNoticeConfusion = 53000,
BattleNoticeParalysis = 53001,
BattleNoticeSleepOn = 53002,
BattleNoticeSleepOff_Single = 53003,
BattleNoticeSleepOff_Multiple = 53004,
BattleNoticeSilence = 53005,
BattleNoticeIsolation = 53006,
BattleNoticeExecutedMemberChange = 53007,
BattleNoticeFriendCantUseMemberChange = 53008,
BattleNoticeCantTogetherAttack = 53009,
BattleNoticeStun = 53010,

/// <summary>
/// The abnormal-state keys fill 55000–55007, and the buff keys continue without a gap up to
/// BuffRegene at 55043.
/// </summary>
StateAbnormalConfusion = 55000,
StateAbnormalParalysis = 55001,
StateAbnormalPoison = 55002,
StateAbnormalBearish = 55003,
StateAbnormalSleep = 55004,
StateAbnormalUnhappy = 55005,
StateAbnormalSilence = 55006,
StateAbnormalIsolation = 55007,
/// <summary>
/// The six stat buffs Atk, Mgc, Def, MDef, Spd and Luck at 55008–55013 repeat in that order as the
/// Down keys at 55014–55019. Each Down key is its Up key plus 6, e.g. BuffDefUp 55010 + 6 = 55016,
/// BuffDefDown.
/// </summary>
BuffAtkUp = 55008,
BuffMgcUp = 55009,
BuffDefUp = 55010,
BuffMDefUp = 55011,
BuffSpdUp = 55012,
BuffLuckUp = 55013,
BuffAtkDown = 55014,
BuffMgcDown = 55015,
BuffDefDown = 55016,
BuffMDefDown = 55017,
BuffSpdDown = 55018,
BuffLuckDown = 55019,
/// <summary>
/// The element buffs follow the same plus-6 rule from Up to Down, e.g. BuffElementMoonUp 55024 + 6
/// = 55030, BuffElementMoonDown.
/// </summary>
BuffElementFireUp = 55020,
BuffElementWaterUp = 55021,
BuffElementEarthUp = 55022,
BuffElementWindUp = 55023,
BuffElementMoonUp = 55024,
BuffElementSunUp = 55025,
BuffElementFireDown = 55026,
BuffElementWaterDown = 55027,
BuffElementEarthDown = 55028,
BuffElementWindDown = 55029,
BuffElementMoonDown = 55030,
BuffElementSunDown = 55031,
BuffStateAbnormalDisable = 55032,
BuffStateAbnormalAdditionalProbabilityUp = 55033,
BuffStateAbnormalAdditionalProbabilityDown = 55034,
BuffWeakElementBonus = 55035,
BuffNextAtkUp = 55036,
BuffNextMgcUp = 55037,
BuffNextCritical = 55038,
BuffBarrier = 55039,
BuffChainBonusUp = 55040,
BuffHateUp = 55041,
BuffHateDown = 55042,
BuffRegene = 55043,

BattleResult = 60000,
BattleResultRank = 60001,
/// <summary>
/// The four Dead keys are BattleResultDead0 plus n for n from 0 to 3. For example, n = 2 gives
/// 60004.
/// </summary>
BattleResultDead0 = 60002,
BattleResultDead1 = 60003,
BattleResultDead2 = 60004,
BattleResultDead3 = 60005,
BattleResultRetry = 60006,

/// <summary>
/// The result screen's experience and friendship keys alternate between party-reward and
/// character-reward wording across 61000–61005.
/// </summary>
BattleResultCharaExp = 61000,
BattleResultPartyRewardExp = 61001,
BattleResultCharaRewardExp = 61002,
BattleResultCharaFriendship = 61003,
BattleResultPartyRewardFriendshipExp= 61004,
BattleResultCharaRewardFriendshipExp= 61005,

BattleResultRewardItem = 62000,
BattleResultRewardItemDescript = 62001,
BattleResultNext = 62002,

/// <summary>
/// The friend proposal after battle uses a title, a text and yes and no buttons at 62010–62013.
/// </summary>
BattleFriendProposeTitle= 62010,
BattleFriendProposeText= 62011,
BattleFriendProposeYes= 62012,
BattleFriendProposeNo= 62013,

/// <summary>
/// Each clear reward has a heading key and its message at the next value: 63000/63001, 63002/63003,
/// 63004/63005 and 63006/63007.
/// </summary>
RewardFirstClear = 63000,
RewardFirstClearMessage = 63001, 
RewardGroupClear = 63002,
RewardGroupClearMessage = 63003, 
RewardCompleteClear = 63004,
RewardCompleteClearMessage = 63005, 
RewardADV = 63006,
RewardADVMessage = 63007,

/// <summary>
/// The edit section places a header on each thousand from 90000 to 99000, and each screen's keys
/// follow its header.
/// </summary>
Edit = 90000,
EditTop = 91000,

PartyEdit = 92000,
PartyEditOpenPartyDetailButton = 92001,
PartyEditEmpty0 = 92002,
PartyEditCheckResetWindowTitle = 92003,
PartyEditCheckResetWindowMessage = 92004,
PartyEditNotHaveClassWeaponMessage  = 92005,
PartyEditQuestStartPanelScenarioSkip = 92006,
PartyEditNotHaveClassWeaponTitle = 92007,

/// <summary>
/// The party name and detail windows at 92100 and 92200 have support-edit counterparts exactly 1000
/// higher, e.g. 92101 + 1000 = 93101.
/// </summary>
PartyEditEditPartyNameWindow = 92100,
PartyEditEditPartyNameWindowTitle = 92101,
PartyEditEditPartyNameWindowMessage = 92102,
PartyEditPartyDetailWindow = 92200,
PartyEditPartyDetailWindowTitle = 92201,

SupportEdit = 93000,
SupportEditMessage = 93001,
SupportEditResetButton = 93002,
SupportEditCharacterListCostHeadText = 93003,
SupportEditEmpty0 = 93004,
SupportEditEmpty1 = 93005,
SupportEditFriendSupportMessage = 93006,

SupportEditEditPartyNameWindow = 93100,
SupportEditEditPartyNameWindowTitle = 93101,
SupportEditEditPartyNameWindowMessage = 93102,
SupportEditPartyDetailWindow = 93200,
SupportEditPartyDetailWindowTitle = 93201,

CharacterList = 94000,
CharacterListMessage = 94001, 
CharacterListSortButton = 94002,
CharacterListFilterButton = 94003,
CharacterListHaveCharactersText = 94004,

/// <summary>
/// The profile keys split by hundreds: 95000 for tabs and view buttons, 95100 for state, 95200 for
/// profile text, 95300 for voice and 95400 for the state detail window.
/// </summary>
Profile = 95000,

ProfileViewRadioButtonIllustButton = 95001,
ProfileViewRadioButtonSDButton = 95002,

ProfileProfileTabButtonStateButton = 95003,
ProfileProfileTabButtonProfileButton = 95004,
ProfileProfileTabButtonVoiceButton = 95005,

ProfileState = 95100,
ProfileStateFriendshipTitle = 95101,
ProfileStateFriendshipNextText = 95102,
ProfileStateUniqueSkillTitle = 95103,
ProfileStateGeneralSkillTitle = 95104,
ProfileStateEquipWeaponTitle = 95105,
ProfileStateEquipWeaponNoEquipButton = 95106,
ProfileStateCostText = 95107,
ProfileStateFriendshipMessage = 95108,
ProfileStateScheduleDrop1000 = 95109,
ProfileStateScheduleDrop2000 = 95110,
ProfileStateScheduleDrop3000 = 95111,
ProfileStateEquipWeaponNoEquipMessage = 95112,

ProfileProfile = 95200,
ProfileProfileAppearanceTitleTitle = 95201,
ProfileProfileProfileTitle = 95202,
ProfileProfileCharacterVoiceTitle = 95203,
ProfileProfileCharacterVoiceTextHead = 95204,

ProfileVoice = 95300,
ProfileVoiceReleaseCondition = 95301,

ProfileStateDetailPercent = 95400,
ProfileStateDetailWindowTitle = 95401,

/// <summary>
/// Character growth uses 96000 for upgrade, 96100 for limit break and 96200 for evolve.
/// </summary>
CharacterUpgrade = 96000,
CharacterUpgradeGetExpText = 96001,
CharacterUpgradeNeedMoneyText = 96002,
CharacterUpgradeResetButton = 96003,

CharacterLimitBreak = 96100,
CharacterLimitBreakTitle = 96101,
CharacterLimitBreakMessage = 96102,
CharacterLimitBreakNeedText = 96103,
CharacterLimitBreakHaveText = 96104,
CharacterLimitBreakSkillMaxLevelText = 96105,
CharacterLimitBreakAttentionMessage = 96106,

CharacterEvolve = 96200,
CharacterEvolveMessageTitle = 96201,
CharacterEvolveMessageRow1 = 96202,
CharacterEvolveMessageRow2 = 96203,
CharacterEvolveNormalEvolveTitle = 96204,
CharacterEvolveUniqueEvolveTitle = 96205,
CharacterEvolveEvoluveButton = 96206,
CharacterEvolveCannotText = 96207,
CharacterEvolveDetailButton = 96208,
CharacterEvolveNeedText = 96209,
CharacterEvolveHaveText = 96210,
CharacterEvolveNeedMoneyText = 96211,
/// <summary>
/// The evolve failure keys run 96212–96218: a title, a generic failure, then one key per failure
/// cause.
/// </summary>
CharacterEvolveFailedTitle = 96212,
CharacterEvolveFailed = 96213, 
CharacterEvolveFailedRecipeNotFound = 96214, 
CharacterEvolveFailedLimitBreak = 96215, 
CharacterEvolveFailedCharaLv = 96216, 
CharacterEvolveFailedMaterial = 96217, 
CharacterEvolveFailedAmount = 96218,

CharacterResult = 97000,

MasterEquipSkillLimit = 98000,

/// <summary>
/// The weapon keys take 99000–99003, with a separate class-label entry at 99010.
/// </summary>
WeaponParam = 99000,
WeaponEquipClass = 99001,
WeaponEquipExecute = 99002,
WeaponEquipTotalCost = 99003,
WeaponEquipClass_Char = 99010,

/// <summary>
/// The quest screen keys are 100000–100002, the costs 100010–100011 and the drops 100020.
/// </summary>
Quest = 100000,
QuestFriendSelectReload = 100001,
QuestFriendEmpty = 100002,

QuestCostStamina = 100010,
QuestCostItem = 100011,
QuestDropItem = 100020,

/// <summary>
/// The scenario screen keys run 110000–110009, covering the skip window, the menu and the talk
/// window's auto button.
/// </summary>
ADV = 110000,
ADVSkipWindowHeaderMessage = 110001,
ADVShowAllTextButton = 110002,
ADVSkipButton = 110003,
ADVSkipCancelButton = 110004,
ADVMenuHideButton = 110005,
ADVMenuLogButton = 110006,
ADVMenuAutoButton = 110007,
ADVMenuSkipButton = 110008,
ADVTalkWindowAutoButton  = 110009,

/// <summary>
/// The gacha play result keys take 120000–120004, and the gacha selection keys start at 125000.
/// </summary>
GachaPlay = 120000,
GachaPlayResultWindowTitle = 120001,
GachaPlayResultWindowCloseButton = 120002,
GachaPlayResultWindowTalkMessage = 120003,
GachaPlayResultWindowTalkMessageRare = 120004,

GachaSelect = 125000,
GachaSelectInfoWebView = 125001,
GachaSelectInfoCharaList = 125002,
GachaSelectPeriod = 125003,
GachaSelectPeriodNoExist = 125004,
GachaSelectFree = 125005,

/// <summary>
/// MissionTitle is 129999, one below MissionTabNormal, so the mission run spans 129999 to 130305.
/// </summary>
MissionTitle = 129999,
MissionTabNormal = 130000,
MissionTabLimit = 130001,
MissionTabDay = 130002,
MissionTabDrop = 130003,
/// <summary>
/// Hour, minute and second are consecutive at 130004–130006, but MissionLimitTimeDay is at 130013,
/// so the four time units are not one run.
/// </summary>
MissionLimitTimeHour = 130004,
MissionLimitTimeMinute = 130005,
MissionLimitTimeSec = 130006,
MissionLimitTimeOver = 130007,
MissionButtonAllGet = 130008,
MissionButtonExchange = 130009,
MissionButtonChancel = 130010,
MissionButtonAdopt = 130011,
MissionButtonNoAdopt = 130012,
MissionLimitTimeDay = 130013,
MissionRewardNum = 130014,
MissionLimitTitle = 130015,
MissionTitleItemExchange = 130100,
MissionTitleExchangeComplete = 130101,
MissionTitleMissionComplete = 130102,
MissionTitleFriendshipLevelup = 130103,
MissionTitlePlayerInfomation = 130104,
MissionFriendshipLevelupMessage = 130200,
MissionQuestionMissionListen = 130201,
MissionSegMsgLevel = 130300,
MissionSegMsgUserName = 130301,
MissionSegMsgLogIn = 130302,
MissionSegMsgFriendEntry = 130303,
MissionSegMsgHaveNum = 130304,
MissionSegMsgHaveFix = 130305,
/// <summary>
/// The menu band splits by hundreds: buttons at 140000, user info at 140100, friends at 140200,
/// library at 140300, options at 140400, notifications at 140500, other links at 140600, player
/// move at 140700, scenario kinds at 140800 and settings at 140900.
/// </summary>
MenuButtonUserInfomation = 140000,
MenuButtonFriend = 140001,
MenuButtonLibrary = 140002,
MenuButtonHelp = 140003,
MenuButtonOption = 140004,
MenuButtonNontification = 140005,
MenuButtonOfficailSite = 140006,
MenuButtonTwitter = 140007,
MenuButtonSupport = 140008,
MenuButtonTitle = 140009,
MenuButtonPlayerMove = 140010,
MenuUserInfoNames = 140100,
MenuUserInfoComment = 140101,
MenuUserInfoUserCode = 140102,
MenuUserInfoLimitGem = 140103,
MenuUserInfoUnLimitGem = 140104,
MenuUserInfoAllGem = 140105,
MenuUserInfoNamesTitle = 140106,
MenuUserInfoGemTitle = 140107,
MenuUserInfoCopy = 140108,
MenuUserInfoNameChangeTitle = 140110,
MenuUserInfoNameChangeMessage = 140111,
MenuUserInfoCommentChangeTitle = 140112,
MenuUserInfoCommentChangeMessage = 140113,
MenuFriendWindowList = 140200,
MenuFriendWindowRequest = 140201,
MenuFriendWindowFind = 140202,
MenuFriendWindowInvitation = 140203,
MenuFriendWindowNumTitle = 140204,
MenuFriendWindowRankTitle = 140205,
MenuFriendWindowFinalLoginTitle = 140206,
MenuFriendWindowOKTitle = 140207,
MenuFriendWindowNGTitle = 140208,
MenuFriendWindowCancelTitle = 140209,
MenuFriendWindowRoomInTitle = 140210,
MenuFriendWindowSupportEditTitle = 140211,
MenuFriendWindowFriendCutTitle = 140212,
MenuFriendWindowFindTitle = 140213,
MenuFriendWindowIDCopyTitle = 140214,
MenuFriendWindowApplicationTitle = 140215,
MenuFriendWindowFindMessage = 140216,
MenuFriendWindowMyCode = 140217,
/// <summary>
/// The three empty-list messages for the friend, request and search lists sit at 140250–140252,
/// apart from the window keys.
/// </summary>
MenuFriendWindowEmpty = 140250,
MenuFriendWindowRequestEmpty = 140251,
MenuFriendWindowSearchEmpty = 140252,
MenuLibraryWindowArtwork = 140300,
MenuLibraryWindowGlossary = 140301,
MenuLibraryWindowViewing = 140302,
MenuLibraryWindowEvent = 140303,
MenuLibraryWindowMainScenario = 140304,
MenuLibraryWindowEventScenario = 140305,
MenuLibraryTitleURL = 140310,
MenuOptionWindowSound = 140400,
MenuOptionWindowBattle  = 140401,
MenuOptionWindowTown  = 140402,
MenuOptionWindowSoundBGM = 140403,
MenuOptionWindowSoundSE = 140404,
MenuOptionWindowSoundVoice = 140405,
MenuOptionWindowBattlePlayerSpeed = 140410,
MenuOptionWindowBattleEnemySpeed = 140411,
MenuOptionWindowBattleTogetherSpeed = 140412,
MenuOptionWindowBattleSkipTogetherAttackInput = 140413,
MenuOptionWindowSkipGreet = 140420,
MenuNotificationAll = 140500,
MenuNotificationManagement = 140501,
MenuNotificationStamina = 140502,
MenuNotificationTown = 140503,
MenuNotificationRoom = 140504,
MenuNotificationInfo = 140510,
MenuOtherTermOfService = 140600,
MenuOtherQuestion = 140601,
MenuOtherRightsExpression = 140602,
MenuOtherFundSettlement = 140603,
MenuOtherPurchaseHistory = 140604,
MenuOtherSpecificFinancial = 140605,
MenuOtherPolicy = 140606,
MenuPlayerMove = 140700,
MenuPlayerMoveDescript = 140701,
MenuPlayerMoveConfigure = 140710,
MenuPlayerMoveConfigureDescript = 140711,
MenuPlayerMoveConfigureDeadline = 140712,
MenuPlayerMoveConfigureDeadlineValue = 140713,
MenuADVGacha = 140800,
MenuADVSingle = 140801,
MenuADVCross = 140802,
/// <summary>
/// The _Android, _iOS and _App suffixes take the header value plus 1, 2 and 3, both here and under
/// TitlePlayerMoveSelect. The same suffix is therefore 10600 apart, e.g. 140902 + 10600 = 151502.
/// </summary>
MenuPlayerMoveSetting = 140900,
MenuPlayerMoveSetting_Android = 140901,
MenuPlayerMoveSetting_iOS = 140902,
MenuPlayerMoveSetting_App = 140903,
/// <summary>
/// The title section uses 150000 for launch and 151000 for the main screen, whose dialogs are
/// grouped by hundreds from 151100 to 151500.
/// </summary>
TitleLaunch = 150000, 
TitleLaunchNotice = 150001, 

TitleTitleMain = 151000, 
TitleTitleMainUIVersionHeadText = 151001,
TitleTitleMainUIIDHeadText = 151002,
TitleTitleMainUICacheClearButton = 151003,
TitleTitleMainUIInheritanceButton = 151004,
TitleTitleMainUIDataClearButton = 151005,
TitleTitleMainAgree = 151100,
TitleTitleMainAgreeTitle = 151101,
TitleTitleMainAgreeLargeMessage = 151102,
TitleTitleMainAgreeMessage = 151103,
TitleTitleMainAgreeOpenAgreeButton = 151104,
TitleTitleMainAgreeAgreeButton = 151105,
TitleTitleMainAgreeNoAgreeButton = 151106,
TitleTitleMainCacheClear = 151200,
TitleTitleMainCacheClearTitle = 151201,
TitleTitleMainCacheClearMessage = 151202,
TitleTitleMainInheritance = 151300,
TitleTitleMainInheritanceTitle = 151301,
TitleTitleMainInheritanceIDText = 151302,
TitleTitleMainInheritancePasswordText = 151303,
TitleTitleMainInheritanceMessage = 151304,
TitleTitleMainInheritanceExecuteButton = 151305,
TitleTitleMainDataClear = 151400,
TitleTitleMainDataClearTitle = 151401,
/// <summary>
/// The data-clear message is split into three consecutive keys: text before the count, the count
/// and text after it, at 151402–151404.
/// </summary>
TitleTitleMainDataClearMessageFrontCount = 151402,
TitleTitleMainDataClearMessageCount = 151403,
TitleTitleMainDataClearMessageAfterCount = 151404,
TitleTitleMainDataClearButton = 151405,
TitleTitleMainDataClearFinalTitle = 151406,
TitleTitleMainDataClearFinalMessage = 151407,

TitlePlayerMoveSelect = 151500,
TitlePlayerMoveSelect_Android = 151501,
TitlePlayerMoveSelect_iOS = 151502,
TitlePlayerMoveSelect_App = 151503,

Signup = 160000, 
SignupTitle = 160001, 
SignupMessage = 160002, 

/// <summary>
/// The trade item types start at 170001, with no member at 170000. The sale and weapon-step keys
/// follow at 170010, 170020 and 170030.
/// </summary>
ShopTradeItemTypeUpgrade = 170001, 
ShopTradeItemTypeEvolution = 170002, 
ShopTradeItemTypeWeapon = 170003, 
ShopTradeItemTypeEtc = 170004, 
ShopTradeItemTypeLimitBreak = 170005, 
ShopTradeItemTypeWeaponItem = 170006,
ShopTradeSrcExt = 170010, 
ShopItemSale = 170011,
ShopWeaponSaleSelectRelease = 170020, 
ShopWeaponSaleExec = 170021, 
ShopWeaponStepTag = 170030,


/// <summary>
/// TrainingPrepare is the only member in the 180000 band.
/// </summary>
TrainingPrepare = 180001,

StoreReviewTitle = 190000,
StoreReviewMessage = 190001,
StoreReviewYes = 190002,
StoreReviewNo = 190003,

        /// <summary>
        /// Max has no explicit value, so it takes the previous member's value plus one: 190003 + 1
        /// = 190004. This is greater than every other member, and it is not a count of members.
        /// </summary>
        Max,
    }
}
