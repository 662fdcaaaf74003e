/*
 * Declares no named values; a default instance holds 0.
 */
namespace Star
{
	public enum eCharaType
	{
	}
}
