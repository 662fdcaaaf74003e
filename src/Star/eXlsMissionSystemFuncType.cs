/*
 * Four system mission functions numbered 0 to 3.
 */
namespace Star
{
	public enum eXlsMissionSystemFuncType
	{
		Login = 0,
		ContinutiyLogin,
		UserRank,
		MissionAllComplete,
	}
}
