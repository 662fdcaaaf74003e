/*
 * Invalid is -1, so Std starts at 0 and Mul is 3.
 */
namespace Galvitia
{
	// αブレンドモード
	public enum eBlendMode
	{
		eBlendMode_Invalid = -1,
		eBlendMode_Std,
		eBlendMode_Add,
		eBlendMode_Sub,
		eBlendMode_Mul,
	}
}
