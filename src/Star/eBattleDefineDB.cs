/*
 * Keys for battle definition values, numbered 0 to 17 in declaration order. Inserting a name
 * shifts the number of every later key.
 */
namespace Star
{
	public enum eBattleDefineDB
	{
		DyingHpRatio,
		HateAIConditionCoef,
		HateValueJoin1,
		HateValueMax,
		HateValueMin,
		OrderValueMax,
		OrderValueMin,
		RegistedFriendTurn,
		StunValueMax,
		TogetherCharge_OnAttack,
		TogetherCharge_OnAttackCriticalCoef,
		TogetherCharge_OnAttack_regist,
		TogetherCharge_OnAttack_weak,
		TogetherCharge_OnDamage,
		TogetherCharge_OnDamage_regist,
		TogetherCharge_OnDamage_weak,
		TogetherCharge_OnStun,
		UnregistedFriendTurn,
	}
}
