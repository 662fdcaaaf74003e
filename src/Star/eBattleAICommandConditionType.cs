/*
 * Values are numbered from 0 in declaration order. Self conditions come first, party and target
 * counts follow, and Flag is last at 11.
 */
namespace Star
{
	// AIコマンド条件.
	public enum eBattleAICommandConditionType
	{
		Self_HpRange = 0,
		Self_StateAbnormal,
		Self_StatusChange,
		Self_ChargeCount,
		MyParty_AliveNum,
		TgtParty_AliveNum,
		TgtParty_StateAbnormalCount,
		TgtParty_MemberChangeCount,
		TgtParty_NormalAttackUseCount,
		TgtParty_SkillUseCount,
		TgtParty_TogetherAttackUseCount,
		Flag,
	}
}
