/*
 * Four build point kinds numbered 0 to 3, Menu first and Buf last.
 */
namespace Star
{
	public enum eBuildPointCategory
	{
		Menu,
		Area,
		Contents,
		Buf,
	}
}
