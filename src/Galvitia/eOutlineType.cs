/*
 * Invalid -1, None 0, Std 1, so a default-initialised field is None.
 */
namespace Galvitia
{
	// 輪郭線種別
	public enum eOutlineType
	{
		eOutlineType_Invalid = -1,
		eOutlineType_None,
		eOutlineType_Std,
	}
}
