/*
 * Enum of main command IDs, numbered from 0 in declared order.
 */
namespace Star
{
	public enum MainCommandID
	{
		ResultItem,
		ResultPlayerItem,
		UI,
		TutorialComplete,
		Build,
		Complete,
		CharaPopup,
		MoveDecision,
	}
}
