/*
 * Five move states numbered 0 to 4, with None as 0.
 */
namespace Star
{
	public enum eTownMoveState
	{
		None,
		SetUp,
		NonPointMove,
		TargetMove,
		NearmissMove,
	}
}
