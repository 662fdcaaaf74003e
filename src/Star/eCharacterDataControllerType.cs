/*
 * Seven controller kinds numbered 0 to 6, with Empty as 0.
 */
namespace Star
{
	public enum eCharacterDataControllerType
	{
		Empty,
		UnmanagedUserCharacterData,
		ManagedBattleParty,
		ManagedSupportParty,
		UnmanagedSupportParty,
		UnmanagedCharacterDataWrapper,
		AfterLimitBreakParam,
	}
}
