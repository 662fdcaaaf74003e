/*
 * Five mission categories numbered 0 to 4, Days first.
 */
namespace Star
{
	public enum eXlsMissionCategory
	{
		Days = 0,
		Week,
		Unlock,
		Event,
		CharaUp,
	}
}
