/*
 * Nine anchors numbered 0 to 8, row by row from UpperLeft.
 */
namespace Star
{
	public enum eADVAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight,
	}
}
