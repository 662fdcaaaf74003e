/*
 * A single value, None, numbered 0.
 */
namespace Star
{
	public enum eTownCameraAction
	{
		None,
	}
}
