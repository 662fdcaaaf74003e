/*
 * Six mission segments numbered 0 to 5, System first.
 */
namespace Star
{
	public enum eXlsMissionSeg
	{
		System = 0,
		Town,
		Room,
		Chara,
		Edit,
		Battle,
	}
}
