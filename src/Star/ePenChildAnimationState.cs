/*
 * Six animation states numbered 0 to 5, starting with Start.
 */
namespace Star
{
	public enum ePenChildAnimationState
	{
		Start,
		IdleUp,
		IdleDown,
		Decided,
		DecideDown,
		DecideUp,
	}
}
