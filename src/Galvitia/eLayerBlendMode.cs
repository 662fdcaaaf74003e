/*
 * Same numbering as eBlendMode: Invalid -1, then Std 0 through Mul 3.
 */
namespace Galvitia
{
	// 2枚目テクスチャのブレンド方式
	public enum eLayerBlendMode
	{
		eLayerBlendMode_Invalid = -1,
		eLayerBlendMode_Std,
		eLayerBlendMode_Add,
		eLayerBlendMode_Sub,
		eLayerBlendMode_Mul,
	}
}
