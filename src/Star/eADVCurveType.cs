/*
 * Four curve types numbered 0 to 3, starting with Linear.
 */
namespace Star
{
	public enum eADVCurveType
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}
}
