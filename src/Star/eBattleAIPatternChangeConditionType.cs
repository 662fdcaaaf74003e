/*
 * Only None, with the value 0, is declared for this condition type.
 */
namespace Star
{
	// AIパターン遷移条件.
	public enum eBattleAIPatternChangeConditionType
	{
		None = 0,
	}
}
