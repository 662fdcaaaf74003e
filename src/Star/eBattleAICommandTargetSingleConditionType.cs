/*
 * Five single-target condition kinds numbered 0 to 4 in declaration order.
 */
namespace Star
{
	// AI単体ターゲット条件.
	public enum eBattleAICommandTargetSingleConditionType
	{
		Element = 0,
		WeakElement,
		Class,
		StateAbnormal,
		Dying,
	}
}
