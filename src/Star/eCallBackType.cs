/*
 * Nine callback kinds numbered 0 to 8, from CompBuild to Event.
 */
namespace Star
{
	public enum eCallBackType
	{
		CompBuild,
		LevelUp,
		MoveBuild,
		SwapBuild,
		RemoveBuild,
		StayChange,
		ScheduleChange,
		UpdateSchedule,
		Event,
	}
}
