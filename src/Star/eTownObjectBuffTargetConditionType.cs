/*
 * Target conditions numbered 0 to 3, with None as 0.
 */
namespace Star
{
	public enum eTownObjectBuffTargetConditionType
	{
		None = 0,
		ClassType,
		ElementType,
		TitleType,
	}
}
