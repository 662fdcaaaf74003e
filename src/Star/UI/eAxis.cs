/*
 * Axis choice whose default, zero value is Error.
 */
namespace Star.UI
{
	public enum eAxis
	{
		Error,
		Vertical,
		Horizontal,
	}
}
